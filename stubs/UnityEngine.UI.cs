// Stand-in for uGUI (UnityEngine.UI) and Canvas: components that only hold their state (texts, colours, sprites, values)
// for the host to read; Button raises onClick when the host taps it; Slider and Dropdown raise onValueChanged as Unity does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string shown = "";
        public string text { get => shown; set => shown = value ?? ""; }
        public bool resizeTextForBestFit { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        string typed = "";
        public string text { get => typed; set => typed = value ?? ""; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        /// <summary>
        /// These are plain fields, so changing minValue, maxValue or wholeNumbers does not re-clamp
        /// or round the current value as Unity's property setters do; only the next value
        /// assignment applies them.
        /// </summary>
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float current;

        // Clamped to [minValue, maxValue], rounded with wholeNumbers; raises onValueChanged when it changes.
        public float value
        {
            get => current;
            set
            {
                float v = Math.Min(Math.Max(value, minValue), maxValue);
                if (wholeNumbers) v = (float)Math.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; public OptionData(string text) { this.text = text; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        int current;

        // Ignored without options; clamped to the options; raises onValueChanged when it changes.
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0) return;
                current = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions() { options.Clear(); current = 0; }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
