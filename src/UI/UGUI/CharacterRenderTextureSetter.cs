/*
 * Extends the creator so one image can be switched between characters. SetCharacter first releases
 * the previous camera and texture, then spawns a new camera, renders into a caller-supplied
 * RawImage and offsets that image. The Release override checks each field for null, so it also
 * works before anything has been created.
 */
namespace UI.UGUI
{
    using UnityEngine.UI;
    using UnityEngine;
    using Core.Visuals;

    public class CharacterRenderTextureSetter : CharacterRenderTextureCreator
    {
        public void SetCharacter(string characterId, RawImage targetRawImage)
        {
            // Frees the previous character's camera and texture before new ones are made, so
            // switching characters does not leave earlier objects alive.
            this.Release();

            currentCameraOffset += offsetToAdd;

            this.createdCamera = Instantiate(this.characterCameraPrefab, new Vector3(0f, 555f, 555f) + currentCameraOffset, Quaternion.identity);
            this.CreateRenderTexture(targetRawImage, characterId);

            this.TryApplyOffsetToCharacter(targetRawImage.gameObject, characterId);
        }

        /// <summary>
        /// The null checks let this run on the first SetCharacter call or from OnDestroy when
        /// nothing has been created yet.
        /// </summary>
        public override void Release()
        {
            this.createdRenderTexture?.Release();

            if (this.createdRenderTexture != null)
            {
                Destroy(this.createdRenderTexture);
            }

            if (this.createdCamera != null)
            {
                Destroy(this.createdCamera);
            }
        }
    }
}
