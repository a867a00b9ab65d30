/*
 * Gathers the local user's battle summary and sends it to analytics. The constructor records the
 * lobby id, seeds the hero list with the controlled unit, and subscribes to the session finisher's
 * bonus issue and to the respawn aspect's character changes. SetDamage pushes an interim snapshot
 * to GameStateMetricaManager. The bonus issue fills in the final result and calls ReportMetric,
 * which sends the battle-finish event and clears GameStateMetricaManager. Release detaches the
 * character handler; the bonus handler removes itself when it runs.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Aspects.UserDataAspects;
using Core.GameLogic.SessionFinisher;
using Core.Matchmake;
using Core.Matchmaking;
using Core.Network;
using System.Collections.Generic;
using Core.GameLogic;
using Core.Metrica;
using UI.ResultScreen;
using UnityEngine;

namespace Core.UI.ResultScreen
{
    public class BattleFinish
    {
        public string EndType = "";

        public string LobbyId;
        public string BattleResult;
        public int BattleDuration;
        public int Kills;
        public int Death;
        /// <summary>
        /// Heroes the user played this battle, without repeats, in the order they were first used.
        /// </summary>
        public List<GameObjectConfig> NameHeroes = new List<GameObjectConfig>();
        public string GameMode;
        public string FinishReason;
        public int PlaceInTeam;
        public int XpReward;
        public int SoftReward;
        public int Damage;

        private readonly float timeUpdate = 20f;
        private float currentTimeUpdate = 0f;

        private readonly IGameObject userObject;

        public BattleFinish(IGameObject user)
        {

            userObject = user;
            currentTimeUpdate = timeUpdate;
            LobbyId = SharedSingletons.NetworkController.ServerController.LobbyId;


            SharedSingletons.Game.ModeData.SessionFinisher.OnBonusIssue += OnBonusIssue;

            // Assumes the user object has an active respawn control aspect; Release looks it up
            // again to unsubscribe.
            IUnitRespawnControlAspect respawnAspect = userObject.GetActiveAspect<IUnitRespawnControlAspect>();

            respawnAspect.OnChangeCharacter += OnChangeCharacter;
            
            // Starts the list with the unit controlled now, if any, so a battle with no character
            // change still reports a hero.
            if (user.GetUserControlledUnit() != null)
                NameHeroes = new List<GameObjectConfig>(){user.GetUserControlledUnit().GameObjectConfig};
        }

        public void Update()
        {
            currentTimeUpdate -= Time.deltaTime;
            if (currentTimeUpdate <= 0)
            {
                currentTimeUpdate = timeUpdate;
            }
        }

        public void SetDamage(int damage, string sessionFinishType)
        {
            Damage = damage;
            // The end type stored here is what ReportMetric later sends.
            EndType = sessionFinishType;
            ReportGameStateManager();
        }

        /// <summary>
        /// Appends each newly picked character once, so swapping back to an earlier hero adds
        /// nothing.
        /// </summary>
        protected void OnChangeCharacter(GameObjectConfig selectedCharacter)
        {
            if (!NameHeroes.Contains(selectedCharacter))
            {
                NameHeroes.Add(selectedCharacter);
            }
        }

        public void ReportGameStateManager()
        {
            // Any missing link in the local user chain leaves userAspect null, and kills and
            // deaths then report as 0.
            var userAspect = SharedSingletons.Game.InGameUsers.LocalUser?.UserObject?.GetActiveAspect<IUserDataAspect>();
            if (userAspect == null)
            {
                Debug.LogErrorSomeMagic("нужно тут чуть повертеть, т.к. дата теперь аспект)");
            }
            Death = userAspect?.Death ?? 0;
            Kills = userAspect?.PlayersKills ?? 0;
            var timer = SharedSingletons.Game.InGameTime;

            var match = SharedSingletons.NetworkController.ServerController.CurrentServer.GetMatchType();
            GameMode = match.ToString();
            BattleDuration = (int)timer.TotalGameTime;

            // Joins the heroes' PlayFab ids with slashes; for example, three heroes give "a/b/c".
            string names = "";
            foreach (var name in NameHeroes)
            {
                if (string.IsNullOrEmpty(names))
                {
                    names += name.PlayFabId;
                }
                else
                {
                    names = names + "/" + name.PlayFabId;
                }
            }
            
            GameStateMetricaManager.SetBattleFinishResult(
                battleId: LobbyId,
                playerResult: "",
                duration: BattleDuration,
                hero: names,
                damage: Damage, kills: Kills, deaths: Death, gameMode: GameMode,
                finishReason: "", endType: "",
                placeInTeam: 0, xpReward: 0, softRaward: 0);
        }

        protected void OnBonusIssue(FinishGameData finishGameData)
        {
            BattleResult = SharedSingletons.Game.ModeData.SessionFinisher.IsPlayerNotLoose ? "win" : "loose";
            // Game time is truncated toward zero to a whole number.
            BattleDuration = (int) SharedSingletons.Game.InGameTime.TotalGameTime;
            Death = finishGameData.UserData.Death;
            Kills = finishGameData.UserData.PlayersKills;
            // With no current server, the mode falls back to an empty string.
            MatchType? match = SharedSingletons.NetworkController.ServerController.CurrentServer?.CurrentMatchType;
            GameMode = match?.ToString() ?? "";
            XpReward = FinishGameInfoContainer.TotalExperience;
            SoftReward = 0;
            PlaceInTeam = UserDataExtensions.GetPlaceUser(finishGameData.InGameUser.UniqueId);
            FinishReason = "БойЗавершилсяНормально";

            // Unsubscribing before reporting means a later bonus issue sends no second
            // battle-finish event.
            SharedSingletons.Game.ModeData.SessionFinisher.OnBonusIssue -= OnBonusIssue;
            ReportMetric();

        }

        public void ReportMetric()
        {
            string names = "";

            if (NameHeroes != null)
            {
                foreach (var name in NameHeroes)
                {

                    if (string.IsNullOrEmpty(names))
                    {
                        names += name.PlayFabId;
                    }
                    else
                    {
                        names = names + "/" + name.PlayFabId;
                    }
                }
            }

            Core.Metrica.Metrica.ReportEventBattleFinish(
                lobbyId: LobbyId,
                battleResult: BattleResult,
                battleDuration: BattleDuration,
                nameHeroes: names,
                damage: Damage,
                kills: Kills, death: Death, gameMode: GameMode,
                finishReason: FinishReason, endType: EndType,
                placeInTeam: PlaceInTeam, xpReward: XpReward, softReward: SoftReward);

            // Clears what ReportGameStateManager stored, once the final event is sent.
            GameStateMetricaManager.ClearAll();
        }

        public void Release()
        {
            // Only the character handler is removed here; the bonus handler stays until the bonus
            // issue fires.
            IUnitRespawnControlAspect respawnAspect = userObject.GetActiveAspect<IUnitRespawnControlAspect>();
            respawnAspect.OnChangeCharacter -= OnChangeCharacter;
        }
    }
}
