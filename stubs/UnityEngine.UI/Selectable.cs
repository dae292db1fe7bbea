// Stand-in for UnityEngine.UI's Selectable, Button, Slider, InputField, Dropdown and ScrollRect:
// the Unity engine is not available here.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic ?? (m_TargetGraphic = GetComponent<Graphic>()); } set { m_TargetGraphic = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        /// <summary>
        /// Unlike Unity, which also needs every parent CanvasGroup to allow interaction, this stub
        /// only reads the interactable flag.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        public virtual void Select()
        {
            // Unity returns at once when there is no current EventSystem; this stub reads
            // EventSystem.current without that check.
            if (!EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        /// <summary>
        /// Unity updates the selection state and its colour or sprite transition on pointer down,
        /// select and deselect; the stub changes no visuals in these handlers.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }

        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (v == m_Value) return;
                m_Value = v;
                // Unity's Slider also moves its fill and handle rects when the value changes; this
                // stub only stores the value and raises the event.
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                // Unity's InputField also strips line breaks for a single-line field and applies
                // its character limit and character validation here; this stub stores the string
                // as given.
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                // Unity shows the text in the field's child label ("Text").
                var label = transform != null ? transform.Find("Text") : null;
                var shown = label != null ? label.GetComponent<Text>() : null;
                if (shown != null) shown.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] int m_Value;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // The caption is the child "Label" (Unity's default dropdown), else the first Text below.
        public Text captionText
        {
            get
            {
                if (m_CaptionText != null) return m_CaptionText;
                var label = transform.Find("Label");
                // In Unity, captionText returns only the assigned reference and is null when none
                // is set; the child lookup happens only in this stub.
                return m_CaptionText = label != null && label.GetComponent<Text>() != null ? label.GetComponent<Text>() : GetComponentInChildren<Text>(true);
            }
            set { m_CaptionText = value; }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        // Unity's default hierarchy: ScrollRect/Viewport/Content; without a viewport the ScrollRect's own rect.
        public RectTransform viewport
        {
            // Unity's viewport and content getters return only the assigned references, which can
            // be null; this stub searches the hierarchy and caches what it finds.
            get { return m_Viewport != null ? m_Viewport : (m_Viewport = (transform.Find("Viewport") as RectTransform) ?? (transform as RectTransform)); }
            set { m_Viewport = value; }
        }

        public RectTransform content
        {
            get
            {
                if (m_Content != null) return m_Content;
                var c = viewport.Find("Content") ?? (viewport.childCount > 0 && viewport != transform ? viewport.GetChild(0) : transform.Find("Content"));
                return m_Content = c as RectTransform;
            }
            set { m_Content = value; }
        }

        // How far the content can move: right/up in scroll units, never negative.
        Vector2 Range
        {
            get { return new Vector2(Mathf.Max(0, content.rect.width - viewport.rect.width), Mathf.Max(0, content.rect.height - viewport.rect.height)); }
        }

        // 0 = left/bottom, 1 = right/top; content x moves left and y moves up as it scrolls.
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetContent(new Vector2(-value.x * Range.x, (1 - value.y) * Range.y)); }
        }

        public float horizontalNormalizedPosition
        {
            get { return Range.x <= 0 ? 0 : Mathf.Clamp01(-content.anchoredPosition.x / Range.x); }
            set { normalizedPosition = new Vector2(value, verticalNormalizedPosition); }
        }

        public float verticalNormalizedPosition
        {
            get { return Range.y <= 0 ? 1 : Mathf.Clamp01(1 - content.anchoredPosition.y / Range.y); }
            set { normalizedPosition = new Vector2(horizontalNormalizedPosition, value); }
        }

        // The player's scroll: content moves up by dy within its range.
        public void ScrollBy(float dy)
        {
            var p = content.anchoredPosition;
            SetContent(new Vector2(p.x, p.y + dy));
        }

        void SetContent(Vector2 p)
        {
            var r = Range;
            var c = content.anchoredPosition;
            var n = new Vector2(horizontal ? Mathf.Clamp(p.x, -r.x, 0) : c.x, vertical ? Mathf.Clamp(p.y, 0, r.y) : c.y);
            if (n == c) return;
            content.anchoredPosition = n;
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
