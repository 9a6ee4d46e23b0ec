using UnityEngine;
using UnityEngine.Animations.Rigging;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class Character : MonoBehaviour
{
    [SerializeField] private float maxSpeed = 1f;
    [SerializeField] private float acceleration = 1f;

    [SerializeField] private WeaponData weaponData;
    [Header("Components")]
    [SerializeField] private Animator animator;
    [SerializeField] private Rigidbody rigidbody;
    [SerializeField] private Rig weaponAimRig;
    [SerializeField] protected CharacterModel model;
    [SerializeField] protected HealthStats healthStats;

    public Vector2 MoveInput { get; set; }
    public Vector2 CurrentSpeed { get; private set; }
    public float MaxSpeed => maxSpeed;
    public float Acceleration => acceleration;
    protected virtual Quaternion LocalSpaceRotation => rigidbody.rotation;
    protected bool IsAiming { get; set; }
    protected float CurrentAimState { get; private set; }
    protected Weapon Weapon { get; private set; }

    protected virtual void Awake()
    {
        Weapon = model.InstantiateWeapon(weaponData);
        healthStats.OnDeath.AddListener(() =>
        {
            enabled = false;
            animator.SetBool("Dead", true);
            Destroy(gameObject, 10f);
            rigidbody.isKinematic = true;
            rigidbody.detectCollisions = false;
        });
    }

    protected virtual void LateUpdate()
    {
        AimUpdate();
    }

    protected virtual void FixedUpdate()
    {
        MovingUpdate();
    }

    private void MovingUpdate()
    {
        var movingDirection = new Vector3(MoveInput.x, 0, MoveInput.y);
        movingDirection = LocalSpaceRotation * movingDirection;

        var movingDirection2D = new Vector2(movingDirection.x, movingDirection.z);
        movingDirection2D.Normalize();
        CurrentSpeed = VectorExtensions.Slerp2d(CurrentSpeed, movingDirection2D * maxSpeed, Time.fixedDeltaTime * acceleration);
        var deltaPosition = new Vector3(CurrentSpeed.x, 0, CurrentSpeed.y);
        deltaPosition *= Time.fixedDeltaTime;
        transform.position += deltaPosition;

        bool moving = CurrentSpeed.sqrMagnitude > 0.2f;
        if (moving && !IsAiming)
        {
            transform.forward = deltaPosition;
        }

        var inverseMovingDirection = new Vector3(CurrentSpeed.x, 0, CurrentSpeed.y);
        inverseMovingDirection = Quaternion.Inverse(LocalSpaceRotation) * inverseMovingDirection;
        var localMovingDirection = new Vector2(inverseMovingDirection.x, inverseMovingDirection.z);
        localMovingDirection.Normalize();

        animator.SetBool("Moving", moving);
        animator.SetFloat("Speed", CurrentSpeed.magnitude / maxSpeed);
        animator.SetFloat("MoveX", localMovingDirection.x);
        animator.SetFloat("MoveY", localMovingDirection.y);
    }

    private void AimUpdate()
    {
        animator.SetBool("Aiming", IsAiming);

        var targetAimState = 0f;
        if (IsAiming)
        {
            targetAimState = 1f;
            var forwardDirection2D = LocalSpaceRotation * Vector3.forward;
            forwardDirection2D.y = 0;
            transform.forward = forwardDirection2D;
        }
        CurrentAimState = Mathf.Lerp(CurrentAimState, targetAimState, Time.deltaTime * 10f);
        weaponAimRig.weight = CurrentAimState;
    }

#if UNITY_EDITOR

    [ContextMenu("Clear Spring Bones Center")]
    private void ClearSpringBonesCenter()
    {
        var springBones = GetComponentsInChildren<VRM.VRMSpringBone>();
        foreach (var springBone in springBones)
        {
            springBone.m_center = null;
        }
    }

#endif
}
