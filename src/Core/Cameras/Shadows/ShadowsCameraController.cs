/*
 * At Start, clones the camera prefab under this object unless forceDisabled is set or SettingsCtrl
 * has shadows off; the check runs only once, so toggling shadows later creates nothing.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Cameras.Shadows
{
    public class ShadowsCameraController : MonoBehaviour
    {
        [UnityEngine.SerializeField] 
        [UnityEngine.Header("Префаб. Будут взяты его повороты из префаба!")]
        private GameObject cameraPrefab;
        [SerializeField] 
        private bool forceDisabled;

        [UsedImplicitly]
        void Start()
        {
            if (forceDisabled) return;
            if (SettingsCtrl.shadowEnabled)
            {
                CreateCamera();
            }
        }

        private void CreateCamera()
        {
            Object.Instantiate(cameraPrefab, transform);
        }
    }
}
