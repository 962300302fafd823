// Stand-in for the Unity engine: the UI elements and events the scripts use. Changing a slider's,
// dropdown's or toggle's value calls its listeners, as a player's change does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(call => call());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(call => call(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
        public Image image => GetComponent<Image>();
    }

    // What a slider, toggle and dropdown share: a value whose change calls the listeners.
    public class ValueSelectable<T> : Behaviour
    {
        T current;

        public UnityEvent<T> onValueChanged { get; } = new UnityEvent<T>();

        protected T Value => current;

        protected void Change(T value)
        {
            if (EqualityComparer<T>.Default.Equals(current, value)) return;
            current = value;
            Changed();
            onValueChanged.Invoke(value);
        }

        protected virtual void Changed()
        {
        }
    }

    public class Slider : ValueSelectable<float>
    {
        /// <summary>
        /// Any float is kept here; Unity clamps a slider's value to its minimum and maximum, 0 to 1
        /// by default.
        /// </summary>
        public float value
        {
            get => Value;
            set => Change(value);
        }
    }

    public class Toggle : ValueSelectable<bool>
    {
        public bool isOn
        {
            get => Value;
            set => Change(value);
        }
    }

    public class Dropdown : ValueSelectable<int>
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options { get; } = new List<OptionData>();
        public Text captionText { get; set; }

        /// <summary>
        /// Not clamped to the option range in this stub, unlike Unity; an out-of-range value only
        /// leaves the caption as it was.
        /// </summary>
        public int value
        {
            get => Value;
            set => Change(value);
        }

        protected override void Changed() => RefreshShownValue();

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData { text = t }));

        public void RefreshShownValue()
        {
            if (captionText != null && value >= 0 && value < options.Count) captionText.text = options[value].text;
        }
    }
}
