/*
 * Fills one row of a result-screen stats table for a single in-game user. Load caches the user and
 * its data, then writes the name and the kill and death counts, sets up equipment and the rank
 * badge, and highlights the row of the local player. While loaded, the row listens to the user
 * data aspect's OnChange to refresh the counts. Hide destroys the badge, unsubscribes and raises
 * OnNeedRelease, and OnDestroy also unsubscribes. SortPlayersStats orders rows by place and sets
 * their sibling indices within each team.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Configs;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.UserDataAspects;
using Core.GameLogic.Data;
using UnityEngine;
using UnityEngine.UI;
using static Core.SharedSingletons;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIPlayerStatsHandler : MonoBehaviour, IAutoReleasable<UIPlayerStatsHandler>
    {
        /// <summary>
        /// Animator bool parameter; ShowEquip sets it to the negation of its argument.
        /// </summary>
        protected const string ANIM_STATS = "stats";

        /// <summary>
        /// Alpha applied to backSprite only on the row whose UniqueId matches the local player.
        /// </summary>
        [SerializeField]
        private float currentPlayerBackAlpha = 0.4f;

        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Text killsPlayers;

        [SerializeField]
        private Text killsMonsters;

        [SerializeField]
        private Text death;

        [SerializeField] 
        private Text capturedWater;

        [SerializeField] 
        private Image team_bkt;

        [SerializeField] 
        private UIEquipment equipGrid;

        [SerializeField] 
        private Image backSprite;
        
        [SerializeField] 
        private Transform rankPos;

        [SerializeField] 
        private UIRankHandler rankPrefab;

        [SerializeField] 
        private Text rankLabel;

        [SerializeField]
        protected GameObject bestPlayerUIHolder;

        [SerializeField]
        protected UIActionButtons actionButtonsPanel;
        
        [SerializeField]
        private Color localPlayerNameColor;
        
        /// <summary>
        /// Raised with this instance as the last step of Hide.
        /// </summary>
        public event Action<UIPlayerStatsHandler> OnNeedRelease;

        /// <summary>
        /// Null until Load runs, and Team reads through it, so reading Team before Load throws.
        /// </summary>
        private InGameUser inGameUser = null;
        private UIRankHandler rank;

        private UserData userData;
        private IUserDataAspect userDataAspect;

        /// <summary>
        /// Copied in Load; it is the sort key and the lookup key in OnTapPlayerName.
        /// </summary>
        public short UniqueId { get; private set; }
        public Team? Team { get { return inGameUser.Team; } }

        /// <summary>
        /// Sorts ascending by GetPlaceUser, then gives each team's rows consecutive sibling indices
        /// from 0 in place order. Rows without a team keep their index. Example: Team0 A at place
        /// 1, Team1 B at 2 and Team0 C at 3 give A index 0, B index 0 and C index 1.
        /// </summary>
        public static void SortPlayersStats(List<UIPlayerStatsHandler> playerStats)
        {
            playerStats.Sort((h1, h2) =>
            {
                var team1place = h1.UniqueId.GetPlaceUser();
                var team2place = h2.UniqueId.GetPlaceUser();
                return team1place - team2place;
            });

            // Separate counters, because each team's rows are numbered independently.
            int t1 = 0, t2 = 0;
            foreach (var handler in playerStats)
            {
                if (!handler.Team.HasValue)
                    continue;
                
                if (handler.Team.Value == Core.Team.Team0)
                {
                    handler.gameObject?.transform?.SetSiblingIndex(t1);
                    t1++;
                }
                if (handler.Team.Value == Core.Team.Team1)
                {
                    handler.gameObject?.transform?.SetSiblingIndex(t2);
                    t2++;
                }
            }
        }

        /// <summary>
        /// Any exception while writing the counters, such as a null userData, hides the whole row.
        /// </summary>
        private void UpdateStatistic()
        {
            try
            {
                killsPlayers.text = userData.PlayersKills.ToString();
                killsMonsters.text = userData.OtherKills.ToString();
                death.text = userData.Death.ToString();
            }
            catch (Exception e)
            {
                gameObject.SetActive(false);
            }
        }
   
        public void Load(InGameUser inGameUser)
        {
            var prototype = inGameUser.InGameUserModel;
            this.inGameUser = inGameUser;
            // userData must be cached before UpdateStatistic reads it below.
            userData = inGameUser.GetUserData();
            UniqueId = inGameUser.UniqueId;
            // Also sets the GameObject's own name to the user name.
            nameLabel.text = name = prototype.UserName;
            
            actionButtonsPanel?.Initialize(inGameUser);
            Boolean isBestPlayer = inGameUser.UniqueId.IsUserBestPlayer();
            // The badge shows only for the best player, and only while the game is in the finish
            // board state.
            bestPlayerUIHolder.SetActive(isBestPlayer && GameState.IsFinishBoardState());
            
            UpdateStatistic();

            // Null when there is no UserObject or no active aspect; the counts then stay as
            // UpdateStatistic wrote them.
            this.userDataAspect = inGameUser.UserObject?.GetActiveAspect<IUserDataAspect>();
            
            if(userDataAspect != null)
                userDataAspect.OnChange += OnCountChanged;
            
            try
            {
                // On failure the error is logged and initialization is tried once more. If the
                // retry also throws, the exception leaves Load and the rank and highlight steps
                // are skipped.
                equipGrid.Initialize(prototype);
            }
            catch (Exception ex)
            {
                Core.Debug.LogError("Error = " + ex);
                equipGrid.Initialize(prototype);
            }

            // Without a prefab or a position no badge is created, so Hide has nothing to destroy.
            if (this.rankPrefab != null && this.rankPos != null)
            {
                var playerRank = prototype.PlayerRank;
                this.rank = this.rankPos.gameObject.AddChild<UIRankHandler>(this.rankPrefab);
                this.rank.SetRank(playerRank, false);
                this.rank.SetCharacterType(prototype.SelectedCharacter.PlayFabId);
                this.rankLabel.text = UIRankTools.RankToString(playerRank);
            }
            
            // When finish results exist, the local player comes from the local finish data;
            // otherwise it comes from the live local user.
            var SourcePlayerId = Game.ModeData.SessionFinisher.HasGameResults ? 
                Game.ModeData.SessionFinisher.GetLocalFinishGameData().InGameUser.UniqueId :
                Game.InGameUsers.LocalUser.UniqueId;
            if (UniqueId == SourcePlayerId)
            {
                backSprite.SetAlpha(currentPlayerBackAlpha);
                nameLabel.color = localPlayerNameColor;
            }
        }

        /// <summary>
        /// Runs on each OnChange while subscribed; it reads from the aspect, not the cached
        /// UserData.
        /// </summary>
        private void OnCountChanged(IUserDataAspect usedDataAspect)
        {
            killsPlayers.text = usedDataAspect.PlayersKills.ToString();
            killsMonsters.text = usedDataAspect.OtherKills().ToString();
            death.text = usedDataAspect.Death.ToString();
        }

        public void ShowTeamBkt(Boolean show, Single height)
        {
        }

        /// <summary>
        /// sizeDelta.x is the width when the anchors are not stretched. The getter truncates toward
        /// zero, so 120.7 gives 120, and the setter keeps the current height.
        /// </summary>
        public Int32 BackWidth
        {
            get { return (Int32) backSprite.rectTransform.sizeDelta.x; }
            set
            {
                backSprite.rectTransform.sizeDelta = new Vector2(value, backSprite.rectTransform.sizeDelta.y);
            }
        }

        /// <summary>
        /// Clears the badge and the listener before signalling release, so a reused instance starts
        /// without either. Both fields are nulled, so a second call skips these steps.
        /// </summary>
        public void Hide()
        {
            equipGrid.Hide();
            if (this.rank != null)
            {
                Destroy(this.rank.gameObject);
                this.rank = null;
            }

            if (userDataAspect != null)
            {
                userDataAspect.OnChange -= OnCountChanged;
                userDataAspect = null;
            }

            this.OnNeedRelease.SafeInvoke(this);
        }

        public void ShowEquip(Boolean value)
        {
            // Needs an Animator on the same object; without one, this call throws.
            GetComponent<Animator>().SetBool(ANIM_STATS, !value);
        }

        public void OnTapPlayerName()
        {
            // Finish data is used when results exist, and live users otherwise, both looked up by
            // UniqueId.
            var inGameUser = Core.SharedSingletons.Game.ModeData.SessionFinisher.HasGameResults ?
                Core.SharedSingletons.Game.ModeData.SessionFinisher.GetFinishGameData(this.UniqueId).InGameUser :
                Core.SharedSingletons.Game.InGameUsers.Get(this.UniqueId);
            
            if (inGameUser == null || inGameUser.EntityType != IngameEntityType.Player)
            {
                return;
            }
            
            // The info panel opens only for players that have a non-empty selected character id.
            if (!string.IsNullOrEmpty(inGameUser.InGameUserModel.SelectedCharacter?.PlayFabId))
            {
                UIBattleManager.Instance.Panels.ShowUserInfoPanel(nameLabel.text, inGameUser.InGameUserModel.SelectedCharacter.PlayFabId);
            }
        }

        /// <summary>
        /// Covers destruction without Hide, so the aspect stops calling into a destroyed row.
        /// </summary>
        void OnDestroy()
        {
            if(userDataAspect != null)
                userDataAspect.OnChange -= OnCountChanged;
        }
    }
}
