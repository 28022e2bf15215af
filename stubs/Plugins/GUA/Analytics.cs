// Stand-in for Strobotnik's Google Universal Analytics client: prints each event hit.
using UnityEngine;

namespace Strobotnik.GUA.Analytics {
    public static class gua {
        public static void sendEventHit(string category, string action, string label = null, int value = -1) {
            Debug.Log("Analytics: " + category + " / " + action + " / " + label + " / " + value);
        }
    }
}
