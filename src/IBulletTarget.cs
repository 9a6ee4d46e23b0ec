/*
 * Contract for objects that receive a bullet hit through Hit.
 */
using UnityEngine;

    public interface IBulletTarget
{
    void Hit(BulletHit hitInfo);
}
