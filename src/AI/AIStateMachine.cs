/*
 * Runs one State at a time on an AI character. Start enters the serialized first state, and every
 * frame the current state is asked for a successor; if there is one, the current state exits and
 * the successor is entered. A null first state leaves the machine idle.
 */
using UnityEngine;

namespace AI
{
    [RequireComponent(typeof(AICharacter))]
    public class AIStateMachine : MonoBehaviour
    {
        [SerializeField] State firstState;

        State currentState;

        void Start()
        {
            Reset(firstState);
        }

        void Update()
        {
            if (currentState == null)
            {
                return;
            }
            var nextState = currentState.GetNext();
            if (nextState != null)
            {
                Transit(nextState);
            }
        }

        public void Stop()
        {
            currentState.enabled = false;
        }

        void Reset(State startState)
        {
            currentState = startState;
            if (currentState != null)
            {
                currentState.Enter();
            }
        }

        void Transit(State nextState)
        {
            if (currentState != null)
            {
                currentState.Exit();
            }

            currentState = nextState;
            currentState.Enter();
        }
    }
}
