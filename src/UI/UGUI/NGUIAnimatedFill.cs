/*
 * Copies the fillAmount field onto the sibling Image every frame, in edit mode too, clamped to 0–1
 * so values set from code or animation cannot overshoot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [ExecuteInEditMode]
    public class NGUIAnimatedFill : MonoBehaviour
    {
        [Range(0, 1)] 
        public float fillAmount = 1.0F;
        private Image sprite;

        private void Awake()
        {
            sprite = GetComponent<Image>();
        }

        private void Update()
        {
            sprite.fillAmount = Mathf.Clamp01(fillAmount);
        }
    }
}
