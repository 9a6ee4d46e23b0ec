/*
 * On enable, places a new empty object at the character's last seen enemy position and starts
 * movement toward its transform. Disabling destroys that object after one second.
 */
using UnityEngine;

    namespace AI
{
    public class TryFindEnemyState : State
    {
        GameObject target;

        private void OnEnable()
        {
            target = new GameObject();
            target.transform.SetPositionAndRotation(character.LastSeenEnemyPosition, Quaternion.identity);
            character.Movement.StartMovement(target.transform, false);
        }

        private void OnDisable()
        {
            Destroy(target, 1f);
        }
    }
}
