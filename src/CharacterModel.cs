using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class CharacterModel : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private Transform weaponPoint;
    [SerializeField] private Transform rightArmTarget;

    [SerializeField] private MultiAimConstraint rightArmConstraint;
    [SerializeField] private Transform weaponAimTarget;

    [SerializeField] private Transform leftHand;
    [SerializeField] private Transform leftArmTarget;
    [SerializeField] private Transform leftArmHint;
    [SerializeField] private RigBuilder rigBuilder;

    [SerializeField] private TwoBoneIKConstraint leftArmReloadConstraint;
    [SerializeField] private AnimationCurve leftArmReloadCurve;

    [Header("Recoil")]
    [SerializeField] private float weaponPositionTransitionSpeed = 1f;

    [Space]
    [SerializeField] private float weaponAimTargetSmoothing = 1f;

    private Vector3 originalWeaponPosition;
    private Coroutine reloadAnimation;
    private Vector3 aimTargetPosition;

    public Transform WeaponAimTarget => weaponAimTarget;
    public Weapon Weapon { get; private set; }

    private void Start()
    {
        originalWeaponPosition = rightArmTarget.localPosition;
        aimTargetPosition = WeaponAimTarget.position;
    }

    private void Update()
    {
        rightArmTarget.localPosition = Vector3.Lerp(rightArmTarget.localPosition, originalWeaponPosition, Time.deltaTime * weaponPositionTransitionSpeed);
        if (Weapon != null)
        {
            Weapon.transform.localRotation = Quaternion.Slerp(Weapon.transform.localRotation, Quaternion.identity, Time.deltaTime * weaponPositionTransitionSpeed);
        }

        WeaponAimTarget.position = Vector3.Lerp(WeaponAimTarget.position, aimTargetPosition, Time.deltaTime * weaponAimTargetSmoothing);
    }

    private void OnDrawGizmos()
    {
#if UNITY_EDITOR
        Gizmos.DrawWireSphere(WeaponAimTarget.position, 0.1f);
#endif
    }

    public void DoShootRecoil()
    {
        rightArmTarget.position += rightArmTarget.rotation * Weapon.Data.RecoilPositionOffset;
        Weapon.transform.Rotate(Weapon.Data.RecoilRotationOffset, Space.Self);
    }

    public void DoReloadAnimation(float duration)
    {
        if (reloadAnimation != null)
        {
            throw new System.InvalidOperationException("New reload animation can not be started while previous one is running.");
        }
        reloadAnimation = StartCoroutine(ReloadAnimationCoroutine(duration));
    }

    public void EndReloadAnimation()
    {
        if (reloadAnimation == null)
        {
            throw new System.InvalidOperationException("Reload animation should be running to request ending.");
        }
        StopCoroutine(reloadAnimation);
        leftArmReloadConstraint.weight = 0;
        reloadAnimation = null;
        Weapon.Magazine.parent = Weapon.MagazinePoint;
        Weapon.Magazine.localPosition = Vector3.zero;
        Weapon.Magazine.localRotation = Quaternion.identity;
        animator.SetBool("Reloading", false);
    }

    public Weapon InstantiateWeapon(WeaponData data)
    {
        var weaponInstance = Instantiate(data.Prefab.gameObject, weaponPoint).GetComponent<Weapon>();
        weaponInstance.transform.localPosition = Vector3.zero;
        weaponInstance.transform.localRotation = Quaternion.identity;
        this.Weapon = weaponInstance;
        this.Weapon.Init(data, WeaponAimTarget);
        leftArmTarget.parent = weaponInstance.LeftArmTarget;
        leftArmTarget.localPosition = Vector3.zero;
        leftArmTarget.localRotation = Quaternion.identity;
        leftArmHint.parent = weaponInstance.LeftArmHint;
        leftArmHint.localPosition = Vector3.zero;
        leftArmHint.localRotation = Quaternion.identity;
        rigBuilder.Build();
        this.Weapon.ReloadingStarted += OnWeaponReloadingStarted;
        return weaponInstance;
    }

    public void SetAimTarget(Vector3 position)
    {
        aimTargetPosition = position;
    }

    private void OnWeaponReloadingStarted()
    {
        DoReloadAnimation(Weapon.Data.ReloadingDuration);
    }

    private IEnumerator ReloadAnimationCoroutine(float duration)
    {
        Weapon.Magazine.parent = leftHand;
        animator.SetBool("Reloading", true);
        var timer = 0f;
        while (timer < duration)
        {
            leftArmReloadConstraint.weight = leftArmReloadCurve.Evaluate(timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }
        EndReloadAnimation();
    }
}
