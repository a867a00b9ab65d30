/*
 * Holds the state of one alpha fade on a menu preview image and lets a new fade carry on from the
 * one it replaces. ConfigureFromPreviousSettings seeds it from the earlier fade. ChangeFadeMode
 * restarts it at progress 0 as a 0-to-1 fade after swapping the image's texture and asking for a
 * new model. Dispose frees the camera object and the render texture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Settings for animating the model fade in/out transition while changing the player's equipment.
    /// </summary>
    [Serializable]
    public class ChangePlayerModelSettings : IDisposable
    {
        public bool ForceMode;
        public bool Finished;
        public float EndAlpha = 0;
        public float CurrentProgress;
        public ModelChangeMode CurrentMode;
        /// <summary>
        /// By default a fade runs from alpha 1 down to 0. Both methods below switch this to 0 up to
        /// 1 when the model is swapped.
        /// </summary>
        public float StartAlpha = 1f;
        public float CurrentAlpha = 1f;
        public float FadeSpeed = 0.05f;

        /// <summary>
        /// Called when the model game object needs to be swapped.
        /// </summary>
        public Action<MenuCharacterAnimCtrl> OnNeedModelUpdate;

        public Equipment Equipment;
        public MenuCharacterAnimCtrl MenuCharacterAnimCtrl;
        public RenderTexture RenderTextureToChange;
        public GameObject CameraObject;
        public RawImage TargetImage;

        public void ConfigureFromPreviousSettings(ChangePlayerModelSettings prevSettings)
        {
            // With no earlier fade there is nothing to fade away, so this goes straight to the
            // 0-to-1 fade with the new texture and model. It matches ChangeFadeMode except that
            // progress is not reset.
            if (prevSettings == null)
            {
                StartAlpha = 0;
                EndAlpha = 1;
                CurrentMode = ModelChangeMode.FadeOut;
                TargetImage.texture = RenderTextureToChange;
                OnNeedModelUpdate?.Invoke(MenuCharacterAnimCtrl);
                return;
            }

            // A finished earlier fade leaves this one on its defaults, starting from alpha 1.
            if (prevSettings.Finished)
            {
                return;
            }

            // An unfinished fade hands over its alpha and progress so the image does not jump.
            // Mode and end alphas stay this object's own.
            CurrentAlpha = prevSettings.CurrentAlpha;
            CurrentProgress = prevSettings.CurrentProgress;
        }

        public void ChangeFadeMode()
        {
            CurrentMode = ModelChangeMode.FadeOut;
            CurrentProgress = 0;
            StartAlpha = 0;
            EndAlpha = 1;
            TargetImage.texture = RenderTextureToChange;
            OnNeedModelUpdate?.Invoke(MenuCharacterAnimCtrl);
        }

        public void Dispose()
        {
            if (CameraObject != null)
            {
                GameObject.Destroy(CameraObject);
            }

            if (RenderTextureToChange != null)
            {
                // Release frees the texture's GPU memory before the asset itself is destroyed.
                RenderTextureToChange.Release();
                GameObject.Destroy(RenderTextureToChange);
            }
        }
    }
}
