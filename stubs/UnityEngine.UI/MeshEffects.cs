// Stand-in for Unity's UI (UnityEngine.UI): VertexHelper and the Shadow/Outline effects, which hold their settings; no mesh is built.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<Color32> colors = new List<Color32>();

        public void Clear()
        {
            positions.Clear();
            colors.Clear();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Shadow : UIBehaviour
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }

    public class Outline : Shadow
    {
    }
}
