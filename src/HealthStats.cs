/*
 * Tracks a character's health and reports death once. A bullet hit always spawns this component's
 * decal, but only lowers health when the struck collider has an IHitBox, which scales the damage.
 * Each change is mirrored to an optional bar.
 */
using UI;
using UnityEngine;
using UnityEngine.Events;

public class HealthStats : MonoBehaviour, IBulletTarget
{
    [SerializeField] private float maxHealth;
    private float health;
    [Space]
    [SerializeField] private Bar bar;
    [Space]
    [SerializeField] private UnityEvent onDeath;
    [Space]
    [SerializeField] private GameObject hitPrefab;

    public UnityEvent OnDeath => onDeath;
    public event UnityAction<Bullet> CharacterHitted;

    public float Health
    {
        get { return health; }
        private set
        {
            // Once dead, further changes are ignored, so OnDeath fires only once and health stays
            // at the value that caused death.
            if (!IsAlive)
            {
                return;
            }

            health = value;
            if (bar != null)
            {
                bar.SetValue(health, maxHealth);
            }
            if (health <= 0)
            {
                IsAlive = false;
                OnDeath.Invoke();
            }
        }
    }
    public float MaxHealth => maxHealth;
    public bool IsAlive { get; private set; } = true;

    private void Awake()
    {
        // IsAlive starts true, so this initial assignment passes the guard.
        Health = MaxHealth;
    }

    public void Hit(BulletHit hitInfo)
    {
        hitInfo.Bullet.SpawnDecal(hitInfo, hitPrefab);
        if (hitInfo.Collider.TryGetComponent<IHitBox>(out var hitbox))
        {
            Health -= hitbox.ReturnAffectedDamage(hitInfo.Bullet.Damage);
            // Fires only when damage was applied.
            CharacterHitted?.Invoke(hitInfo.Bullet);
        }
    }
}
