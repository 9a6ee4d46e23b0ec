/*
 * On enable, widens vision to combat ranges and stops movement. After half a second it calls the
 * character's out-of-vision attack handler. While enabled, each hit turns the character toward the
 * bullet's start position.
 */
using System.Collections;
using UnityEngine;


namespace AI
    {
    public class UnderAttackState : State
    {
        private void OnEnable()
        {
            character.Vision.ApplyCombatVision();
            character.Movement.StopMovement();

            StartCoroutine(LookAtAttacker());
            character.HealthStats.CharacterHitted += OnCharacterHitted;
        }

        private void OnDisable()
        {
            character.HealthStats.CharacterHitted -= OnCharacterHitted;
        }

        private void Update()
        {
        }

        IEnumerator LookAtAttacker()
        {
            yield return new WaitForSeconds(0.5f);

            // IsAttackedTransition assigns this handler on each hit. It is invoked here with no
            // null check.
            character.OnAttackedFromOutOfVision();
        }

        private void OnCharacterHitted(Bullet bullet)
        {
            character.LookAt(bullet.StartPosition);
        }
    }
}
