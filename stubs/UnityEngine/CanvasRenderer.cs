// Stand-in for the Unity engine's UI module (UnityEngine.CanvasRenderer): the renderer of a UI graphic, holding the tint that fades set; nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color color = Color.white;

        public Color GetColor()
        {
            return color;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }
    }
}
