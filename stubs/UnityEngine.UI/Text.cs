// Stand-in for Unity's UI (UnityEngine.UI): Text, a graphic that holds its string and font size; no glyphs are laid out.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? "";
                if (m_Text != newText)
                {
                    m_Text = newText;
                    SetVerticesDirty();
                }
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
    }
}
