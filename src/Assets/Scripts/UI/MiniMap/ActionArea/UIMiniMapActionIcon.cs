/*
 * Shows a minimap attack or defend marker at a given anchor. Show places the icon on the parent
 * with zero offset and rotation, enables exactly one of the two images, and plays the matching
 * ping clip on the Main sound channel. It then moves the icon up to the parent's parent and fires
 * the "play" animator trigger. Hide turns both images off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public class UIMiniMapActionIcon : MonoBehaviour
    {
        [SerializeField] private Image defendIcon;
        [SerializeField] private Image attackIcon;
        [SerializeField] private int blinkCountWhileShow;
        [SerializeField] private float oneBlinkTime;
        [SerializeField] private Animator animator;
        [SerializeField] private AudioClip attackIconPing;
        [SerializeField] private AudioClip defenceIconPing;
        
        private RectTransform rectTransform;

        private void Start()
        {
            // Cached in Start, so Show depends on Start having already run.
            rectTransform = transform as RectTransform;
        }

        public void Show(Transform parent,bool showAttackIcon)
        {
            // Parenting with false keeps local values, which the next two lines reset, so the icon
            // sits exactly at the parent's pivot.
            rectTransform.SetParent(parent, false);
            rectTransform.rotation = Quaternion.Euler(Vector3.zero);
            rectTransform.anchoredPosition = Vector2.zero;
            var showDefend = !showAttackIcon;
            defendIcon.enabled = showDefend;
            attackIcon.enabled = !showDefend;
            var clip = showDefend ? defenceIconPing : attackIconPing;
            if (clip != null)
            {
                GuiSoundsController.PlayClip(clip, GuiSoundsController.Chanel.Main);
            }
            // This overload keeps the world position, so the icon stays in place but is no longer
            // a child of the anchor.
            rectTransform.SetParent(parent.parent);
            animator.SetTrigger("play");
        }

        public void Hide()
        {
            defendIcon.enabled = false;
            attackIcon.enabled = false;
        }
    }
}
