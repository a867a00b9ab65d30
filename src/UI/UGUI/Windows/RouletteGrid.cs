using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI.Windows
{
    /// <summary>
    /// A roulette: elements in a row under RootTransform, elementSpacing apart around its centre,
    /// that scroll left in a loop. StartMove spins it at full speed, DecelerationTo eases the spin
    /// toward a share of that speed, and StopAtElement slows it evenly to a halt, after at least one
    /// more lap, with that element at the centre, then calls back.
    /// </summary>
    public class RouletteGrid : MonoBehaviour
    {
        [SerializeField] private Transform rootTransform;
        [SerializeField] private float elementSpacing = 200f;
        [SerializeField] private float maxSpeed = 1500f;

        private readonly List<GameObject> elements = new List<GameObject>();
        private float offset;
        private float speed;
        private float targetSpeed;
        private bool moving;

        private bool stopping;
        private float stopStartOffset;
        private float stopStartSpeed;
        private float stopDistance;
        private float stopElapsed;
        private Action onStopped;

        public Transform RootTransform => rootTransform;

        public void AddElement(GameObject element)
        {
            element.transform.SetParent(rootTransform, false);
            elements.Add(element);
            PlaceElements();
        }

        public void Clear()
        {
            foreach (var element in elements)
            {
                Destroy(element);
            }

            elements.Clear();
            offset = 0f;
            speed = 0f;
            moving = false;
            stopping = false;
            onStopped = null;
        }

        public void StartMove()
        {
            speed = targetSpeed = maxSpeed;
            moving = true;
            stopping = false;
        }

        /// <summary>
        /// The spin eases toward this share of full speed (0.95 keeps 95%).
        /// </summary>
        public void DecelerationTo(float speedShare)
        {
            targetSpeed = maxSpeed * speedShare;
        }

        /// <summary>
        /// A roulette at rest starts the stop at full speed.
        /// </summary>
        public void StopAtElement(GameObject element, Action onStop)
        {
            var lap = elements.Count * elementSpacing;
            onStopped = onStop;
            stopStartOffset = offset;
            stopStartSpeed = speed > 0f ? speed : maxSpeed;
            stopDistance = Wrap(elements.IndexOf(element) * elementSpacing - offset, lap) + lap;
            stopElapsed = 0f;
            stopping = true;
            moving = true;
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }

            if (stopping)
            {
                // Even deceleration that covers stopDistance exactly: it takes twice the distance
                // over the starting speed.
                stopElapsed += Time.deltaTime;
                var duration = 2f * stopDistance / stopStartSpeed;
                var deceleration = stopStartSpeed / duration;
                var t = Mathf.Min(stopElapsed, duration);
                offset = stopStartOffset + stopStartSpeed * t - 0.5f * deceleration * t * t;
                speed = stopStartSpeed - deceleration * t;
                PlaceElements();

                if (stopElapsed >= duration)
                {
                    moving = false;
                    stopping = false;
                    var callback = onStopped;
                    onStopped = null;
                    callback?.Invoke();
                }

                return;
            }

            speed = Mathf.Lerp(speed, targetSpeed, Time.deltaTime);
            offset += speed * Time.deltaTime;
            PlaceElements();
        }

        /// <summary>
        /// Element i sits at i * elementSpacing - offset, wrapped into the lap around the centre.
        /// </summary>
        private void PlaceElements()
        {
            var lap = elements.Count * elementSpacing;
            for (var i = 0; i < elements.Count; i++)
            {
                var x = Wrap(i * elementSpacing - offset + lap * 0.5f, lap) - lap * 0.5f;
                var position = elements[i].transform.localPosition;
                elements[i].transform.localPosition = new Vector3(x, position.y, position.z);
            }
        }

        /// <summary>
        /// The value brought into [0, length).
        /// </summary>
        private static float Wrap(float value, float length)
        {
            var wrapped = value % length;
            return wrapped < 0f ? wrapped + length : wrapped;
        }
    }
}
