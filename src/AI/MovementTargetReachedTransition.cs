/*
 * Sets IsNeedTransit each time the character raises MovementTargetReached. It subscribes on enable
 * and unsubscribes on disable, so only an enabled instance reacts.
 */
namespace AI
{
    public class MovementTargetReachedTransition : Transition
    {
        private void OnEnable()
        {
            character.MovementTargetReached += OnMovementTargetReached;
        }

        private void OnDisable()
        {
            character.MovementTargetReached -= OnMovementTargetReached;
        }

        private void OnMovementTargetReached()
        {
            IsNeedTransit = true;
        }

    }
}
