/*
 * Sets IsNeedTransit when the character raises EnemyDetected while this component is enabled.
 * Which enemy was detected is not used.
 */
using UnityEngine;

namespace AI
{
    public class EnemySeenTransition : Transition
    {
        private void OnEnable()
        {
            character.EnemyDetected += OnEnemyDetected;
        }

        private void OnDisable()
        {
            character.EnemyDetected -= OnEnemyDetected;
        }

        private void OnEnemyDetected( PlayerCharacter enemy)
        {
            IsNeedTransit = true;
        }

    }
}
