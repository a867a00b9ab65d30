/*
 * Makes a clickable minimap area that can blink its icon. Initialize stores the action icon,
 * splits the blink time into equal show and hide halves, and makes the icon fully transparent.
 * StartBlinking runs an endless show-then-hide loop through UIEffects. StopBlinking stops it and
 * clears the alpha. A pointer click raises OnClicked with this area.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public class UIMinimapActionArea : MonoBehaviour, IPointerClickHandler
    {
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// Raised through SafeInvoke on each pointer click, with this area as the argument.
        /// </summary>
        public event Action<UIMinimapActionArea> OnClicked;
        
        [SerializeField] private int id;
        [SerializeField] private Image icon;
        [SerializeField] private RectTransform actionIconPosition;
        [SerializeField] private GameObject ownerActionArea;
        [SerializeField] private string ownerActionName;

        private float showTime;
        private float hideTime;
        
        private ITeamContainer ownerTeamContainer;
        private UIMiniMapActionIcon actionIcon;
        
        public void Initialize( float blinkTime, UIMiniMapActionIcon actionIcon)
        {
            UnityEngine.Debug.LogError("REMOVEDD");
            this.actionIcon = actionIcon;
            // A blinkTime of 1 gives 0.5 seconds to fade in and 0.5 to fade out.
            showTime = blinkTime / 2;
            hideTime = blinkTime / 2;
            icon.SetAlpha(0);
        }
        
        private void OnDestroy()
        {
          
        }

        public void StartBlinking()
        {
            // Each call starts another loop; StopBlinking ends all of them together.
            StartCoroutine(StartBlinkingCoroutine());
        }
        
        public void StopBlinking()
        {
            // Stops every coroutine on this component, including the nested fades, then leaves the
            // icon transparent.
            StopAllCoroutines();
            icon.SetAlpha(0);
        }

        private IEnumerator StartBlinkingCoroutine()
        {
            while (true)
            {
                // Yielding on a started coroutine waits for that fade to finish before the next
                // one begins.
                yield return StartCoroutine(UIEffects.Show(icon,showTime));
                yield return StartCoroutine(UIEffects.Hide(icon,hideTime));
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClicked.SafeInvoke(this);
        }
    }
}
