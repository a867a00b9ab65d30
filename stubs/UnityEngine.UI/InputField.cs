// Stand-in for Unity's UI (UnityEngine.UI): InputField, which holds its text and invokes onValueChanged when the text changes; no keyboard is read.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? "";
                if (m_Text != newText)
                {
                    m_Text = newText;
                    m_OnValueChanged.Invoke(newText);
                }
            }
        }
    }
}
