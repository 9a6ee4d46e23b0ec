/*
 * Drives a character by NavMeshAgent path-finding without letting the agent move the transform:
 * each physics step, the agent's next position becomes the character's MoveInput. A state calls
 * StartMovement with a target, and Move steers until the remaining distance reaches zero, then
 * stops and raises TargetReached. With following on, it keeps steering toward a moving target
 * until it is within stoppingDistance.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace AI
{
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(AICharacter))]
    public class AIMovement : MonoBehaviour
    {
        [SerializeField] float stoppingDistance;
        [SerializeField] Transform target;
        [SerializeField] bool isFollowingTarget;

        Character character;
        NavMeshAgent agent;

        public event UnityAction TargetReached;

        void Awake()
        {
            agent = GetComponent<NavMeshAgent>();
            character = GetComponent<Character>();
            Init();
        }

        void FixedUpdate()
        {
            Move();
        }

        public void StartMovement(Transform target, bool isFollowingTarget = false)
        {
            if (target == null)
            {
                throw new System.InvalidOperationException("Missing move target");
            }

            this.target = target;
            this.isFollowingTarget = isFollowingTarget;
            agent.isStopped = false;
        }

        public void StopMovement()
        {
            target = null;
            isFollowingTarget = false;
            agent.isStopped = true;
            ResetMoveInput();
        }

        void Move()
        {
            if (target == null)
            {
                return;
            }

            agent.destination = target.position;
            if (agent.remainingDistance <= 0 && !agent.pathPending)
            {
                // Stopping first clears the follow flag, so the follow block below is skipped. It
                // also lets a TargetReached handler start the next move, as PatrolState does.
                StopMovement();
                TargetReached?.Invoke();
            }
            else
            {
                MoveCharacter();
            }

            // While following, this overrides the input set above. Within stoppingDistance the
            // input is zeroed; otherwise it is set again from the same agent position.
            if (isFollowingTarget)
            {
                agent.destination = target.position;
                if (agent.remainingDistance <= stoppingDistance)
                {
                    ResetMoveInput();
                    return;
                }

                MoveCharacter();
            }
        }

        void MoveCharacter()
        {
            // The agent's next position expressed in this object's local space, on the ground plane:
            // MoveInput.y is forward.
            var localTarget = transform.InverseTransformPoint(agent.nextPosition);
            character.MoveInput = new Vector2(localTarget.x, localTarget.z);
        }

        void ResetMoveInput()
        {
            character.MoveInput = Vector2.zero;
            agent.velocity = Vector3.zero;
        }

        void Init()
        {
            agent.speed = character.MaxSpeed;
            agent.acceleration = character.Acceleration;
            // The agent only plans and simulates; the character moves itself from MoveInput.
            agent.updatePosition = false;
            agent.isStopped = false;
        }
    }
}
