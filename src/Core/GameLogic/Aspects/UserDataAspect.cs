/*
 * Keeps a user's money, player kills, deaths, tower kills and reinforcement kills as
 * network-synchronized shorts exposed through int properties. InitializeSerializableVariables
 * registers each value and hooks its change event. A money change raises OnMoneysCountChanged and
 * OnChange; every other counter raises only OnChange. Money is seeded from the config after all
 * aspects start, and Release zeroes all counters unless the session has finished.
 */
namespace Core.GameLogic.Aspects
{
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using UnityEngine.Networking;
    using Core.GameLogic.Aspects.Configs;
    using GameObjects;
    using UnityHelpers.NetworkExtension;
    using Core.Groups;

    [NetworkAspectProcessor(GameObjectType.UserObject)]
    public class UserDataAspect : BaseNetworkAspect, IUserDataAspect
    {
        /// <summary>
        /// The setter casts to short, which wraps instead of clamping: 40000 is stored as -25536,
        /// and the getter then returns the wrapped value. Every counter below behaves the same way.
        /// </summary>
        public int MoneyCount
        {
            get { return moneyCount.CurrentValue; }
            set { moneyCount.CurrentValue = (short)value; }
        }

        public int PlayersKills
        {
            get { return playersKills.CurrentValue; }
            set { playersKills.CurrentValue = (short)value; }
        }

        public int Death
        {
            get { return death.CurrentValue; }
            set { death.CurrentValue = (short)value; }
        }

        public int TowersKills
        {
            get { return towersKills.CurrentValue; }
            set { towersKills.CurrentValue = (short)value; }
        }

        public int ReinforcementsKills
        {
            get { return reinforcementsKills.CurrentValue; }
            set { reinforcementsKills.CurrentValue = (short)value; }
        }

        public Action<int> OnMoneysCountChanged { get; set; }
        public Action<IUserDataAspect> OnChange { get; set; }

        /// <summary>
        /// Each counter is a synced short starting at 0; the readonly fields are registered once in
        /// InitializeSerializableVariables.
        /// </summary>
        readonly SerializableShort moneyCount = new SerializableShort(0, true);
        readonly SerializableShort playersKills = new SerializableShort(0, true);
        readonly SerializableShort death = new SerializableShort(0, true);
        readonly SerializableShort towersKills = new SerializableShort(0, true);
        readonly SerializableShort reinforcementsKills = new SerializableShort(0, true);

        UserDataAspectConfig Config { get { return GetConfig<UserDataAspectConfig>(); } }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(moneyCount);
            moneyCount.OnChangeValue += MoneyCountOnChangeValue;

            AddNewVariable(playersKills);
            playersKills.OnChangeValue += OnOtherChangeValue;

            AddNewVariable(death);
            death.OnChangeValue += OnOtherChangeValue;

            AddNewVariable(towersKills);
            towersKills.OnChangeValue += OnOtherChangeValue;

            AddNewVariable(reinforcementsKills);
            reinforcementsKills.OnChangeValue += OnOtherChangeValue;
        }

        public override void AllAspectsStarted()
        {
            // The multiplier is fixed at 1, so start money equals the config value truncated to an
            // int.
            float modificatorValue = 1f;
            MoneyCount = (int)(Config.StartMoneyCount * modificatorValue);
        }

        public override void Release()
        {
            // Once the session has finished the counters keep their final values; otherwise each
            // one is reset to 0.
            if (SharedSingletons.Game.ModeData.SessionFinisher.IsGameFinished)
                return;

            MoneyCount = 0;
            PlayersKills = 0;
            Death = 0;
            TowersKills = 0;
            ReinforcementsKills = 0;
        }

        public void AddFragToUserByGroups(List<ObjectGroup> objectGroups)
        {
            // Reinforcement kills rise by one even when both reinforcement groups are present. An
            // object that is also a Tower increments both counters. Player kills and deaths are
            // not counted here.
            if (objectGroups.Contains(ObjectGroup.Reinforcement) || (objectGroups.Contains(ObjectGroup.WDReinforcement)))
            {
                ReinforcementsKills++;
            }
            if (objectGroups.Contains(ObjectGroup.Tower))
            {
                TowersKills++;
            }
        }

        private void MoneyCountOnChangeValue(short newValue)
        {
            // Money listeners receive the new value; OnChange listeners receive this aspect so
            // they can read every counter.
            OnMoneysCountChanged?.SafeInfoke(newValue);
            OnChange?.Invoke(this);
        }

        private void OnOtherChangeValue(short newValue)
        {
            OnChange?.Invoke(this);
        }

        /// <summary>
        /// Logs an error when the value lies outside the short range that the property setters cast
        /// into.
        /// </summary>
        void DebugCheckShortValue(int value, string valuename)
        {
            if ( value < short.MinValue || value > short.MaxValue)
            {
                Debug.LogError($"you try set {valuename} with not short convertable value: {value}");
            }
        }

        #region UNET

        private void UNetVersion()
        {

        }

        /// <summary>
        /// Adds nothing beyond the base serialization.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSyncVar = false;

            wroteSyncVar |= base.OnSerialize(writer, forceAll);

            return wroteSyncVar;
        }

        public override void OnDeserialize(UnityEngine.Networking.NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
