/*
 * Base component for AI state transitions: it stores a serialized target state, caches the
 * character on Awake, and clears IsNeedTransit each time the component is enabled.
 */
using UnityEngine;

namespace AI
{
    [RequireComponent(typeof(AIStateMachine))]
    public abstract class Transition : MonoBehaviour
    {
        [SerializeField] private State targetState;
        protected AICharacter character;
        
        public State TargetState => targetState;
        public bool IsNeedTransit { get; protected set; }

        protected virtual void Awake()
        {
            // RequireComponent guarantees only an AIStateMachine, so if the same GameObject has no
            // AICharacter, character is null.
            character = GetComponent<AICharacter>();
        }
        
        private void OnEnable()
        {
            Init();
        }

        public virtual void Init()
        {
            IsNeedTransit = false;
        }
    }
}
