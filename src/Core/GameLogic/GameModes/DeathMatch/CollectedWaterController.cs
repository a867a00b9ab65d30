/*
 * Keeps each team's water total on clients of a networked match and raises events when it changes.
 * Values arrive in OnDeserialize, either as a full initial snapshot or as a delta guarded by a bit
 * mask, and through client RPCs for bottle pickups, modificators and floating pickup text. Every
 * count write goes through the Team0WaterCount and Team1WaterCount setters. These clamp to
 * 0..MaxWaterCountToWin and, once per team, tell the session finisher that the other team is about
 * to lose.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.GameModes.DeathMatch
{
    /// <summary>
    /// Contains information about water count
    /// </summary>
    public class CollectedWaterController : NetworkBehaviour, IWaterController
    {
        /// <summary>
        /// Both teams are pre-seeded with 0, so the RPC length check expects exactly two values and
        /// the initial snapshot can overwrite by key.
        /// </summary>
        private Dictionary<Team, int> teamModificators = new Dictionary<Team, int> { { Team.Team0, 0 }, { Team.Team1, 0 } };
        private float nextUpdateTime;
        private bool isTeam0LooseStateShowed;
        private bool isTeam1LooseStateShowed;

        public int MaxWaterCountToWin { get; private set; }
        public int WaterCountPerPoint { get; private set; }
        public int UpdateDelay { get; private set; }

        public Action<int, int> OnTeamWaterCountChanged { get; set; }
        public Action<Team> OnMaxWaterValueCollected { get; set; }
        public Action<Dictionary<Team, int>> OnModificatorsChanged;
        public Action<int, int> OnBottlePickedUp;

        /// <summary>
        /// CURRENT COUNT OF WATER, NOT RELATED TO MODIFICATORS VALUES
        /// </summary>
        private int team0WaterCount;

        /// <summary>
        /// CURRENT COUNT OF WATER, NOT RELATED TO MODIFICATORS VALUES
        /// </summary>
        private int team1WaterCount;

        public int Team0WaterCount
        {
            get => team0WaterCount;
            private set
            {
                // Clamping uses the current MaxWaterCountToWin, so while that is still 0 every
                // count becomes 0. The notice fires at 90% of the max: with a max of 100, a count
                // of 90 marks Team1 as going to lose, and the flag stops it repeating.
                team0WaterCount = Mathf.Clamp(value, 0, MaxWaterCountToWin);
                if (!isTeam1LooseStateShowed && team0WaterCount >= MaxWaterCountToWin * 0.9f)
                {
                    isTeam1LooseStateShowed = true;
                    SharedSingletons.Game.ModeData.SessionFinisher.SetTeamGoingToLooseState(Team.Team1);
                }
            }
        }

        public int Team1WaterCount
        {
            get => team1WaterCount;
            private set
            {
                // Mirror of the Team0 setter: Team1 reaching 90% of the max marks Team0 as going
                // to lose.
                team1WaterCount = Mathf.Clamp(value, 0, MaxWaterCountToWin);
                if (!isTeam0LooseStateShowed && team1WaterCount >= MaxWaterCountToWin * 0.9f)
                {
                    isTeam0LooseStateShowed = true;
                    SharedSingletons.Game.ModeData.SessionFinisher.SetTeamGoingToLooseState(Team.Team0);
                }
            }
        }

        /// <summary>
        /// Equal totals, including 0 and 0, yield Team.NotSetted rather than either team.
        /// </summary>
        public Team GetLeaderTeam()
        {
            if (Team0WaterCount > Team1WaterCount)
                return Team.Team0;
            else if (Team1WaterCount > Team0WaterCount)
                return Team.Team1;
            else
                return Team.NotSetted;
        }

        private byte WaterCounterBit = 1;

        private bool IsBitSerialized(byte bit, byte mask)
        {
            return (mask & bit) != 0;
        }
        public event System.Action<int> OnWaterForWinDeserialized;

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
            {
                // Fields are read positionally, so this order must match the writer's. The max
                // comes first so the count setters below clamp against it instead of 0.
                MaxWaterCountToWin = reader.ReadInt32();
                WaterCountPerPoint = reader.ReadInt32();
                Team0WaterCount = reader.ReadInt32();
                Team1WaterCount = reader.ReadInt32();

                teamModificators[Team.Team0] = reader.ReadInt32();
                teamModificators[Team.Team1] = reader.ReadInt32();

                UpdateDelay = reader.ReadInt32();
                nextUpdateTime = UpdateDelay;

                // Listeners get the win threshold before the water and modificator events, so they
                // can scale displays before the first counts arrive.
                OnWaterForWinDeserialized?.Invoke(MaxWaterCountToWin);
                OnWaterUpdated();
                OnModificatorsChanged?.Invoke(teamModificators);
            }
            else
            {
                // Delta updates carry a mask byte; when the water bit is clear, nothing more is
                // read here.
                var mask = reader.ReadByte();

                if (IsBitSerialized(WaterCounterBit, mask))
                {
                    Team0WaterCount = reader.ReadInt32();
                    Team1WaterCount = reader.ReadInt32();
                    nextUpdateTime = UpdateDelay;
                    OnWaterUpdated();
                }
            }
        }
        private void OnWaterUpdated()
        {
            OnTeamWaterCountChanged?.Invoke(Team0WaterCount, Team1WaterCount);
        }

        [ClientRpc(channel = 2)]
        void RpcSyncTeamModificatorsCount(byte[] values)
        {
            // Guards the two fixed indices below: with two seeded teams, any array whose length is
            // not 2 is logged and ignored. Byte values limit each modificator to 0..255.
            if (teamModificators.Count != values.Length)
            {
                Debug.LogError("Modificators count not equal of incoming values");
                return;
            }

            teamModificators[Team.Team0] = values[0];
            teamModificators[Team.Team1] = values[1];
            OnModificatorsChanged?.Invoke(teamModificators);
        }

        #region Collect water

        public Vector3 LastBottleGetPosition { get; private set; }
        private const string BottleIconString = "BottleIcon";

        [ClientRpc(channel = 2)]
        void RpcOnGetBottle(int firstTeamCount, int secondTeamCount)
        {
            // Counts pass through the clamping setters, but the event below receives the raw RPC
            // values, which may exceed MaxWaterCountToWin.
            Team0WaterCount = firstTeamCount;
            Team1WaterCount = secondTeamCount;

            OnBottlePickedUp?.Invoke(firstTeamCount, secondTeamCount);

        }

        Vector3 waterMessageOffcet = new Vector3(0,2,0);
        [ClientRpc(channel = 2)]
        void RpcWaterMessage(int waterCount, Vector3 targetPosition, Team team)
        {
            LastBottleGetPosition = targetPosition;
            // Team0 maps to 0, Team1 to 1, anything else to -1. With waterCount 5 the text is
            // "+5BottleIcon", shown two units above targetPosition.
            int teamIndex = team == Team.Team0 ? 0 : (team == Team.Team1 ? 1 : -1);
            string text = String.Format("+{0}{1}", waterCount, BottleIconString);
            UIBattleManager.Instance.TextManager.ShowCollectWaterInfo(text, targetPosition + waterMessageOffcet, teamIndex);
        }

        public int GetTeamWaterCount(Team team)
        {
            // Teams other than Team0 and Team1 report 0.
            return team == Team.Team0 ? Team0WaterCount : (
                team == Team.Team1 ? Team1WaterCount : 0);
        }



        public int GetLeaderWaterCount
        {
            get
            {
                // On a tie, including 0 and 0, this returns MaxWaterCountToWin rather than either
                // team's count.
                var leaderTeam = GetLeaderTeam();
                return leaderTeam == Team.Team0 ? Team0WaterCount : (leaderTeam == Team.Team1 ? Team1WaterCount : MaxWaterCountToWin);
            }
        }
        #endregion
    }
}
