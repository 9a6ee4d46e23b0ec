using UnityEngine;

/// <summary>
/// A collider's share of the damage a bullet deals; a head box at 2 doubles it.
/// </summary>
public class HitBox : MonoBehaviour, IHitBox
{
    [SerializeField] private float damageMultiplier = 1f;

    public float ReturnAffectedDamage(float damage)
    {
        return damage * damageMultiplier;
    }
}
