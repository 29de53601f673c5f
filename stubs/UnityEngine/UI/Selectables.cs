// Stand-in for UnityEngine.UI's controls (engine not present): Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown, ScrollRect as plain holders that fire their events when code sets them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        [SerializeField] private bool m_Interactable = true;
        /// <summary>
        /// Stored only: no colour, sprite or animation changes with the control's state here, while
        /// Unity's Selectable applies the chosen transition to targetGraphic.
        /// </summary>
        public Transition transition = Transition.ColorTint;
        public Graphic targetGraphic;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        /// <summary>False when this or a parent CanvasGroup (up to one ignoring its parents) is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); } set { m_OnClick = value; } }
        private void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        /// <summary>
        /// A null eventData counts as a left click here; Unity's Button reads eventData.button with
        /// no null check, so null would throw there.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press(); }
        /// <summary>
        /// Only presses; Unity's Button also shows its pressed state for a moment after a submit.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); } }
        /// <summary>Setting a new value fires onValueChanged with it; in a group, turning on turns the others off.</summary>
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        protected virtual void OnEnable() { SetToggleGroup(m_Group, false); PlayEffect(); }
        protected virtual void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            var old = m_Group;
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && newGroup != old && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // The group itself need not be active and enabled here, unlike Unity's Toggle, so a
            // toggle in a disabled ToggleGroup still turns the others off.
            if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            PlayEffect();
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>
        /// Always instant (duration 0) whatever toggleTransition holds; Unity's Toggle fades over
        /// 0.1 seconds when toggleTransition is Fade.
        /// </summary>
        private void PlayEffect() { if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true); }
        private void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        public void NotifyToggleOn(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            foreach (var t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false;
        }
        public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }
        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in m_Toggles.ToArray()) t.isOn = false;
            m_AllowSwitchOff = old;
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        /// <summary>
        /// fillRect, handleRect and direction are stored only: Set moves no fill or handle, and
        /// there is no drag or key input, unlike Unity's Slider.
        /// </summary>
        public RectTransform fillRect;
        public RectTransform handleRect;
        public Direction direction;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); } }
        /// <summary>Clamped to min..max (rounded for whole numbers); a change fires onValueChanged.</summary>
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }
        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// No list opens: no click or submit is handled and template, itemText and itemImage go unused,
    /// while Unity's Dropdown builds a list from the template when clicked.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        public Text captionText;
        public Image captionImage;
        public Text itemText;
        public Image itemImage;
        public RectTransform template;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options ?? (m_Options = new List<OptionData>()); } set { m_Options = value; RefreshShownValue(); } }
        /// <summary>Clamped to the options; a change refreshes the caption and fires onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }
        public void RefreshShownValue()
        {
            var d = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (captionText != null) captionText.text = d.text ?? "";
            if (captionImage != null) { captionImage.sprite = d.image; captionImage.enabled = d.image != null; }
        }
        public void AddOptions(List<OptionData> opts) { options.AddRange(opts); RefreshShownValue(); }
        public void AddOptions(List<string> opts) { foreach (var s in opts) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> opts) { foreach (var s in opts) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>
        /// movementType, inertia and decelerationRate are stored only: nothing moves content per
        /// frame, so no glide after a drag and no elastic or clamped limit as in Unity's
        /// ScrollRect.
        /// </summary>
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1f;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        // Normalised position assumes content anchored and pivoted at its top-left corner: 0 = left, 1 = top.
        private float Scrollable(int axis)
        {
            var v = viewRect; if (m_Content == null || v == null) return 0f;
            return axis == 0 ? m_Content.rect.width - v.rect.width : m_Content.rect.height - v.rect.height;
        }
        public float horizontalNormalizedPosition
        {
            get { float s = Scrollable(0); return s <= 0 ? 0f : -m_Content.anchoredPosition.x / s; }
            set { float s = Scrollable(0); if (m_Content == null) return; var p = m_Content.anchoredPosition; p.x = -value * Math.Max(0f, s); SetContentAnchoredPosition(p); }
        }
        public float verticalNormalizedPosition
        {
            get { float s = Scrollable(1); return s <= 0 ? 1f : 1f - m_Content.anchoredPosition.y / s; }
            set { float s = Scrollable(1); if (m_Content == null) return; var p = m_Content.anchoredPosition; p.y = (1f - value) * Math.Max(0f, s); SetContentAnchoredPosition(p); }
        }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public virtual void StopMovement() { velocity = Vector2.zero; }
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null) return;
            if (!horizontal) position.x = m_Content.anchoredPosition.x;
            if (!vertical) position.y = m_Content.anchoredPosition.y;
            if (position == m_Content.anchoredPosition) return;
            m_Content.anchoredPosition = position;
            onValueChanged.Invoke(normalizedPosition);
        }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Adds the screen-pixel delta straight to anchoredPosition; Unity's ScrollRect maps the
        /// pointer into the viewport's local space first.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { if (m_Content != null) SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta); }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { if (m_Content != null) SetContentAnchoredPosition(m_Content.anchoredPosition + data.scrollDelta * scrollSensitivity); }
    }
}
