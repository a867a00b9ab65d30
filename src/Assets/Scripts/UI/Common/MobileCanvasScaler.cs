/*
 * Canvas component holding a CanvasScaler reference, an iPad resolution and an "iPad" id; the
 * class itself defines no methods.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    [RequireComponent(typeof(Canvas))]
    public class MobileCanvasScaler : MonoBehaviour
    {
        private const string IPadGenerationId = "iPad";

        [UsedImplicitly] [SerializeField]
        private CanvasScaler scaler;

        [UsedImplicitly] [SerializeField]
        private Vector2 iPadResoultion;
    }
}
