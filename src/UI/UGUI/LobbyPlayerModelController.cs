/*
 * Renders a 3D lobby character preview into a UI RawImage. Each change spawns a fresh
 * camera-and-character prefab with its own RenderTexture, then runs a fade coroutine that drives a
 * CanvasGroup hiding and revealing the texture. The public Set* methods build an Equipment and
 * pass it to SetCharacter, which skips the work when the last shown visual already matches.
 * StartChangeCharacter packs the new camera, texture and anim controller into a
 * ChangePlayerModelSettings for the coroutine. The coroutine keeps the latest settings in
 * usedSettings and at most two in a queue, disposing older ones; Clear stops the coroutine and
 * destroys the camera and texture.
 */
namespace UI.UGUI
{
    using System.Collections;
    using System.Collections.Generic;
    using Core;
    using MatchGameGroup;
    using SolleTia.BackEnd;
    using Tutorial;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.UI.Extensions;
    using Debug = Core.Debug;

    public class LobbyPlayerModelController : MonoBehaviour
    {
        /// <summary>
        /// Joined with the control object name and player id to make a coroutine key per slot and
        /// player, so starting a new change stops only this slot's running fade.
        /// </summary>
        private const string CHANGE_LOBBY_MODEL_COROUTINE_KEY = "ChangeLobbyModelCoroutine";

        [SerializeField]
        [Header("Required")]
        private GameObject characterCameraPrefab;

        [SerializeField]
        private RawImage targetTexture;

        [SerializeField]
        private CanvasGroup textureHider;

        [Header("Optional")]
        [SerializeField]
        [Space]
        private SimpleCharacterRotator simpleCharacterRotator;

        [SerializeField]
        private GameObject waitingSprite;

        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Color t0NameColor = Color.blue;

        [SerializeField]
        private Color t1NameColor = Color.yellow;

        public static System.Action OnStartLocalPlayerTextureChange;

        /// <summary>
        /// Settings of the latest change: SetCharacter checks them to skip identical visuals, and
        /// the next change receives them as its previous settings.
        /// </summary>
        private ChangePlayerModelSettings usedSettings;

        /// <summary>
        /// Holds the current settings and at most one predecessor while a fade runs; items dropped
        /// from the front are disposed, since the element type is IDisposable.
        /// </summary>
        private Queue<ChangePlayerModelSettings> usedSettingsQueue = new Queue<ChangePlayerModelSettings>();

        /// <summary>
        /// Static, so it is shared by all instances and grows by (10,10) on every SetCharacter,
        /// giving each spawned camera rig its own world position: the first spawn lands at
        /// (110,110,-100), the second at (120,120,-100).
        /// </summary>
        private static Vector3 offset = new Vector3(0, 0, -100);
        protected Team team;
        protected string playfabId;
        protected string characterId;
        protected string controlGameObjectName;

        protected RenderTexture renderTexture;
        protected GameObject cameraObject;
        protected MenuCharacterAnimCtrl menuCharacterAnimCtrl;

        public MenuCharacterAnimCtrl MenuCharacterAnimCtrl => menuCharacterAnimCtrl;

        /// <summary>
        /// Null keeps whatever FadeSpeed ChangePlayerModelSettings starts with; a value set through
        /// SetFadeSpeed overrides it for later changes.
        /// </summary>
        private float? fadeSpeed;

        public void SetFadeSpeed(float newSpeed)
        {
            fadeSpeed = newSpeed;
        }

        /// <summary>
        /// The local player's slot animates automatically; a slot holding any other id is Manual.
        /// </summary>
        private MenuCharacterAnimCtrl.Mode SlotMode => playfabId == PlayFabCtrl.PlayFabId
            ? MenuCharacterAnimCtrl.Mode.Automatic
            : MenuCharacterAnimCtrl.Mode.Manual;

        /// <summary>
        /// For example, object "Slot1" and id "abc" give "Slot1ChangeLobbyModelCoroutineabc".
        /// </summary>
        private string ChangePlayerCoroutineName => controlGameObjectName + CHANGE_LOBBY_MODEL_COROUTINE_KEY
                                                                          + playfabId;

        /// <summary>
        /// Starts from the local player's equipment but replaces the clothes with the one given
        /// item and sets the skin gun to weaponId, which may be null.
        /// </summary>
        public void SetCharacterWithHat(string gameObjectName, string clothId,
            string weaponId = null, bool force = false)
        {
            controlGameObjectName = gameObjectName;
            var equipment = EquipmentManager.GetEquipment();
            equipment.clothes = new[] {clothId};
            equipment.gunIdForSkins = weaponId;
            SetCharacter(gameObjectName, equipment, force);
        }

        /// <summary>
        /// Empty equipment with only the character id set, so no clothes or skin gun are applied.
        /// </summary>
        public void SetCharacterWithDefaultWeapon(string gameObjectName, string characterId,
            bool force = false)
        {
            controlGameObjectName = gameObjectName;
            var equipment = Equipment.Empty;
            equipment.characterId = characterId;
            SetCharacter(gameObjectName, equipment, force);
        }

        public void SetLocalCharacter(string gameObjectName)
        {
            controlGameObjectName = gameObjectName;
            var player = Client.MatchGroupController.GetPlayer(PlayFabCtrl.PlayFabId);
            UpdateCharacterIfNeed(gameObjectName, player);
        }

        /// <summary>
        /// Returns early for a null player, a slot with no character, or when the cached character
        /// and team match and the player is not flagged for a visual update.
        /// </summary>
        public void UpdateCharacterIfNeed(string gameObjectName, MatchGroupPlayer player)
        {
            if (player == null) {
                return;
            }

            var team = player.TeamId;

            // No character in slot so far
            if (string.IsNullOrEmpty(player.Equipment?.characterId)) {
                return;
            }

            // The cache check and the stored characterId use the locally selected character, not
            // the player's own equipment character id.
            var selectedCharacter = PlayFabEquipmentCtrl.SelectedCharacter;
            if (characterId == selectedCharacter && this.team == team
                                                 && !player.IsNeedUpdateVisual) {
                return;
            }

            characterId = selectedCharacter;
            playfabId = player.PlayFabId;
            this.team = team;
            // The local player gets EquipmentManager's live equipment and visual gun; remote
            // players get their reported equipment and no gun override.
            var weaponId = PlayFabCtrl.PlayFabId == playfabId
                ? EquipmentManager.CurrentVisualGun
                : null;
            var equipment = PlayFabCtrl.PlayFabId == playfabId
                ? EquipmentManager.GetEquipment()
                : player.Equipment;

            SetCharacter(gameObjectName, equipment, team: team, weaponId: weaponId);
            // Cleared only after the rebuild, so the next call with the same character and team
            // returns early.
            player.IsNeedUpdateVisual = false;
            if (nameLabel != null) {
                nameLabel.text = player.Name;
            }
        }

        public void SetCharacter(string gameObjectName, Equipment equipment, bool forceMode = false,
            Team team = Team.Team0, string weaponId = null)
        {
            // The match test uses the stored playfabId and characterId fields, not this call's
            // team.
            if (usedSettings != null && usedSettings.MenuCharacterAnimCtrl.EqualToCurrentVisual(
                equipment, playfabId, characterId, weaponId)) {
                return;
            }

            controlGameObjectName = gameObjectName;
            if (playfabId == PlayFabCtrl.PlayFabId) {
                TutorialEventsCtrl.SetEvent("CharacterPreviewCreatedEvent", true);
            }

            offset += new Vector3(10, 10);
            cameraObject = Instantiate(
                characterCameraPrefab, new Vector3(100, 100) + offset, Quaternion.identity);

            var rect = targetTexture.GetComponent<RectTransform>();
            // Sized from the RawImage rect in whole pixels, with a 16-bit depth buffer and 2x
            // antialiasing.
            renderTexture =
                new RenderTexture((int) rect.rect.width, (int) rect.rect.height, 16, RenderTextureFormat.ARGB32);
            renderTexture.antiAliasing = 2;
            renderTexture.Create();
            cameraObject.GetComponentInChildren<Camera>().targetTexture = renderTexture;
            var characterAnimCtrl = cameraObject.GetComponentInChildren<MenuCharacterAnimCtrl>();

            // The serialized rotator takes priority; otherwise a MenuCharacterRotator among the
            // children, if any, gets the new anim controller.
            if (simpleCharacterRotator != null) {
                simpleCharacterRotator.CharAnimCtrl = characterAnimCtrl;
            }
            else {
                var characterRotator = GetComponentInChildren<MenuCharacterRotator>();
                if (characterRotator != null) {
                    characterRotator.charAnimCtrl = characterAnimCtrl;
                }
            }

            if (nameLabel != null) {
                nameLabel.color = team == Team.Team0 ? t0NameColor : t1NameColor;
            }

            waitingSprite.SetActiveSafe(false);
            StartChangeCharacter(characterAnimCtrl, equipment, team, weaponId, forceMode);
        }

        private void StartChangeCharacter(
            MenuCharacterAnimCtrl animCtrl, Equipment equipment, Team team, string weaponId, bool forceMode)
        {
            var changeModelSettings = new ChangePlayerModelSettings {
                CameraObject = cameraObject,
                RenderTextureToChange = renderTexture,
                MenuCharacterAnimCtrl = animCtrl,
                TargetImage = targetTexture,
                Equipment = equipment,
                ForceMode = forceMode
            };
            if (fadeSpeed != null)
            {
                changeModelSettings.FadeSpeed = fadeSpeed.Value;
            }
            
            // The callback keeps equipment, team and weaponId from this call, but reads SlotMode
            // and playfabId from the fields at the time it runs.
            changeModelSettings.OnNeedModelUpdate += characterAnimCtrl => {
                characterAnimCtrl.UpdateLobbyPlayerModel(SlotMode, equipment, team, playfabId, weaponId);
            };

            // Stopping first leaves at most one fade coroutine per key.
            StopChangeCoroutine();
            SharedSingletons.CoroutinesController.StartAndGetSingletonCoroutine(
                ChangePlayerCoroutineName, ChangePlayerModelCoroutine(changeModelSettings, textureHider));
        }

        private IEnumerator ChangePlayerModelCoroutine(ChangePlayerModelSettings newSettings,
            CanvasGroup textureHider)
        {
            newSettings.TargetImage.EnableSafe(true);
            // Runs before usedSettings is replaced so the new settings see the previous change's
            // state.
            newSettings.ConfigureFromPreviousSettings(usedSettings);

            usedSettingsQueue.Enqueue(newSettings);
            usedSettings = newSettings;
            // Keeps only the new and the immediately previous settings while fading, disposing
            // anything older.
            usedSettingsQueue.LeaveLastItems(2);

            // Force mode skips the animation and sets the final alpha at once.
            if (usedSettings.ForceMode) {
                usedSettings.ChangeFadeMode();
                usedSettings.Finished = true;
                textureHider.alpha = usedSettings.EndAlpha;
            }

            // Progress grows by FadeSpeed once per frame, not scaled by time, so with progress
            // starting at 0 and FadeSpeed 0.25 alpha reaches EndAlpha on the fourth frame.
            // Reaching it in FadeIn calls ChangeFadeMode; reaching it in FadeOut ends the loop.
            while (!usedSettings.Finished) {
                usedSettings.CurrentProgress += usedSettings.FadeSpeed;
                usedSettings.CurrentAlpha = Mathf.Lerp(
                    usedSettings.StartAlpha, usedSettings.EndAlpha, usedSettings.CurrentProgress);

                textureHider.alpha = usedSettings.CurrentAlpha;
                if (usedSettings.CurrentMode == ModelChangeMode.FadeIn
                    && System.Math.Abs(usedSettings.CurrentAlpha - usedSettings.EndAlpha) < float.Epsilon) {
                    usedSettings.ChangeFadeMode();
                }

                if (usedSettings.CurrentMode == ModelChangeMode.FadeOut
                    && System.Math.Abs(usedSettings.CurrentAlpha - usedSettings.EndAlpha) < float.Epsilon) {
                    usedSettings.Finished = true;
                }

                yield return null;
            }

            // After the fade ends, only the current settings stay; the previous one is disposed.
            usedSettingsQueue.LeaveLastItems(1);
        }

        /// <summary>
        /// Stops the fade before destroying the camera rig and texture, so the coroutine no longer
        /// drives them; emptying the ids makes the cache checks in UpdateCharacterIfNeed and
        /// SetCharacter stop matching the old character.
        /// </summary>
        public void Clear()
        {
            StopChangeCoroutine();
            if (cameraObject != null) {
                Destroy(cameraObject);
            }

            if (renderTexture != null) {
                Destroy(renderTexture);
                targetTexture.enabled = false;
            }

            usedSettings = null;
            usedSettingsQueue.Clear();
            playfabId = characterId = string.Empty;
        }

        private void StopChangeCoroutine()
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(ChangePlayerCoroutineName);
        }
    }
}
