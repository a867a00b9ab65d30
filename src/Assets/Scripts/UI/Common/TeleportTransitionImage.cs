/*
 * Full-screen transition played around a camera teleport. Activate shows the image and sets its
 * material's "_Cutoff" to 0. Update ramps the cutoff up to 1 over TimeToSetActive seconds, then
 * re-enables player camera mode and teleports the camera. It then ramps the cutoff back down until
 * the object hides itself.
 */
using Core.GameLogic.Aspects.Visual;
using Core.Visual;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UI.Common
{
    public class TeleportTransitionImage : MonoBehaviour
    {
        private Material selfMaterial;

        public void Activate()
        {
            // A transition already running is not restarted.
            if (gameObject.activeSelf)
            {
                return;
            }

            selfMaterial = GetComponent<Image>().material;

            selfMaterial.SetFloat("_Cutoff", 0);

            // Player camera mode stays off until the ramp-up ends.
            CameraMoveController.PlayerModeAvaileable = false;

            setVisible = true;
            currentTime = 0;
            gameObject.SetActive(true);
        }

        [SerializeField]
        float TimeToSetActive = 0.3f;

        bool setVisible = false;
        float currentTime = 0;

        void Update()
        {
            if (setVisible)
            {
                currentTime += Time.deltaTime;
                float value = currentTime / TimeToSetActive;
                // With TimeToSetActive 0.3 and 0.25 s frames, the first frame gives 0.83 and the
                // second gives 1.67, so the value is clamped to 1, the camera teleports and the
                // fade-out starts from currentTime 0.5.
                if (value > 1f)
                {
                    setVisible = false;
                    value = 1f;
                    CameraMoveController.PlayerModeAvaileable = true;
                    CameraVisualAspect.Instance?.TeleportToTarget();
                }
                selfMaterial.SetFloat("_Cutoff", value);
                return;
            }


            // The fade-out counts currentTime back down from its overshoot; continuing that
            // example, 0.25 gives 0.83 and then 0 hides the object.
            currentTime -= Time.deltaTime;
            float unsetVisibleValue = currentTime / TimeToSetActive;
            if (unsetVisibleValue <= 0)
            {
                gameObject.SetActive(false);
                return;
            }
            selfMaterial.SetFloat("_Cutoff", unsetVisibleValue);
        }
    }
}
