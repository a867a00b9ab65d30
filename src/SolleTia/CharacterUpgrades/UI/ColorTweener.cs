using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    /// <summary>
    /// Turns this object's Graphic from one colour to another over duration seconds each time the
    /// component is enabled, and keeps the end colour.
    /// </summary>
    public class ColorTweener : MonoBehaviour
    {
        public Color from = Color.white;
        public Color to = Color.white;
        public float duration = 0.5f;

        private Graphic graphic;
        private float elapsed;

        private Graphic Target => graphic != null ? graphic : (graphic = GetComponent<Graphic>());

        /// <summary>The graphic's colour now becomes the start colour.</summary>
        public void SetStartToCurrentValue()
        {
            if (Target != null)
                from = Target.color;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            elapsed = 0f;
            Apply();
        }

        [UsedImplicitly]
        private void Update()
        {
            if (elapsed >= duration)
                return;
            elapsed += Time.deltaTime;
            Apply();
        }

        private void Apply()
        {
            if (Target == null)
                return;
            Target.color = duration > 0f ? Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)) : to;
        }
    }
}
