/*
 * Sets IsNeedTransit when the character raises EnemyLost while this component is enabled. The last
 * position passed with the event is not used.
 */
using UnityEngine;

namespace AI
{
    public class EnemyLostTransition : Transition
    {
        private void OnEnable()
        {
            character.EnemyLost += OnEnemyLost;
        }

        private void OnDisable()
        {
            character.EnemyLost -= OnEnemyLost;
        }

        private void OnEnemyLost(Vector3 lastPosition)
        {
            IsNeedTransit = true;
        }

    }
}
