/*
 * Converts world positions into anchored positions on a canvas, measured from its center, for UI
 * that follows objects in the world. The scale between canvas units and pixels is recomputed
 * whenever the canvas size changes. With a start position and a positive skip count, only every
 * (skip count + 1)th call samples a new position, and the returned value comes from an
 * InterpolationHelper that smooths between samples.
 */
using Assets.Scripts.UI.MiniMap.Indicators;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class CanvasPositioningHelper
    {
        private readonly InterpolationHelper interpolationHelper;

        private Vector2 scaleFactor;

        private Vector2 cameraScreenCenter;

        /// <summary>
        /// Calls since the last sampled position; runs from 0 up to needSkipFrameCount.
        /// </summary>
        private int skipedCount;

        private readonly int needSkipFrameCount;

        private readonly bool useInterpolation;

        private Canvas canvas;

        private Vector2 lastCanvasSize;
        
        private RectTransform canvasTransform;

        /// <summary>
        /// Assumed frame rate that turns a frame count into the interpolation time, e.g. 5 skipped
        /// frames give 5 / 25 = 0.2 s.
        /// </summary>
        private const float averageFrameRate = 25f;
        
        public CanvasPositioningHelper(Canvas canvas, Vector3? startWorldPosition = null, int skipFrameCount = 0)
        {
            this.canvas = canvas;
            // Must be set before CalculateCanvasScaleFactor, which reads its sizeDelta.
            canvasTransform = canvas.transform as RectTransform;
            scaleFactor = CalculateCanvasScaleFactor(canvas);
            
            cameraScreenCenter = GetCameraScreenCentrPoint(canvas);
            
            needSkipFrameCount = skipFrameCount;

            // Interpolation needs both a start position and a positive skip count; otherwise
            // positions are returned unsmoothed.
            if (startWorldPosition.HasValue && skipFrameCount > 0)
            {
                interpolationHelper = new InterpolationHelper(GetAnchoredPosition(startWorldPosition.Value), needSkipFrameCount / averageFrameRate);
                useInterpolation = true;
            }
        }

        public void ResetStartPosition(Vector3 startWorldPosition)
        {
            // Without interpolation there is no stored position to reset, so the call does
            // nothing.
            if (useInterpolation)
            {
                interpolationHelper.ResetStartPosition(GetAnchoredPosition(startWorldPosition));
            }
        }

        private Vector2 CalculateCanvasScaleFactor(Canvas canvas)
        {
            var camRect = canvas.pixelRect;
            lastCanvasSize = canvasTransform.sizeDelta;
            // Canvas units per screen pixel on each axis, e.g. a 1920x1080 canvas on a 960x540
            // pixel rect gives 2 by 2. The size is also recorded so GetCanvasAnchorPosition can
            // detect a change.
            return new Vector2(lastCanvasSize.x / camRect.width, lastCanvasSize.y / camRect.height);
        }

        private Vector2 GetCameraScreenCentrPoint(Canvas canvas)
        {
            var camRect = canvas.pixelRect;
            return new Vector2(MathHelper.Half(camRect.width), MathHelper.Half(camRect.height));
        }

        public Vector2 GetCanvasAnchorPosition(Vector3 worldPosition)
        {
            // A change in canvas size invalidates both the scale and the center, so both are
            // recomputed.
            if (Mathf.Abs(canvasTransform.sizeDelta.x - lastCanvasSize.x) > Mathf.Epsilon ||
                Mathf.Abs(canvasTransform.sizeDelta.y - lastCanvasSize.y) > Mathf.Epsilon)
            {
                scaleFactor = CalculateCanvasScaleFactor(canvas);
                cameraScreenCenter = GetCameraScreenCentrPoint(canvas);
            }

            if (useInterpolation)
            {
                // With needSkipFrameCount 2, the first and second calls only count and the third
                // resets and samples, so a new point arrives every third call; every call still
                // returns the interpolated position.
                if (skipedCount < needSkipFrameCount)
                {
                    skipedCount++;
                }
                else
                {
                    skipedCount = 0;
                    interpolationHelper.AddPoint(GetAnchoredPosition(worldPosition));
                }
                
                return interpolationHelper.GetPosition();
            }

            return GetAnchoredPosition(worldPosition);
        }

        private Vector2 GetAnchoredPosition(Vector3 worldPosition)
        {
            // Screen point relative to the screen center, scaled into canvas units; with a scale
            // of 2, a point 100 px right of center maps to x = 200.
            var screenPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition) - cameraScreenCenter;
            return new Vector2(screenPosition.x * scaleFactor.x, screenPosition.y * scaleFactor.y);
        }
    }
}
