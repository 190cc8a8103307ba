// Stand-in for Unity's uGUI (UnityEngine.UI) controls: Selectable, Button, Toggle/ToggleGroup, Slider,
// Scrollbar, InputField. Plain holders of their values that fire their events; a click arrives through
// IPointerClickHandler (see EventSystem.SimulateClick), typing through InputField.SimulateTyping.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>
        /// Unity also returns false when an enclosing CanvasGroup blocks interaction, but this stub
        /// reads only the flag.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
        public Animator animator => GetComponent<Animator>();

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>
        /// The eventData is ignored here, so any mouse button clicks, whereas Unity responds only
        /// to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_IsOn;
        private ToggleGroup m_Group;

        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }
        public bool isOn { get => m_IsOn; set => Set(value); }

        protected override void OnEnable() => SetToggleGroup(m_Group, false);
        protected override void OnDisable() => SetToggleGroup(null, false);

        private void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMember) m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn) newGroup.NotifyToggleOn(this);
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // In a group that may not be left empty, the last toggle on stays on.
            if (m_Group != null && m_Group.IsActive() && IsActive()
                && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);

        /// <summary>
        /// Unity throws when the toggle does not belong to the group, but this stub accepts any
        /// toggle.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in m_Toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue, m_MaxValue = 1f, m_Value;
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get => m_Value; set => Set(value); }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        private RectTransform m_HandleRect;
        public RectTransform handleRect { get => m_HandleRect; set { m_HandleRect = value; UpdateVisuals(); } }

        private void Set(float input)
        {
            // Unity also rounds the value when wholeNumbers is set, but this stub only clamps it.
            float v = Math.Max(m_MinValue, Math.Min(m_MaxValue, input));
            if (m_Value == v) return;
            m_Value = v;
            UpdateVisuals();
            onValueChanged.Invoke(v);
        }

        // The handle sits at the value's place along its parent's width, as the layout of a left-to-right slider puts it.
        private void UpdateVisuals()
        {
            if (m_HandleRect == null) return;
            float normalized = m_MaxValue == m_MinValue ? 0 : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue);
            var p = m_HandleRect.localPosition;
            p.x = (normalized - 0.5f) * ((RectTransform)m_HandleRect.parent).rect.width;
            m_HandleRect.localPosition = p;
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        public float value { get => m_Value; set => Set(value); }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        private void Set(float input)
        {
            float v = Math.Clamp(input, 0f, 1f);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = "";
        public Text textComponent;
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public OnValidateInput onValidateInput { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = contentType == ContentType.Password ? new string('*', value.Length) : value;
                onValueChanged.Invoke(m_Text);
            }
        }

        // No label is drawn and no caret is shown here.
        public void ForceLabelUpdate() { }
        /// <summary>
        /// The body is empty here, whereas Unity moves the caret to the end of the text and extends
        /// the selection when shift is true.
        /// </summary>
        public void MoveTextEnd(bool shift) { }

        // For the host: the user selects the field (its text is selected all) and types the characters one by one,
        // each passing onValidateInput ('\0' drops it); Enter ends a field that is not MultiLineNewline.
        public void SimulateTyping(string input)
        {
            if (!IsActive() || !IsInteractable()) return;
            text = "";
            foreach (char ch in input)
            {
                if (ch == '\n' && lineType != LineType.MultiLineNewline) break;
                // With no onValidateInput, every character passes whatever contentType is set,
                // whereas Unity then filters characters by content type.
                char c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, ch) : ch;
                if (c != '\0') text = m_Text + c;
            }
        }
    }
}
