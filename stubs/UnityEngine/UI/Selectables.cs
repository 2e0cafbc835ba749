// Stand-in for Unity: UnityEngine.UI controls (Selectable, Button, Toggle/ToggleGroup, Slider, Scrollbar, ScrollRect, InputField).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Alive, enabled and interactable: a click on it counts.
        public virtual bool IsInteractable()
        {
            // Unity's version checks interactable and any enclosing CanvasGroups but not
            // isActiveAndEnabled; this stub has no groups and checks activity here instead.
            return interactable && isActiveAndEnabled;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A null eventData counts as a left click here; Unity reads eventData.button without
            // checking for null.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void Unregister(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        // Turns every other toggle of the group off.
        public void NotifyToggleOn(Toggle toggle)
        {
            // Unity throws ArgumentException when the toggle is not in the group; this stub turns
            // the others off regardless.
            foreach (Toggle t in _toggles.ToArray())
            {
                if (t != toggle && t != null)
                {
                    t.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return _toggles.Exists(t => t != null && t.isOn);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.Unregister(this);
                }
                _group = value;
                if (_group != null)
                {
                    _group.Register(this);
                    if (_isOn && isActiveAndEnabled)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        // In an active group that does not allow switching off, the last toggle on stays on.
        // A change calls the onValueChanged listeners.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                if (_group != null && _group.isActiveAndEnabled && isActiveAndEnabled)
                {
                    if (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff))
                    {
                        _isOn = true;
                        _group.NotifyToggleOn(this);
                    }
                }
                // When the group forces the toggle back on, this stub calls no listeners; Unity
                // still calls onValueChanged, with true.
                if (_isOn == value)
                {
                    onValueChanged.Invoke(_isOn);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any mouse button toggles here; Unity's Toggle ignores every button but the left one.
            if (IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;
        private float _minValue;
        private float _maxValue = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value); }
        }

        // Clamped to [_minValue, maxValue]; a change calls the onValueChanged listeners.
        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            // The bounds are put in order first, so with min 0 and max -1 an input of 0.5 clamps
            // to 0; Unity's Mathf.Clamp with the bounds as given would return -1.
            float v = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (_value == v)
            {
                return;
            }
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private Scrollbar m_HorizontalScrollbar;
        [SerializeField]
        private Scrollbar m_VerticalScrollbar;
        private Vector2 _normalizedPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        // A change moves the scrollbars and calls the onValueChanged listeners.
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            // Unity works this value out from where the content sits, moves the content when it is
            // set, and calls listeners later in LateUpdate; this stub stores the value and calls
            // the listeners at once.
            set
            {
                if (_normalizedPosition == value)
                {
                    return;
                }
                _normalizedPosition = value;
                if (horizontalScrollbar != null)
                {
                    horizontalScrollbar.value = value.x;
                }
                if (verticalScrollbar != null)
                {
                    verticalScrollbar.value = value.y;
                }
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string _text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // A change calls the onValueChanged listeners.
        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (_text == v)
                {
                    return;
                }
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
