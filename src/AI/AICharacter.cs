/*
 * Wraps an AI character's optional vision and movement components as events for the state classes,
 * and gives those states commands for aiming, shooting, rotating and reloading. Movement and
 * Vision stay null when the matching component is absent from the object. Seeing a PlayerCharacter
 * sets the attack target, and losing it stores its last position. A hit fired from outside every
 * vision area stores the shot's origin.
 */
using UnityEngine;
using UnityEngine.Events;

namespace AI
{
    public class AICharacter : Character
    {
        /// <summary>
        /// Body rotation used while aiming; AttackState writes it through RotateTo every physics
        /// step.
        /// </summary>
        Quaternion localSpaceRotation;
        AIMovement movement;
        AIVision vision;
        bool isMovable;
        bool canSee;

        public Transform CurrentAttackTarget { get; private set; }
        public Vector3 LastSeenEnemyPosition { get; private set; }
        public AIMovement Movement => movement;
        public AIVision Vision => vision;
        public HealthStats HealthStats => healthStats;
        /// <summary>
        /// The rotation stored by RotateTo while aiming; the body's rotation while walking.
        /// </summary>
        protected override Quaternion LocalSpaceRotation => IsAiming ? localSpaceRotation : base.LocalSpaceRotation;

        public event UnityAction<PlayerCharacter> EnemyDetected;
        public event UnityAction<Vector3> EnemyLost;
        public event UnityAction<Vector3> AttackerPositionDetected;
        public event UnityAction MovementTargetReached;
        public UnityAction OnAttackedFromOutOfVision;

        protected override void Awake()
        {
            base.Awake();
            isMovable = TryGetComponent(out movement);
            canSee = TryGetComponent(out vision);
            if (canSee)
            {
                vision.ObjectDetected += OnSeeObject;
                vision.ObjectLost += OnLostObject;
                // The hit handler reads vision, which is why this subscription sits inside the
                // canSee branch.
                HealthStats.CharacterHitted += OnCharacterHitted;
            }

            if (isMovable)
            {
                movement.TargetReached += OnMovementTargetReached;
            }
        }

        public void Attack()
        {
            // Shots go out only once the aim blend is past 0.8. The weapon then applies its own
            // fire-rate and reload checks, and recoil plays only for a shot that was actually
            // fired.
            if (CurrentAimState > 0.8f && Weapon.TryAttack())
            {
                model.DoShootRecoil();
            }
        }

        public void Aim()
        {
            if (CurrentAttackTarget != null)
            {
                // The aim point is copied once per call, so it follows a moving target only if Aim
                // is called again. AttackState does this every physics step once it is ready.
                model.WeaponAimTarget.position = CurrentAttackTarget.position;
                IsAiming = true;
            }
        }

        public void StopAiming()
        {
            IsAiming = false;
        }

        public void ReloadWeapon()
        {
            Weapon.Reload();
        }

        public void RotateTo(Quaternion rotation)
        {
            localSpaceRotation = rotation;
        }

        public void LookAt(Vector3 position)
        {
            transform.rotation = Quaternion.LookRotation(position - transform.position);
        }

        void OnSeeObject(Character visibleObject)
        {
            // This is an exact type match, so a subclass of PlayerCharacter is not treated as an
            // enemy. EnemyDetected handlers run before CurrentAttackTarget changes.
            if (visibleObject.GetType() == typeof(PlayerCharacter))
            {
                PlayerCharacter player = (PlayerCharacter)visibleObject;
                EnemyDetected?.Invoke(player);
                CurrentAttackTarget = player.transform;
            }
        }

        void OnLostObject(Character lostObject)
        {
            if (lostObject.GetType() == typeof(PlayerCharacter))
            {
                Vector3 lostPosition = lostObject.transform.position;
                LastSeenEnemyPosition = lostPosition;
                // This is raised while CurrentAttackTarget still points at the lost player; it is
                // cleared just after.
                EnemyLost?.Invoke(lostPosition);
                CurrentAttackTarget = null;
            }
        }

        void OnCharacterHitted(Bullet bullet)
        {
            if (vision.GetSideRelativeToAI(bullet.StartPosition) == VisionArea.none)
            {
                Debug.Log($"Shooter position detected at {bullet.StartPosition}");
                LastSeenEnemyPosition = bullet.StartPosition;
                AttackerPositionDetected?.Invoke(bullet.StartPosition);
            }
        }

        void OnMovementTargetReached()
        {
            MovementTargetReached?.Invoke();
        }
    }
}
