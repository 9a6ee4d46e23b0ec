/*
 * Acts as a practice target that always leaves a decal and shows the damage it receives per
 * second.
 */
using TMPro;
using UnityEngine;

public class TargetBoard : MonoBehaviour, IBulletTarget
{
    [SerializeField] private GameObject hitPrefab;
    /// <summary>
    /// The length in seconds of each averaging window.
    /// </summary>
    [SerializeField] private float timeFraction = 1f;
    [SerializeField] private TMP_Text dpsText;

    private float recordedDamage;
    private float recordTimer;

    private void Update()
    {
        if (dpsText == null)
        {
            return;
        }

        recordTimer += Time.deltaTime;
        if (recordTimer >= timeFraction)
        {
            // Divides by the real elapsed time rather than timeFraction. For example, 40 damage
            // over 1.02 seconds shows "39.2".
            dpsText.text = $"{(recordedDamage / recordTimer):F1}";

            recordTimer = 0;
            recordedDamage = 0f;
        }
    }

    public void Hit(BulletHit hitInfo)
    {
        hitInfo.Bullet.SpawnDecal(hitInfo, hitPrefab);
        var damage = hitInfo.Bullet.Damage;
        if (hitInfo.Collider.TryGetComponent<IHitBox>(out var hitbox))
        {
            // Without an IHitBox, the bullet's raw damage counts.
            damage = hitbox.ReturnAffectedDamage(damage);
        }
        recordedDamage += damage;
    }
}
