// Stand-in for Unity's UI (UnityEngine.UI widgets, UnityEngine.Events, CanvasGroup, Input): widgets keep their values; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public static class Input {
        static Input() { Engine.OnReset += () => touchCount = 0; }
        // Host: the Player sets it while it drags or presses.
        public static int touchCount { get; set; }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
        protected List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() { listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour {
        Image m_Image;
        public Image image { get => m_Image != null ? m_Image : GetComponent<Image>(); set => m_Image = value; }
        /// <summary>
        /// Unity makes this the selected object in the event system. This stub does nothing.
        /// </summary>
        public void Select() { }
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable {
        public string text = "";
    }

    public class Slider : Selectable {
        float m_Min, m_Max = 1, m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        void Set(float v) {
            v = v < m_Min ? m_Min : v > m_Max ? m_Max : v;
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : MonoBehaviour {
        public Vector2 velocity;
        public float verticalNormalizedPosition;
    }

    public class CanvasScaler : MonoBehaviour {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class AspectRatioFitter : MonoBehaviour {
        public float aspectRatio = 1;
    }
}
