// Stand-in for Unity's UI (UnityEngine.UI): CanvasScaler and RectMask2D, components that the game only references; nothing is scaled or clipped.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
    }
}
