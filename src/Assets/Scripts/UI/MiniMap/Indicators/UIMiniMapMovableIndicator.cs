/*
 * Keeps a UI indicator positioned over an owner GameObject on the minimap. The owner's world x and
 * z are mapped proportionally from the world bounds into the container bounds, with optional
 * flipping of both axes. In normal mode a new target point goes to InterpolationHelper on every
 * ninth UpdatePosition call and the indicator follows the smoothed position. Immediate modes snap
 * to the target instead. Destroy returns the indicator to its pool when it came from one, and
 * otherwise destroys its GameObject.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public class UIMiniMapMovableIndicator<T> : IMovableIndicator where T : UIMiniMapIndicator
    {
        public GameObject Owner
        {
            get { return owner; }
        }

        private IMinimapIndicatorAspect ownerAspect;
        private GameObject owner;
        private Bounds worldBounds;
        private Bounds containerBounds;

        private RectTransform indicatorTransform;
        private InterpolationHelper interpolationHelper;
        private MonoBehaviourPool<T> indicatorPool;
        private T indicator;
        
        private  int skipedCount;
        /// <summary>
        /// The counter runs 0 to 8 and then resets, so a target point is added on every ninth call.
        /// </summary>
        private const int needSkipFrameCount = 8;
        
        private bool needRotate;

        /// <summary>
        /// Cached owner position and mapped result; the mapping is recomputed only when the owner
        /// has moved more than Mathf.Epsilon.
        /// </summary>
        private Vector2  lastObjectPosition;
        private Vector2  lastIndicatorPosition;

        private bool moveImmediately;
        
        public UIMiniMapMovableIndicator(GameObject ownerObject, T indicator, Bounds worldBounds, Bounds containerBounds, bool needRotate)
        {
            this.needRotate = needRotate;
            this.indicator = indicator;
            this.containerBounds = containerBounds;
            this.worldBounds = worldBounds;
            this.owner = ownerObject;

            indicatorTransform =indicator.transform as RectTransform;

            // The owner is assigned above, so the helper starts at the owner's current mapped
            // position.
            if (interpolationHelper==null)
                interpolationHelper = new InterpolationHelper(GetIndicatorPosition(),0.35f);
        }

         public UIMiniMapMovableIndicator(IMinimapIndicatorAspect minimapAspect, T indicator, Bounds worldBounds, Bounds containerBounds, bool needRotate) 
             : this(minimapAspect.Owner.gameObject, indicator, worldBounds, containerBounds, needRotate)
         {
             ownerAspect = minimapAspect;
             // Registers this wrapper with the aspect. In the pooled constructor, indicatorPool is
             // assigned only after this call returns.
             ownerAspect.SetIndicator(this);
         }
        
         public UIMiniMapMovableIndicator(IMinimapIndicatorAspect minimapAspect, T indicator, Bounds worldBounds, Bounds containerBounds, MonoBehaviourPool<T> indicatorPool, bool needRotate)
             : this(minimapAspect, indicator, worldBounds, containerBounds, needRotate)
         {
             this.indicatorPool = indicatorPool;
         }

        /// <summary>
        /// Replaces the tracked owner and the snap mode; the interpolation state is left as it is.
        /// </summary>
        public void Initialize(GameObject newOwner, bool isNeedMoveImmediately)
        {
            owner = newOwner;
            moveImmediately = isNeedMoveImmediately;
        }

        public void SetActiveContent(bool active)
        {
            // T is constrained to UIMiniMapIndicator, so this cast gives null only when indicator
            // itself is null.
            var playerIndicator = indicator as UIMiniMapIndicator;
            if (playerIndicator == null) return;

            playerIndicator.SetBattleTypeActiveState(active);
        }
        
        public void SetTeamColorType(IndicatorTeamColorType colorType)
        {
            indicator?.SetTeamColorType(colorType);
        }

        public void UpdatePosition()
        {
            // A performance-test switch that skips all indicator movement.
            if (UITestPerformance.Instance != null && UITestPerformance.Instance.DisableIndicators) return;
            // In immediate mode every call snaps to the target, bypassing the skip counter and the
            // interpolation.
            if (moveImmediately)
            {
                indicatorTransform.anchoredPosition = GetIndicatorPosition();
                return;
            }
            
            if (skipedCount < needSkipFrameCount)
            {
                skipedCount++;
            }
            else
            {
                skipedCount = 0;
                interpolationHelper.AddPoint((Vector3)GetIndicatorPosition());
            }

            // A one-shot flag on the indicator: it is cleared, the indicator snaps, and the helper
            // restarts from there so smoothing continues without sliding back.
            if(indicator.isMoveImmediately)
            {
                indicator.isMoveImmediately = false;
                var position =  GetIndicatorPosition();
                indicatorTransform.anchoredPosition = position;
                interpolationHelper.ResetStartPosition(position);
            }
            else
                indicatorTransform.anchoredPosition = interpolationHelper.GetPosition();
        }

        private Vector2 GetIndicatorPosition()
        {
            // Unity's equality check also treats a destroyed owner as null; in that case the error
            // is logged and zero is returned.
            if (Owner == null || Owner.transform == null)
            {
                Debug.LogError("Owner are null for minimap indicator!");
                return Vector3.zero;
            }

            // Only the ground-plane coordinates are used; height is ignored.
            var objPos = new Vector2(Owner.transform.position.x, Owner.transform.position.z);
            if (Vector2.Distance(lastObjectPosition, objPos) > Mathf.Epsilon)
            {
                lastObjectPosition = objPos;
                // Example with world LeftBottom (0,0) and Size (100,200), owner at (25,50): the x
                // share is 1 - 0.25 = 0.75 and the y share is 50 / 200 = 0.25. With needRotate,
                // both shares are flipped to 0.25 and 0.75.
                var playerVectorFromBottomCenterOfWorld = objPos - worldBounds.LeftBottom;
                float xProcentOfPossible = 1 - playerVectorFromBottomCenterOfWorld.x / worldBounds.Size.x;
                float yProcentOfPossible = playerVectorFromBottomCenterOfWorld.y / worldBounds.Size.y;

                 xProcentOfPossible = needRotate ? (1 - xProcentOfPossible) : xProcentOfPossible;
                 yProcentOfPossible = needRotate ? (1 -yProcentOfPossible) : yProcentOfPossible;
            
                // The axes swap. The y share scales the container width and the x share scales its
                // height. With container LeftBottom (-50,-50), Size (100,100) and the shares
                // above, the result is (-25, 25).
                lastIndicatorPosition = new Vector2( ((yProcentOfPossible * containerBounds.Size.x) + containerBounds.LeftBottom.x),
                    ((xProcentOfPossible * containerBounds.Size.y) + containerBounds.LeftBottom.y));
            }
            
            return lastIndicatorPosition;
        }

        public void Destroy()
        {
            if (indicatorPool != null)
            {
                // A pooled indicator goes back to its pool instead of being destroyed.
                indicatorPool.Release(indicator);
            }
            else
            {
                Object.Destroy(indicatorTransform.gameObject);
            }
        }
    }
}
