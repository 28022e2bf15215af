// Stand-in for the Vuforia AR camera engine: starts a frame after a start callback registers; the host tracks and loses image targets by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia {
    public class VuforiaARController {
        public static readonly VuforiaARController Instance = new VuforiaARController();
        readonly List<Action> started = new List<Action>();
        bool starting;

        VuforiaARController() { Engine.OnReset += () => { started.Clear(); starting = false; }; }

        public void RegisterVuforiaStartedCallback(Action callback) {
            started.Add(callback);
            if (!starting) { starting = true; Engine.NextFrame(Start); }
        }

        public void UnregisterVuforiaStartedCallback(Action callback) { started.Remove(callback); }

        // The app never pauses here.
        public void RegisterOnPauseCallback(Action<bool> callback) { }
        public void UnregisterOnPauseCallback(Action<bool> callback) { }

        void Start() {
            starting = false;
            var calls = started.ToArray();
            started.Clear();
            Debug.Log("Vuforia started");
            foreach (var c in calls)
                if (!(c.Target is UnityEngine.Object o) || o != null) c();
        }
    }

    public class CameraDevice {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }
        public static readonly CameraDevice Instance = new CameraDevice();
        public FocusMode Mode { get; private set; }
        CameraDevice() { Engine.OnReset += () => Mode = FocusMode.FOCUS_MODE_NORMAL; }

        /// <summary>
        /// Every mode is accepted and true is returned; Vuforia's real camera returns false for a
        /// focus mode the device does not support.
        /// </summary>
        public bool SetFocusMode(FocusMode mode) {
            Mode = mode;
            Debug.Log("Vuforia: focus mode " + mode);
            return true;
        }
    }

    public class TrackerManager {
        public static readonly TrackerManager Instance = new TrackerManager();
        readonly StateManager state = new StateManager();
        public StateManager GetStateManager() { return state; }
    }

    public class StateManager {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return TrackableBehaviour.all.FindAll(t => t != null); }
    }

    public class TrackableBehaviour : MonoBehaviour {
        internal static readonly List<TrackableBehaviour> all = new List<TrackableBehaviour>();
        static TrackableBehaviour() { Engine.OnReset += all.Clear; }

        [SerializeField] protected string mTrackableName;
        bool tracked;
        public string TrackableName { get { return mTrackableName; } }

        protected virtual void Awake() {
            if (string.IsNullOrEmpty(mTrackableName)) mTrackableName = name;
            all.Add(this);
        }

        protected virtual void OnDestroy() { all.Remove(this); }

        // Host: the camera finds / loses the active target of that name; false if there is none.
        public static bool Track(string targetName) { return Change(targetName, true); }
        public static bool Lose(string targetName) { return Change(targetName, false); }

        static bool Change(string targetName, bool found) {
            var t = all.Find(x => x != null && x.TrackableName == targetName && x.gameObject.activeInHierarchy);
            if (t == null) return false;
            if (t.tracked == found) return true;
            t.tracked = found;
            foreach (var h in t.GetComponents<DefaultTrackableEventHandler>())
                if (h.enabled) h.StatusChanged(t, found);
            return true;
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }

    public class TurnOffBehaviour : MonoBehaviour { }

    public class DefaultTrackableEventHandler : MonoBehaviour {
        protected TrackableBehaviour mTrackableBehaviour;

        internal void StatusChanged(TrackableBehaviour t, bool found) {
            mTrackableBehaviour = t;
            if (found) OnTrackingFound(); else OnTrackingLost();
        }

        /// <summary>
        /// Both hooks are empty in this stub; Vuforia's own handler turns the child renderers,
        /// colliders and canvases on when a target is found and off when it is lost, so here only
        /// overrides have any effect.
        /// </summary>
        protected virtual void OnTrackingFound() { }
        protected virtual void OnTrackingLost() { }
    }
}
