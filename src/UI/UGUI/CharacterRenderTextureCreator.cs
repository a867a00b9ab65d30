/*
 * Shows a 3D character model inside a UI RawImage. It spawns a camera prefab away from the visible
 * scene and creates a RenderTexture sized to the image's rect. The camera renders into that
 * texture, the RawImage displays it, and the character model is built under the camera's
 * MenuCharacterAnimCtrl. An optional UI element can be moved to a per-character anchored position.
 * Release destroys the camera and the texture made by the last creation, and OnDestroy calls it.
 */
namespace UI.UGUI
{
    using Core.Visuals;
    using UnityEngine;
    using UnityEngine.UI;

    public partial class CharacterRenderTextureCreator : MonoBehaviour
    {
        [SerializeField] protected GameObject characterCameraPrefab;

        /// <summary>
        /// Per-character anchored positions. TryApplyOffsetToCharacter uses the first entry whose
        /// CharacterId matches.
        /// </summary>
        [SerializeField] public CharacterOffset[] charactersOffsets;

        /// <summary>
        /// Static, so one value is shared by every instance. Each creation adds it to
        /// currentCameraOffset, which moves each new camera another 10 units along x.
        /// </summary>
        protected static Vector3 offsetToAdd = new Vector3(10f, 0f, 0f);

        protected GameObject createdCamera;
        protected RenderTexture createdRenderTexture;

        public void CreateCharacterRenderTexture(string characterId, GameObject createdUIElement = null)
        {
            currentCameraOffset += offsetToAdd;

            // The camera spawns at (0, 555, 555) plus the accumulated offset. After two creations
            // that adds (20, 0, 0) to the starting offset, giving (20, 555, 555) if the offset
            // started at zero.
            this.createdCamera = Instantiate(this.characterCameraPrefab, new Vector3(0f, 555f, 555f) + currentCameraOffset, Quaternion.identity);
            // The target RawImage sits on this same GameObject. createdCamera must be set before
            // this call, because CreateRenderTexture reads the Camera in its children.
            var targetRawImage = this.GetComponent<RawImage>();
            this.CreateRenderTexture(targetRawImage, characterId);

            this.TryApplyOffsetToCharacter(createdUIElement, characterId);
        }

        protected virtual void CreateRenderTexture(RawImage rawImage, string characterId)
        {
            var rectTransform = rawImage.GetComponent<RectTransform>();
            
            // The texture size is the rect's width and height cast to int, so 200.7 x 150.2
            // becomes 200 x 150. It has a 16-bit depth buffer and 2x multisampling.
            this.createdRenderTexture = new RenderTexture((int) rectTransform.rect.width, (int) rectTransform.rect.height, 16)
            {
                antiAliasing = 2
            };
            this.createdRenderTexture.Create();

            // Set render texture inside character camera
            this.createdCamera.GetComponentInChildren<Camera>().targetTexture = this.createdRenderTexture;

            // And create new raw image, use creates render texture
            rawImage.texture = this.createdRenderTexture;

            // The model is parented under the MenuCharacterAnimCtrl found among the spawned
            // camera's children, so it sits in front of that camera.
            UnitVisualExtensions.CreateModelForMenu(characterId, this.createdCamera.GetComponentInChildren<MenuCharacterAnimCtrl>().transform, null, null);
        }

        /// <summary>
        /// Does nothing when target is null or no offset entry matches characterId; otherwise it
        /// stops after the first match.
        /// </summary>
        protected void TryApplyOffsetToCharacter(GameObject target, string characterId)
        {
            if (target == null)
            {
                return;
            }

            foreach (var offset in this.charactersOffsets)
            {
                if (offset.CharacterId == characterId)
                {
                    target.GetComponent<RectTransform>().anchoredPosition = offset.Offset;
                    return;
                }
            }
        }

        private void OnDestroy()
        {
            this.Release();
        }

        /// <summary>
        /// Destroys the camera, frees the texture's GPU memory with Release and then destroys the
        /// texture object. The fields keep their old references afterwards.
        /// </summary>
        public virtual void Release()
        {
            Destroy(this.createdCamera);
            this.createdRenderTexture.Release();
            Destroy(this.createdRenderTexture);
        }
    }
}
