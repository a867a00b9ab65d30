/*
 * Fits the listed RectTransforms to the device's safe area by turning Screen.safeArea from pixels
 * into normalized anchors. Optional corner panels are stretched over the strips left and right of
 * the safe area, or hidden when the safe area starts at the left edge. Start applies the area
 * once. On mobile platforms, Update reapplies it whenever Screen.safeArea differs from the last
 * recorded value.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasSafeAreaController : MonoBehaviour
    {
        [SerializeField]
        RectTransform[] safeAreas;

        Canvas canvas;

        Rect lastSafeArea = Rect.zero;

        [SerializeField]
        public bool useCornerPanels = false;

        [SerializeField]
        public RectTransform leftCorner;

        [SerializeField]
        public RectTransform rightCorner;

        [UsedImplicitly]
        void Awake()
        {
            // Recording the current area here means Update only reacts to later changes; Start
            // applies the initial one.
            lastSafeArea = Screen.safeArea;
            canvas = GetComponent<Canvas>();
        }

        [UsedImplicitly]
        void Start()
        {
            ApplySafeArea();
        }

        void ApplySafeArea()
        {
            Rect safeArea = Screen.safeArea;
            // Convert safe area rectangle from absolute pixels to normalised anchor coordinates
            Vector2 anchorMin = safeArea.position;
            // Pixel edges, divided below by the canvas pixel size. On a 2436x1125 canvas, a safe
            // area at (132, 63) sized 2172x1062 gives anchors (0.054, 0.056) to (0.946, 1.0).
            Vector2 anchorMax = safeArea.position + safeArea.size;

            anchorMin.x /= canvas.pixelRect.width;
            anchorMin.y /= canvas.pixelRect.height;


            anchorMax.x /= canvas.pixelRect.width;
            anchorMax.y /= canvas.pixelRect.height;

            foreach (var safeArea1 in safeAreas)
            {
                safeArea1.anchorMin = anchorMin;
                safeArea1.anchorMax = anchorMax;            
            }

            if (useCornerPanels)
            {
                // A safe area starting within 0.01 px of the left edge is treated as having no
                // side inset. Both corners are hidden and the corner layout is skipped; the
                // safe-area anchors above are already applied.
                if (Mathf.Abs(safeArea.position.x) < 0.01f)
                {
                    leftCorner?.gameObject.SetActive(false);
                    rightCorner?.gameObject.SetActive(false);
                    return;
                }

                if (leftCorner != null)
                {
                    leftCorner.gameObject.SetActive(true);
                    Vector2 leftAnchorMin = new Vector2(0.00f, 0.00f);
                    // The left strip spans from x 0 to the safe area's left edge over the full
                    // height; the zero offsets below make the rect match its anchors exactly.
                    Vector2 leftAnchorMax = new Vector2(safeArea.position.x, 1);

                    leftAnchorMax.x /= canvas.pixelRect.width;

                    leftCorner.anchorMin = leftAnchorMin;
                    leftCorner.anchorMax = leftAnchorMax;
                    leftCorner.offsetMin = Vector2.zero;
                    leftCorner.offsetMax = Vector2.zero;
                }

                if (rightCorner != null)
                {
                    rightCorner.gameObject.SetActive(true);
                    // The right strip starts at the safe area's right edge and runs to the
                    // canvas's right side over the full height.
                    var rightAnchorMin = new Vector2(safeArea.position.x + safeArea.size.x, 0);
                    var rightAnchorMax = new Vector2(1,1);

                    rightAnchorMin.x /= canvas.pixelRect.width;

                    rightCorner.anchorMin = rightAnchorMin;
                    rightCorner.anchorMax = rightAnchorMax;
                    rightCorner.offsetMin = Vector2.zero;
                    rightCorner.offsetMax = Vector2.zero;
                }
            }
        }

        [UsedImplicitly]
        void Update()
        {
            // Only mobile platforms are polled for safe-area changes.
            if (Application.isMobilePlatform)
            {
                if (Screen.safeArea != lastSafeArea)
                    SafeAreaChanged();
            }
        }    

        void SafeAreaChanged()
        {
            if (lastSafeArea == Screen.safeArea)
            {
                return;
            }
            lastSafeArea = Screen.safeArea;
            ApplySafeArea();
        }
    }
}
