/*
 * Abstract AI state component that switches itself and its transitions on in Enter, off in Exit,
 * and reports the target of the first transition that fires from GetNext.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AI {
    [RequireComponent(typeof(AIStateMachine))]
    public abstract class State : MonoBehaviour {
        [SerializeField]
        List<Transition> transitions;
        protected AICharacter character;

        protected virtual void Awake() {
            character = GetComponent<AICharacter>();
        }
        public virtual void Enter() {
            enabled = true;
            foreach (var t in transitions) {
                t.enabled = true;
                t.Init();
            }
        }
        public void Exit() {
            // Exit on an already disabled state does nothing.
            if (!enabled)
                return;
            foreach (var t in transitions) {
                t.enabled = false;
            }
            enabled = false;
        }

        public State GetNext() {
            foreach (var t in transitions) {
                // List order sets priority: earlier transitions win when several fire.
                if (t.IsNeedTransit) {
                    return t.TargetState;
                }
            }
            // Null when no transition fires.
            return null;
        }
    }
}
