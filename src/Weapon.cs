/*
 * Fires bullets from a magazine with a fire-rate cooldown and a timed reload. Init must run first,
 * since it sets Data, fills the magazine and stores the aim target. TryAttack then checks the
 * cooldown and reload state, and reloads instead of firing when the magazine is empty. Otherwise
 * it spawns a bullet aimed at the target with random spread. The magazine count is sent through
 * BulletsAmountChanged after each shot and after each finished reload.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Weapon : MonoBehaviour
{
    [SerializeField] GameObject bulletPrefab;
    [SerializeField] Transform shootingPoint;
    [SerializeField] ParticleSystem shellParticles;
    [SerializeField] ParticleSystem flashParticles;
    [SerializeField] ParticleSystem smokeParticles;
    [Space]
    [SerializeField] Transform leftArmTarget;
    [SerializeField] Transform leftArmHint;
    [SerializeField] Transform modelBody;
    [SerializeField] Transform magazine;
    [SerializeField] Transform magazinePoint;

    Coroutine reloading;
    bool isReadyForNextShot;
    int currentMagazineCapacity;
    Transform aimTarget;

    public Transform LeftArmTarget => leftArmTarget;
    public Transform LeftArmHint => leftArmHint;
    public Transform ModelBody => modelBody;
    public Transform Magazine => magazine;
    public Transform MagazinePoint => magazinePoint;
    public WeaponData Data { get; private set; }
    public bool IsReloading => reloading != null;
    public event UnityAction ReloadingStarted;
    public event UnityAction<int> BulletsAmountChanged;

    public virtual bool CanAttack() => isReadyForNextShot && !IsReloading;

    public void Init(WeaponData data, Transform aimTarget)
    {
        Data = data;
        currentMagazineCapacity = Data.MagazineCapacity;
        // With a zero capacity the weapon never becomes ready, so TryAttack always returns false.
        isReadyForNextShot = currentMagazineCapacity > 0;
        this.aimTarget = aimTarget;
    }

    public void Reload()
    {
        ReloadingStarted?.Invoke();
        // IsReloading stays true until the coroutine finishes and clears this handle.
        reloading = StartCoroutine(ReloadingDelayCoroutine());
    }

    public bool TryAttack()
    {
        if (!CanAttack())
            return false;

        if (currentMagazineCapacity <= 0)
        {
            Reload();
            return false;
        }

        Attack();

        return true;
    }

    void Attack()
    {
        StartCoroutine(AttackDelayCoroutine());

        Bullet bullet = Instantiate(bulletPrefab, shootingPoint.position, shootingPoint.rotation).GetComponent<Bullet>();
        bullet.Damage = Data.Damage;
        Vector3 rotation = Quaternion.LookRotation(aimTarget.position - shootingPoint.position).eulerAngles;
        // Offsets are uniform within ±Spread degrees; Spread.x turns yaw and Spread.y turns pitch.
        // With Spread (2,1), the bullet may turn up to 2° sideways and 1° vertically.
        Vector2 spreadRotation = (new Vector2(Random.value, Random.value) * 2 - Vector2.one) * Data.Spread;
        rotation += new Vector3(spreadRotation.y, spreadRotation.x, 0);
        bullet.transform.rotation = Quaternion.Euler(rotation);

        currentMagazineCapacity--;
        BulletsAmountChanged?.Invoke(currentMagazineCapacity);
        shellParticles.Emit(1);
        flashParticles.Emit(1);
        smokeParticles.Emit(2);
    }

    IEnumerator AttackDelayCoroutine()
    {
        isReadyForNextShot = false;
        // AttackRate is shots per second: a rate of 4 gives a 0.25 s gap.
        yield return new WaitForSeconds(1f / Data.AttackRate);
        isReadyForNextShot = true;
    }

    IEnumerator ReloadingDelayCoroutine()
    {
        yield return new WaitForSeconds(Data.ReloadingDuration);
        currentMagazineCapacity = Data.MagazineCapacity;
        BulletsAmountChanged?.Invoke(currentMagazineCapacity);
        reloading = null;
    }
}
