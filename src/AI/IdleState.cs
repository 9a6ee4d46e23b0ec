/*
 * Idle behaviour: only restores the character's normal vision when enabled.
 */
namespace AI
{
    public class IdleState : State
    {
        void OnEnable()
        {
            character.Vision.ResetCombatVision();
        }

        void Update()
        {
        }
    }
}
