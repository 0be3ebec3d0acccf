// Stand-in for UnityEngine.UI's controls (Selectable, Button, Slider): values and events; no pointer handling.
// Host API: Slider.minValue / maxValue / wholeNumbers (the scene sets the range); Button.onClick.Invoke() is a click.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        internal static Selectable selected;
        public void Select() { if (isActiveAndEnabled && interactable) selected = this; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float val, min, max = 1f;
        bool whole;

        public float minValue { get => min; set { min = value; Set(val); } }
        public float maxValue { get => max; set { max = value; Set(val); } }
        public bool wholeNumbers { get => whole; set { whole = value; Set(val); } }
        public float value { get => val; set => Set(value); }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (whole) v = MathF.Round(v);
            if (v == val) return;
            val = v;
            onValueChanged.Invoke(v);
        }
    }
}
