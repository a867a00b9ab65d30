/*
 * Kill-feed entry that shows who killed whom and then fades away. ShowDeath writes the victim's
 * name in its team colour, then picks how to show the killer. A unit or user object shows the
 * killer's name with the player icon, and a tower shows the name with the tower icon. A missing
 * killer, a self-kill, a missing config or any other type shows "Neutral". Every path past the
 * victim checks starts DeathCorotinue, which waits, fades the group out, hides the three icons and
 * raises OnNeedRelease.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Extensions;
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Groups;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Chat
{
    public class UIKillMessage : MonoBehaviour, IAutoReleasable<UIKillMessage>
    {
        [SerializeField]
        private Text whoLabel;

        [SerializeField]
        private Text deadLabel;

        [SerializeField]
        private Color t0Color;

        [SerializeField]
        private Color t1Color;

        [SerializeField]
        private Color neutralColor;

        [SerializeField]
        private Image playerSprite;

        [SerializeField]
        private Image towerSprite;

        [SerializeField]
        private Image neutralSprite;

        [SerializeField]
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Seconds the entry stays fully visible before the 0.5 s fade, so about 4.5 s in all by
        /// default.
        /// </summary>
        public float messageLife = 4.0f;

        #region Events

        public event Action<UIKillMessage> OnNeedRelease;

        #endregion


        #region Public methods

        public void ShowDeath(IGameObject killer, IGameObject victim, GameObjectConfig killerConfig)
        {
            // Only the victim is required here; a null killer or config falls through to the
            // neutral display below.
            if (victim == null)
            {
                Debug.LogError(string.Format("Some of object are null!!! Victim? = {0}, killer? = {1}, Config? = {2}",
                    victim != null, killer != null, killerConfig != null));
                return;
            }

            // The victim's user must still be known to the game, because its name is read from it.
            if (SharedSingletons.Game.InGameUsers.Get(victim.UserId) == null)
            {
                Debug.LogError("Victim user object are null!!!");
                return;
            }

            // Restores full opacity, since DeathCorotinue's fade leaves it at 0 on a reused entry.
            canvasGroup.alpha = 1;
            deadLabel.text = SharedSingletons.Game.InGameUsers.Get(victim.UserId).InGameUserModel.UserName;
            // Team0 gets t0Color and every other team gets t1Color; the killer label uses the same
            // rule.
            deadLabel.color = victim.GetActiveAspect<ITeamAspect>().Team.Equals(Core.Team.Team0) ? t0Color : t1Color;

            //if killer world entity (killer can be destoyed!)
            if (killer == null || killer == victim || killerConfig == null)
            {
                // A killer equal to the victim counts as a self-kill and is shown as neutral, like
                // a missing killer or config.
                FromNeutral();
                StartCoroutine(DeathCorotinue(messageLife));
                return;
            }

            // killer is a unit
            if (killerConfig.GameObjectType.Equals(GameObjectType.Unit) ||
                killerConfig.GameObjectType.Equals(GameObjectType.UserObject))
            {
                whoLabel.text = SharedSingletons.Game.InGameUsers.Get(killer.UserId).InGameUserModel.UserName;
                whoLabel.color =
                    killer.GetActiveAspect<ITeamAspect>().Team.Equals(Core.Team.Team0) ? t0Color : t1Color;

                if (((IGroupHolder)killer).GetGroups.Contains(ObjectGroup.Reinforcement))
                {
                    playerSprite.gameObject.SetActive(true);
                }
                else
                {
                    playerSprite.gameObject.SetActive(true);
                }

                StartCoroutine(DeathCorotinue(messageLife));
                return;
            }

            // killer is a tower
            if (killerConfig.GameObjectType.Equals(GameObjectType.Tower))
            {
                whoLabel.text = SharedSingletons.Game.InGameUsers.Get(killer.UserId).InGameUserModel.UserName;
                whoLabel.color =
                    killer.GetActiveAspect<ITeamAspect>().Team.Equals(Core.Team.Team0) ? t0Color : t1Color;
                towerSprite.gameObject.SetActive(true);
                StartCoroutine(DeathCorotinue(messageLife));
                return;
            }

            // killer is neutral
            FromNeutral();
            StartCoroutine(DeathCorotinue(messageLife));
        }

        void FromNeutral()
        {
            whoLabel.text = "Neutral";
            whoLabel.color = neutralColor;
            // Only the icon for the killer's kind is switched on; DeathCorotinue switches all
            // three off again.
            neutralSprite.gameObject.SetActive(true);
        }

        IEnumerator DeathCorotinue(float time)
        {
            // Waits messageLife seconds via CoroutineUtilities.WaitForRealTime, then fades alpha
            // from 1 to 0 over 0.5 s.
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(time));

            yield return StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 1, 0, 0.5f));

            // Icons are hidden so a reused entry starts with none shown.
            playerSprite.gameObject.SetActive(false);
            neutralSprite.gameObject.SetActive(false);
            towerSprite.gameObject.SetActive(false);

            // Raised last, after the fade and reset, so subscribers receive the entry already
            // hidden.
            OnNeedRelease.SafeInvoke(this);
        }

        #endregion
    }
}
