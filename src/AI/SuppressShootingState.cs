/*
 * Declares a state that adds nothing to the State base class.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace AI
{
    public class SuppressShootingState : State
    {
    }
}
