/*
 * Asset holding a weapon's tuning values and prefab. Each property is serialized through its
 * backing field, so it can be edited in the inspector but only read from code.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Weapon Data")]
public class WeaponData : ScriptableObject
{
    [field: SerializeField] public Vector2 Spread { get; private set; }
    [field: SerializeField] public int MagazineCapacity { get; private set; }
    [field: SerializeField] public float ReloadingDuration { get; private set; }
    [field: SerializeField] public float Damage { get; private set; }
    [field: SerializeField, Header("Recoil")] public Vector3 RecoilPositionOffset { get; private set; }
    [field: SerializeField] public Vector3 RecoilRotationOffset { get; private set; }
    [field: SerializeField, Space] public Weapon Prefab { get; private set; }
    /// <summary>
    /// Defaults to one shot per second; Weapon divides by this value.
    /// </summary>
    [field: SerializeField] public float AttackRate { get; private set; } = 1;
}
