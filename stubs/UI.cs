// Stand-in for the Unity engine (not Unity's code): UI components, events and pointer input.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public sealed class Text : Graphic
    {
        public string text = "";
    }

    public sealed class Image : Graphic
    {
    }

    public sealed class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public sealed class Toggle : Behaviour
    {
        private bool on = true;
        private ToggleGroup toggleGroup;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                value?.toggles.Add(this);
            }
        }

        /// <summary>
        /// Turning one on turns the others of its group off; each change raises onValueChanged.
        /// </summary>
        public bool isOn
        {
            get => on;
            // Turning a grouped toggle off always succeeds here, unlike Unity, where a group with
            // allowSwitchOff false (the default) turns its last toggle back on.
            set
            {
                if (on == value) return;
                on = value;
                if (value && toggleGroup != null)
                {
                    foreach (var t in toggleGroup.toggles.ToArray())
                    {
                        if (t != this) t.isOn = false;
                    }
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public sealed class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }
}
