/*
 * Contract for a hit box that maps incoming damage to a returned damage value.
 */
using UnityEngine;

    public interface IHitBox
{
    float ReturnAffectedDamage(float damage);
}
