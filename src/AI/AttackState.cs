/*
 * Attack behaviour: on entry the character stops, switches to combat vision and turns toward the
 * target's position at that moment. After aimDelay seconds it tries to shoot every physics step.
 */
using UnityEngine;

namespace AI
{
    public class AttackState : State
    {
        [SerializeField] float aimDelay;

        Vector3 targetDirection;
        Quaternion rotationToTarget;
        bool isReadyForAttack;

        void OnEnable()
        {
            character.Movement.StopMovement();
            isReadyForAttack = false;

            character.Vision.ApplyCombatVision();
            // StartCoroutine runs Aim up to its first yield immediately, so rotationToTarget is
            // set before the first FixedUpdate. CurrentAttackTarget must be set on entry.
            StartCoroutine(Aim());
        }

        void OnDisable()
        {
            // Disabling does not stop coroutines, and an earlier Aim must not end a later entry's
            // delay.
            StopAllCoroutines();
            character.StopAiming();
        }

        void FixedUpdate()
        {
            character.RotateTo(rotationToTarget);
            MakeShotIfReady();
        }

        System.Collections.IEnumerator Aim()
        {
            targetDirection = character.CurrentAttackTarget.position - transform.position;
            rotationToTarget = Quaternion.LookRotation(targetDirection);

            character.Aim();

            yield return new WaitForSeconds(aimDelay);
            isReadyForAttack = true;
        }

        void MakeShotIfReady()
        {
            if (isReadyForAttack)
            {
                character.Attack();
                character.Aim();
            }
        }
    }
}
