/*
 * UI Graphic that draws nothing: its mesh is always cleared and dirty notifications are ignored,
 * so no geometry is ever rebuilt.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class EmptyGraphic : Graphic
    {
        public override void SetMaterialDirty() { }
        
        public override void SetVerticesDirty() { }
        
        protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }
}
