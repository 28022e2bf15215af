// Stand-in for the Standard Assets on-screen joystick input: GetAxis gives what the host set.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput {
    public static class CrossPlatformInputManager {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static CrossPlatformInputManager() { Engine.OnReset += axes.Clear; }

        // Host: the joystick's axis ("Horizontal", "Vertical").
        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static float GetAxis(string name) {
            float v;
            return axes.TryGetValue(name, out v) ? v : 0f;
        }
    }
}
