// Stand-in for the Unity engine's UI package (not available here): graphics, texts, images,
// buttons, toggles and scroll views, kept as plain state with no drawing or layout.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of all UI graphics.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// A text label. The host is told whenever its text changes.
    /// </summary>
    public class Text : Graphic
    {
        private string m_Text = "";

        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text != value)
                {
                    m_Text = value;
                    EngineHost.TextChanged(this);
                }
            }
        }
    }

    /// <summary>
    /// Shows a sprite.
    /// </summary>
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// Base of UI controls that can be selected.
    /// </summary>
    public class Selectable : Behaviour
    {
        /// <summary>Makes this object the current event system's selection, if there is one.</summary>
        public void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    /// <summary>
    /// A push button.
    /// </summary>
    public class Button : Selectable
    {
        /// <summary>Raised when the button is clicked.</summary>
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// An on/off switch.
    /// </summary>
    public class Toggle : Selectable
    {
        /// <summary>Raised with the new value when isOn changes.</summary>
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_IsOn = true;

        /// <summary>Setting a new value stores it and raises onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>
    /// A scroll view; the normalized positions are plain stored values (0..1).
    /// </summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}
