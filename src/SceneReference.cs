using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable]
public class SceneReference : ISerializationCallbackReceiver
{
    [SerializeField]
    private string scenePath = string.Empty; // This is the actual path that is serialized, e.g., "Assets/Scenes/MyScene.unity"

    public string ScenePath
    {
        get => scenePath;
        set => scenePath = value;
    }

    public static implicit operator string(SceneReference sceneReference)
    {
        return sceneReference.ScenePath;
    }

    public void OnBeforeSerialize() { }

    public void OnAfterDeserialize() { }
}
