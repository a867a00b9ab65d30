/*
 * Drives the armory gun preview. ShowGun returns early on a null or empty class name; otherwise it
 * looks up the gun prototype through PlayFabInventoryGuns and logs a message. AnimationScale plays
 * every tween in scaleTweens, forward to full size or in reverse down to zero.
 */
using System.Linq;
using SolleTia.BackEnd.Inventory;
using UnityEngine;

namespace UI.UGUI
{
    public class ArmoryGunRTCtrl : MonoBehaviour
    {
        public Transform heavyGunPos;
        public Transform mediumGunPos;
        public Transform shotgunGunPos;
        public Transform meeleGunPos;
        public ScaleTweenerReplace[] scaleTweens;

        private GameObject gunObj;

        public void ShowGun(string gunClass)
        {
            if (gunObj != null)
            {
                Core.Debug.LogError("REMOVED CODE");
            }

            if (string.IsNullOrEmpty(gunClass))
                return;
            
            var t = PlayFabInventoryGuns.GetGunModelByPrototype(gunClass).GunPrototype;
            var parent = this.transform;
            Core.Debug.Log("Тут была отрисовочка визуала оружия в армори");
        }

        public void AnimationScale(bool show)
        {
            foreach (var scaleTween in scaleTweens)
            {
                // Showing starts from the tween's current scale, so an interrupted hide grows back
                // from where it stopped, and ends at Vector3.one.
                if (show)
                {
                    scaleTween.enabled = true;
                    scaleTween.SetStartToCurrentValue();
                    scaleTween.to = Vector3.one;
                    scaleTween.PlayForward();
                }
                else
                {
                    // Hiding sets from to zero and to to the current scale, then plays in reverse,
                    // so the object shrinks from wherever it is down to zero.
                    scaleTween.enabled = true;
                    scaleTween.from = Vector3.zero;
                    scaleTween.SetEndToCurrentValue();
                    scaleTween.PlayReverse();
                }
            }
        }
    }
}
