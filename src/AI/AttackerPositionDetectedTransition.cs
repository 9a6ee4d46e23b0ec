/*
 * Sets IsNeedTransit whenever the character raises AttackerPositionDetected while this component
 * is enabled. The reported position itself is ignored.
 */
using UnityEngine;

namespace AI
{
    public class AttackerPositionDetectedTransition : Transition
    {
        private void OnEnable()
        {
            character.AttackerPositionDetected += OnAttackerPositionDetected;
        }

        private void OnDisable()
        {
            // Unsubscribing on disable keeps an inactive transition from still setting the flag.
            character.AttackerPositionDetected -= OnAttackerPositionDetected;
        }

        private void OnAttackerPositionDetected(Vector3 position)
        {
            IsNeedTransit = true;
        }

    }
}
