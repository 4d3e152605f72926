// Stand-in for Unity UI's Selectable controls (Button, Slider, InputField, Dropdown) and
// VerticalLayoutGroup: values are stored, nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// Only the flag is checked here. Unity's Selectable also returns false when a parent
        /// CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // A left click on an active, interactable button raises onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers = false;
        [SerializeField] private float m_Value;

        // Kept within [minValue, maxValue], rounded when wholeNumbers is set.
        public float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set
            {
                // Setting the value raises no event here. Unity's Slider invokes onValueChanged
                // when the value changes.
                float v = Math.Max(m_MinValue, Math.Min(m_MaxValue, value));
                m_Value = m_WholeNumbers ? (float)Math.Round(v) : v;
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;

        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        // Kept within the options; the caption shows the chosen option.
        public int value
        {
            get { return m_Value; }
            set
            {
                // With no options this sets 0 and raises no event. Unity's Dropdown ignores the
                // set in play mode and otherwise invokes onValueChanged.
                m_Value = Math.Max(0, Math.Min(m_Options.Count - 1, value));
                if (m_CaptionText != null && m_Options.Count > 0)
                {
                    m_CaptionText.text = m_Options[m_Value].text;
                }
            }
        }
    }

    // Children are not laid out: positions stay as set.
    public class VerticalLayoutGroup : UIBehaviour
    {
    }
}
