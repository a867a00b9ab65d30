/*
 * Turns pointer presses and drags on a UI element into a normalized Direction and a Pressed flag.
 * It fades the background out while pressed and back in on release. Start must run before any
 * input, since it caches the base position, background alpha and drag threshold. The Vector2
 * overloads drive the same state without pointer events. Listeners of OnDown get true on press and
 * false on release.
 */
using System;
using Assets.Scripts.UI.Effects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PlayerControll
{
    public class Joystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler, IJoystick
    {
        [SerializeField] private RectTransform collisionArea;
        /// <summary>
        /// When set, a press gives a direction toward the pointer at once; otherwise Direction
        /// stays zero until a drag passes the threshold.
        /// </summary>
        [SerializeField] private bool calculateDirectionOnPressDown;
        [SerializeField] private Image joystickBackground;
        /// <summary>
        /// Duration of each fade passed to UIEffects.LerpAlpha.
        /// </summary>
        [SerializeField] private float alphaLerpTime = 0.3f;

        private float startAlpha;
        private Vector2 startPosition; // Где контрол стартует
        private Vector2 downPosition; // Где было нажатие (если буду задавать стартовую позицию при нажатии)
        private const float thresholdPercent = 0.05f; // 5% box'a в угловых коорлинатах
        private float thresholdDistance; // 5% box'a в дистанции

        /// <summary>
        /// When set, the control moves toward each press and returns to defaultPosition on release.
        /// </summary>
        [SerializeField] private bool setStartPositionOnDown;
        private Vector2 defaultPosition;
        public Vector2 Direction { get; set; } 
        public bool Pressed { get; set; }
        public Action<bool> OnDown;

        private void Start()
        {
            startAlpha = joystickBackground.color.a;
            startPosition = transform.position;
            defaultPosition = startPosition;
            // With a collision area 400 wide, the pointer must move more than 20 units before a
            // drag changes Direction.
            thresholdDistance = collisionArea.rect.width * thresholdPercent;
        }

        public void SetDirection(Vector2 direction) => Direction = direction;
        
        public void OnPointerDown(Vector2 direction)
        {
            Pressed = true;
            Direction = direction;
            // Stopping the running fade first keeps two fades from driving the same alpha at once.
            StopAllCoroutines();
            StartCoroutine(UIEffects.LerpAlpha(joystickBackground, startAlpha, 0, alphaLerpTime, null));
            OnDown?.Invoke(true);
        }

        public void OnPointerUp(Vector2 direction)
        {
            Pressed = false;
            StopAllCoroutines();
            Direction = Vector2.zero;
            StartCoroutine(UIEffects.LerpAlpha(joystickBackground, 0, startAlpha, alphaLerpTime, null));
            OnDown?.Invoke(false);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Pressed = true;
            downPosition = eventData.position;
            if(setStartPositionOnDown)
            {
                // The new centre is halfway between the default and press points: default
                // (100,100) and press (300,100) give (200,100).
                var direction = (downPosition - defaultPosition) / 2;
                downPosition = defaultPosition + direction;
                joystickBackground.transform.position = downPosition;
                // downPosition is now the moved centre, so the drag threshold is measured from it,
                // not from the raw press point.
                startPosition = downPosition;
            }
            Direction = calculateDirectionOnPressDown 
                ? (eventData.position - startPosition).normalized 
                : Vector2.zero;
            StopAllCoroutines();
            StartCoroutine(UIEffects.LerpAlpha(joystickBackground, startAlpha, 0, alphaLerpTime, null));
            OnDown?.Invoke(true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Below the threshold Direction keeps its last value, either zero or the press
            // direction.
            if(thresholdDistance < Vector2.Distance(downPosition, eventData.position))
            {
                Direction = (eventData.position - startPosition).normalized;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Pressed = false;
            StopAllCoroutines();
            Direction = Vector2.zero;
            StartCoroutine(UIEffects.LerpAlpha(joystickBackground, 0, startAlpha, alphaLerpTime, null));
            OnDown?.Invoke(false);
            // Undoes the move made in OnPointerDown so the next press starts from defaultPosition.
            if(setStartPositionOnDown)
            {
                joystickBackground.transform.position = defaultPosition;
                startPosition = defaultPosition;
            }
        }
    }
}
