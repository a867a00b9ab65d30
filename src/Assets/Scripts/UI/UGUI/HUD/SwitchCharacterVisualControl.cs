/*
 * Runs the character-switch panel for the local user. Awake starts FirstActivation, which polls
 * every 0.1 s of real time until the user has characters and a respawn-control aspect. It then
 * subscribes to that aspect's show event and its owner's destroy event, and shows or hides the
 * panel. Activate builds the portrait buttons once, sorted by chip count, plus placeholders for
 * characters not in the match, and re-initializes them on each showing. When the owner object is
 * destroyed, the handlers are dropped, the cached aspect is cleared and polling restarts.
 * SwitchCharacter and BuyCharacter forward button requests to the local user's aspect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using Models;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UGUI.HUD
{
    public class SwitchCharacterVisualControl : MonoBehaviour
    {
        /// <summary>
        /// Seconds of real time the panel stays non-interactable after DisableCanvasGroup, so time
        /// scale does not affect it.
        /// </summary>
        private const float TimeToBeNotInteractable = 2;

        [SerializeField]
        private Animator switchCharactersBlockAnimator;

        /// <summary>
        /// Sprite lookup by character id. Every id shown must have an entry, because Activate uses
        /// First, which throws InvalidOperationException on no match.
        /// </summary>
        [SerializeField]
        private SelectedCharacterInfo[] SelectedCharactersInfo;

        [SerializeField]
        private ScrollRectHorizontalWithButtons horizontalScroll;

        [SerializeField]
        private Transform buttonsBlockTransform;

        /// <summary>
        /// Filled only on the first Activate; later activations re-initialize the same buttons by
        /// index.
        /// </summary>
        private readonly List<SelectedCharacterElementButton> buttons = new List<SelectedCharacterElementButton>();

        private readonly List<UnselectedCharacterElement> unselectedButtons = new List<UnselectedCharacterElement>();

        [SerializeField]
        private GameObject buttonsPrefab;

        [SerializeField]
        private GameObject unselectedButtonsPrefab;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private Canvas myCanvas;

        /// <summary>
        /// Looks up and caches the local user's respawn aspect. It returns null until that aspect
        /// exists, and again after the owner's destroy handler clears the field.
        /// </summary>
        private UserUnitRespawnControlAspect UnitRespawnControlAspect
        {
            get
            {
                if (unitRespawnAspect == null)
                {
                    var userObject = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject;

                    unitRespawnAspect = userObject?.GetActiveAspect<IUnitRespawnControlAspect>() as UserUnitRespawnControlAspect;
                }

                return unitRespawnAspect;
            }
        }

        private UserUnitRespawnControlAspect unitRespawnAspect;

        [UsedImplicitly]
        protected void Awake()
        {
            SharedSingletons.Game.ModeData.SessionFinisher.OnGameFinished += OnGameFinished;

            // The coroutine key lets OnDestroy stop it and lets the destroy handler start it
            // again.
            SharedSingletons.CoroutinesController.StartSingletonCoroutine("SwitchCharFirst", FirstActivation());
        }

        private void OnGameFinished(Team team)
        {
            ForceHideUI();
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            // Checks the whole chain so unsubscribing does not throw when the game or its mode
            // data is already gone.
            if (SharedSingletons.Game?.ModeData?.SessionFinisher != null)
            {
                SharedSingletons.Game.ModeData.SessionFinisher.OnGameFinished -= OnGameFinished;
            }

            SharedSingletons.CoroutinesController.StopSingletonCoroutine("SwitchCharFirst");

            // Uses the field rather than the property, so no new lookup happens while the panel is
            // being destroyed.
            if (unitRespawnAspect != null)
            {
                unitRespawnAspect.OnShowSelectCharacterUI -= OnShowSelectCharacterUi;

                if (unitRespawnAspect.Owner != null)
                {
                    unitRespawnAspect.Owner.OnDestroyGameObject -= OnUnitRespawnControlAspectUnitDestroyed;
                }
            }
        }

        private IEnumerator FirstActivation()
        {
            yield return new WaitForSecondsRealtime(0.1f);

            // Waits until the local user model has at least one character.
            while (SharedSingletons.Game.InGameUsers.LocalUser?.InGameUserModel?.InGameCharacters == null ||
                   SharedSingletons.Game.InGameUsers.LocalUser?.InGameUserModel?.InGameCharacters.Count <= 0)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // Each pass goes through the property, which retries the aspect lookup until it
            // succeeds.
            while (UnitRespawnControlAspect == null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            UnitRespawnControlAspect.OnShowSelectCharacterUI += OnShowSelectCharacterUi;

            UnitRespawnControlAspect.Owner.OnDestroyGameObject += OnUnitRespawnControlAspectUnitDestroyed;

            if (UnitRespawnControlAspect.ShowSelectCharacterUI)
            {
                // With 8 or more characters, the button row is pivoted on its left edge and its
                // edges are set to match its anchors.
                if (SharedSingletons.Game.InGameUsers.LocalUser?.InGameUserModel?.InGameCharacters.Count >= 8)
                {
                    var rt = buttonsBlockTransform.GetComponent<RectTransform>();

                    if (rt != null)
                    {
                        rt.pivot = new Vector2(0, 0.5f);
                        rt.offsetMin = Vector2.zero;
                        rt.offsetMax = Vector2.zero;
                    }
                }

                // Forced, so the show or hide animation plays even if the block is already in that
                // state.
                Activate(true);
            }
            else
            {
                Deactivate(true);
            }
        }

        private void OnUnitRespawnControlAspectUnitDestroyed(IGameObject obj)
        {
            if (UnitRespawnControlAspect != null)
            {
                UnitRespawnControlAspect.OnShowSelectCharacterUI -= OnShowSelectCharacterUi;
            }

            if (obj != null)
            {
                obj.OnDestroyGameObject -= OnUnitRespawnControlAspectUnitDestroyed;
            }

            // Cleared so that the restarted FirstActivation finds the new object's aspect rather
            // than the destroyed one.
            unitRespawnAspect = null;

            SharedSingletons.CoroutinesController.StartSingletonCoroutine("SwitchCharFirst", FirstActivation());
        }

        private void Activate(bool force = false)
        {
            canvasGroup.interactable = true;

            var characters = SharedSingletons.Game.InGameUsers.LocalUser?.InGameUserModel?.InGameCharacters;

            // Characters are sorted by set chip count, highest first, then copied into a new
            // dictionary that the loop below walks to fill the buttons in order.
            Dictionary<GameObjectConfig, InGameCharacterModel> correctDictionary =
                characters?.OrderByDescending(pair => PlayFabUpgradeCharacteristicsCtrl.Instance.GetSettedChipsCount(pair.Value.CharacterConfig.PlayFabId))
                    .ToDictionary(k => k.Key, pair => pair.Value);

            var charactersInGame = correctDictionary;

            if (buttons.Count == 0)
            {
                for (int i = 0; i < charactersInGame?.Count; i++)
                {
                    buttons.Add(Instantiate(buttonsPrefab, buttonsBlockTransform).GetComponent<SelectedCharacterElementButton>());

                    // The material copy is made before Initialize writes _IsGrayscale to it.
                    buttons[i].InstantiateMaterial();
                }
            }

            int number = 0;

            // Ids that receive a real button; characters not in this list get a placeholder below.
            List<string> usedCharIds = new List<string>();

            foreach (KeyValuePair<GameObjectConfig, InGameCharacterModel> character in charactersInGame)
            {
                SelectedCharacterInfo selectedCharacterInfo = SelectedCharactersInfo.First(e => e.CharacterId == character.Key.PlayFabId);

                buttons[number].Initialize(character.Key, selectedCharacterInfo.CharacterSprite, UnitRespawnControlAspect, this);

                number++;

                usedCharIds.Add(character.Key.PlayFabId);
            }

            // Placeholders are created only once and never re-initialized.
            if (unselectedButtons.Count == 0)
            {
                foreach (PlayFabCharacterCtrl.CharacterInfo character in PlayFabCharacterCtrl.CharactersInfo)
                {
                    if (!usedCharIds.Contains(character.id))
                    {
                        SelectedCharacterInfo selectedCharacterInfo = SelectedCharactersInfo.First(e => e.CharacterId == character.id);


                        var unsel = Instantiate(unselectedButtonsPrefab, buttonsBlockTransform)
                            .GetComponent<UnselectedCharacterElement>();
                        unsel.Initialize(selectedCharacterInfo.CharacterSprite);
                        unselectedButtons.Add(unsel);
                    }
                }
            }

            SetSwitchVisualBlockAnimator(true, force);

            // The paid-respawn block is shown only while the user's unit is respawning; it
            // receives the field that the property just filled.
            if (UnitRespawnControlAspect.IsRespawning)
            {
                reviewByMoneyBlock.Activate(unitRespawnAspect, this);
            }
            else
            {
                reviewByMoneyBlock.Deactivate();
            }

            // Finds the list index of the selected character and scrolls to it one frame later,
            // stopping at the first match.
            if (buttons != null && buttons.Count > 0 && UnitRespawnControlAspect?.SelectedCharacter != null)
            {
                int index = 0;

                foreach (SelectedCharacterElementButton character in buttons)
                {
                    if (character.CharacterConfig == UnitRespawnControlAspect.SelectedCharacter)
                    {
                        SharedSingletons.CoroutinesController.StartSimpleCoroutine(ScrollOffsetCoroutine(index));
                        return;
                    }

                    index++;
                }
            }
        }

        private IEnumerator ScrollOffsetCoroutine(int index)
        {
            yield return null;

            horizontalScroll.ScrollToCenterByIndex(index);
        }

        private void Deactivate(bool force = false)
        {
            SetSwitchVisualBlockAnimator(false, force);

            DisableCanvasGroup();
        }

        [SerializeField]
        private Animator controlElemetsCanvasAnimator;

        /// <summary>
        /// Acts only when the block's active state differs from the requested one or when forced.
        /// The block is set active even for Hide so the Hide clip can play. Example: state true
        /// plays "Show" from time 0 and sets the control elements' Show flag to false.
        /// </summary>
        private void SetSwitchVisualBlockAnimator(bool state, bool force)
        {
            if (switchCharactersBlockAnimator.gameObject.activeSelf != state || force)
            {
                switchCharactersBlockAnimator.gameObject.SetActive(true);
                switchCharactersBlockAnimator.Play(state ? "Show" : "Hide", -1, 0);


                controlElemetsCanvasAnimator.SetBool("Show", !state);
            }
        }

        private void OnShowSelectCharacterUi(bool value)
        {
            if (value)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        [SerializeField]
        private ReviweByMoneyBlock reviewByMoneyBlock;

        /// <summary>
        /// Does nothing without a local user or user object; otherwise the switch is handed to that
        /// user's respawn aspect.
        /// </summary>
        public void SwitchCharacter(GameObjectConfig characterConfig)
        {
            InGameUser localUser = SharedSingletons.Game.InGameUsers.LocalUser;

            if (localUser == null)
            {
                return;
            }

            INetworkGameObject userObject = localUser.UserObject;

            if (userObject == null)
            {
                return;
            }

            var unitRespawnControlAspect = userObject.GetActiveAspect<IUnitRespawnControlAspect>();

            unitRespawnControlAspect.SwitchCharacter(characterConfig);
        }

        /// <summary>
        /// Same lookup as SwitchCharacter, but requests a paid respawn.
        /// </summary>
        public void BuyCharacter(GameObjectConfig characterConfig)
        {
            InGameUser localUser = SharedSingletons.Game.InGameUsers.LocalUser;

            if (localUser == null)
            {
                return;
            }

            INetworkGameObject userObject = localUser.UserObject;

            if (userObject == null)
            {
                return;
            }

            var unitRespawnControlAspect = userObject.GetActiveAspect<IUnitRespawnControlAspect>();

            unitRespawnControlAspect.RespawnByMoney(characterConfig);
        }

        /// <summary>
        /// The re-enable coroutine runs on the shared controller, so it keeps running even if this
        /// component is destroyed.
        /// </summary>
        public void DisableCanvasGroup()
        {
            if (canvasGroup != null)
            {
                canvasGroup.interactable = false;
            }

            SharedSingletons.CoroutinesController.StartSimpleCoroutine(WaitAndEnableCanvasGroup());
        }

        private IEnumerator WaitAndEnableCanvasGroup()
        {
            yield return new WaitForSecondsRealtime(TimeToBeNotInteractable);

            // Unity's null check is true for a destroyed CanvasGroup, and the empty catch drops
            // any other error raised by this late access.
            try
            {
                if (canvasGroup != null)
                {
                    canvasGroup.interactable = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Called when the game finishes; nothing in this class enables the canvas again.
        /// </summary>
        private void ForceHideUI()
        {
            myCanvas.enabled = false;
        }
    }
}
