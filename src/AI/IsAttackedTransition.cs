using UnityEngine;


namespace AI
{
    /// <summary>
    /// Requests a transition when the character is hit by a bullet.
    /// </summary>
    public class IsAttackedTransition : Transition
    {
        private void OnEnable()
        {
            character.HealthStats.CharacterHitted += OnCharacterHitted;
        }

        private void OnDisable()
        {
            character.HealthStats.CharacterHitted -= OnCharacterHitted;
        }

        private void OnCharacterHitted(Bullet bullet)
        {
            // Each hit sets the handler that turns toward that bullet's start position when the
            // character reports an attack from out of vision.
            character.OnAttackedFromOutOfVision = delegate
            {
                character.LookAt(bullet.StartPosition);
            };


            IsNeedTransit = true;
        }

    }
}
