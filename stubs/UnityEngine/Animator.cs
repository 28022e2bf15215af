// Stand-in for Unity's Animator: a small state machine the host defines per object (states with a clip, triggers between them).
using System.Collections.Generic;

namespace UnityEngine {
    public class AnimationClip : Object {
        public float length;
    }

    public struct AnimatorClipInfo {
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour {
        class State { public string name; public AnimationClip clip; public StateMachineBehaviour[] behaviours; }

        List<State> states = new List<State>();
        List<string[]> transitions = new List<string[]>();
        List<string> triggers = new List<string>();
        State current;
        float t;
        public float speed = 1;

        // Host API: the first state added is the default one; a transition from "" leaves any state.
        public void AddState(string stateName, string clipName, float length, params StateMachineBehaviour[] behaviours) {
            states.Add(new State { name = stateName, clip = new AnimationClip { name = clipName, length = length }, behaviours = behaviours });
        }
        public void AddTransition(string trigger, string fromState, string toState) {
            transitions.Add(new[] { trigger, fromState, toState });
        }

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
            if (states.Count == 0) return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo { clip = (current ?? states[0]).clip } };
        }

        // A set trigger moves along a matching transition; a finished clip loops in the default state, else returns to it.
        void Update() {
            if (states.Count == 0) return;
            if (current == null) Go(states[0]); else t += Time.deltaTime * speed;
            foreach (var tr in transitions)
                if (triggers.Contains(tr[0]) && (tr[1] == "" || tr[1] == current.name)) {
                    triggers.Remove(tr[0]);
                    Go(states.Find(s => s.name == tr[2]));
                    return;
                }
            if (t < current.clip.length) return;
            if (current == states[0]) t -= current.clip.length; else Go(states[0]);
        }

        void Go(State s) {
            if (current != null) foreach (var b in current.behaviours) b.OnStateExit(this, default, 0);
            current = s;
            t = 0;
            foreach (var b in s.behaviours) b.OnStateEnter(this, default, 0);
        }

        // As in the engine, a disabled Animator starts again from its default state.
        void OnDisable() { current = null; t = 0; triggers.Clear(); }
    }
}
