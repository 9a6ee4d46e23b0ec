// Stand-in for the Unity engine, written from what src/ calls: events, UI, TextMeshPro text and the
// animation rigging components, as plain values. Nothing is drawn or animated. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class Rig : Behaviour
    {
        public float weight { get; set; }
    }

    public class RigBuilder : Behaviour
    {
        /// <summary>Nothing to build without an animation system.</summary>
        public void Build()
        {
        }
    }

    public class MultiAimConstraint : Behaviour
    {
        public float weight { get; set; }
    }

    public class TwoBoneIKConstraint : Behaviour
    {
        public float weight { get; set; }
    }
}
