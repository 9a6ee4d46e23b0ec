/*
 * Walks the character along a Way: each time a waypoint is reached, the next one becomes the
 * movement target.
 */
using UnityEngine;

namespace AI
{
    [RequireComponent(typeof(AIMovement))]
    public class PatrolState : State
    {
        [SerializeField] Way patrolWay;

        Transform moveTarget;

        void OnEnable()
        {
            character.MovementTargetReached += Move;
            character.Vision.ResetCombatVision();
            Move();
        }

        void OnDisable()
        {
            // Unsubscribing keeps arrivals that happen in other states from restarting the patrol.
            character.MovementTargetReached -= Move;
            character.Movement.StopMovement();
        }

        void Move()
        {
            moveTarget = patrolWay.GetNextWayPoint();
            character.Movement.StartMovement(moveTarget);
        }
    }
}
