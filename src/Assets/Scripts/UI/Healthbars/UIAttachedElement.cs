/*
 * Keeps a RectTransform pinned over a world object. Initialize stores the owner and a
 * CanvasPositioningHelper and places the element at once. LateUpdate re-places it every frame, and
 * Update calls the overridable Release once the owner is gone.
 */
using UnityEngine;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIAttachedElement : MonoBehaviour
    {
        private RectTransform         elementTransform;
        private Transform             ownerObject;
        private CanvasPositioningHelper positioningHelper;

        protected Vector3 AnchoredPosition
        {
            get { return elementTransform.anchoredPosition; }
        }

        /// <summary>
        /// Must run before the first Update; until it does, ownerObject is null and Update releases
        /// the element.
        /// </summary>
        public virtual void Initialize(Canvas canvas, Transform owner, int skipFrameCount = 0)
        {
            elementTransform = transform as RectTransform;
            ownerObject = owner;
            positioningHelper = new CanvasPositioningHelper(canvas, ownerObject.position, skipFrameCount);
            UpdateAttachPosition();
        }
        protected virtual void Update()
        {
            if (ownerObject == null)
            {
                Release();
            }
        }
        protected virtual void Release()
        {
            // Removes only this component, not its GameObject; each status bar overrides this.
            Destroy(this);
        }
        protected virtual void LateUpdate()
        {
            UpdateAttachPosition();
        }
        protected void UpdateAttachPosition()
        {
            if (ownerObject != null)
                elementTransform.anchoredPosition = positioningHelper.GetCanvasAnchorPosition(ownerObject.position);
        }
    }
}
