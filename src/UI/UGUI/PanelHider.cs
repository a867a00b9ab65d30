/*
 * Slides this panel by driving its PositionTweenerReplace, playing forward to hide and in reverse
 * to show, with Awake caching the tween duration that Show reuses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class PanelHider : MonoBehaviour
    {
        [SerializeField] private GameObject weaponSlider;
        public float forceDuration;
        private bool _hide;

        private bool first = true;
        private float duration;

        public void Show(bool value)
        {
            _hide = !value;
            
            // The first show call does nothing, since the panel starts shown.
            if (first && !_hide)
            {
                first = false;
                return;
            }
            
            var t = GetComponent<PositionTweenerReplace>();
            t.enabled = true;
            // A hide on the first call snaps with zero duration.
            t.duration = first? 0 : duration;
            // Showing waits one duration before sliding back.
            t.delay = _hide? 0: duration;
            
            if(_hide)
            {
                t.PlayForward();
            }
            else
            {
                t.PlayReverse();
            }
            first = false;
        }

        private void Awake()
        {
            // A forceDuration larger than 0.001 in magnitude replaces the tweener's duration.
            if (Math.Abs(forceDuration) > 0.001f)
            {
                GetComponent<PositionTweenerReplace>().duration = forceDuration;
            }
            duration = GetComponent<PositionTweenerReplace>().duration;
        }
	}
}
