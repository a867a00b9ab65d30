/*
 * Tracks, on the client, a user's controlled unit and its respawn: the selected character, penalty
 * counts for each character, respawn timing and the respawn price parameters. Events are raised
 * when these change. Server state arrives through the initial deserialization and through client
 * and target RPCs. Requests such as switching character or paying to respawn go to the server
 * through CallCmd calls. A UserUnit wrapper follows the live unit by network id, and its create
 * and destroy callbacks end the respawn state and re-raise the events. The remaining respawn time
 * is computed locally from the start time, the respawn length and penalties, and the price is
 * delegated to the config.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;
using ISerializer = UnityHelpers.NetworkExtension.ISerializer;
using System.Collections.Generic;
using Assets.Scripts.UI.Towers;
using System;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.Respawn;

namespace Core.GameLogic.Aspects
{
	[NetworkAspectProcessor(GameObjectType.UserObject)]
	public partial class UserUnitRespawnControlAspect :
		BaseNetworkAspect, IUnitRespawnControlAspect
	{
		/// <summary>
		/// Only the initial-state stream sets these five values, and they feed
		/// GetCharacterRespawnPrice.
		/// </summary>
		private int respawnPeriod;
		private int periodCost;
		private float timeToAdditionalRespawnPriceCoefficient;
		private float additionalTimeRespawnPriceCoefficient;
		private float penaltyRespawnTimeCoefficient;

		public int RespawnPeriod
		{
			get { return respawnPeriod; }
			private set { respawnPeriod = value; }
		}
		public int PeriodCost
		{
			get { return periodCost; }
			private set { periodCost = value; }
		}
		public float TimeToAdditionalRespawnPriceCoefficient
		{
			get { return timeToAdditionalRespawnPriceCoefficient; }
			private set { timeToAdditionalRespawnPriceCoefficient = value; }
		}
		public float AdditionalTimeRespawnPriceCoefficient
		{
			get { return additionalTimeRespawnPriceCoefficient; }
			private set { additionalTimeRespawnPriceCoefficient = value; }
		}
		public float PenaltyRespawnTimeCoefficient
		{
			get { return penaltyRespawnTimeCoefficient; }
			private set { penaltyRespawnTimeCoefficient = value; }
		}

		private GameObjectConfig selectedCharacter;
		public GameObjectConfig SelectedCharacter
		{
			get { return selectedCharacter; }
			// The model update is skipped when no in-game user exists for Owner.UserId. Tower
			// buttons are rebuilt only on the owning client, and OnChangeCharacter fires on every
			// assignment, even when the value is the same.
			set
			{
				Models.InGameUserModel inGameUser = SharedSingletons.Game.InGameUsers.Get(Owner.UserId)?.InGameUserModel;
				selectedCharacter = value;
				inGameUser?.UpdateSelectedCharacter(selectedCharacter);
                if(Owner.BelongsToUser)
                {
                    UITowerBuildingManager.instance?.RecreateTowersButtons();
                }
                OnChangeCharacter?.Invoke(selectedCharacter);
            }
		}

		public Action OnUnitCreated
		{
			get;
			set;
		}
		public Action OnUnitDestroyed
		{
			get;
			set;
		}
        public Action<IGameObject> OnUnitDeath
        {
            get;
            set;
        }
        public Action<GameObjectConfig> OnRespawnByMoney
        {
            get;
            set;
        }

        public Action<GameObjectConfig> OnChangeCharacter
        {
            get;
            set;
        }

		public Action<bool> OnChangeRespawn
		{
			get;
			set;
		}

		private UserUnitRespawnControlConfig Config => this.GetConfig<UserUnitRespawnControlConfig>();
		private UserUnit controlledUnit;
		public Action<bool> OnShowSelectCharacterUI;
		private bool isRespawning;
		public bool IsRespawning
		{
			get { return isRespawning; }
			// OnChangeRespawn fires only on an actual change. Release writes the field directly,
			// so it raises no event.
			set
			{
				bool prevValue = isRespawning;
				isRespawning = value;
				if(prevValue != isRespawning)
				{
					OnChangeRespawn?.Invoke(isRespawning);
				}
			}
		}
		private float StartRespawnTime { get; set; }
		private float RespawnLength { get; set; }

		public float NextRespawnTime
		{
			get
			{
				return GetNextRespawnTime(SelectedCharacter);
			}
		}

		/// <summary>
		/// Each penalty stretches the respawn length by the coefficient. Example: start 100, length
		/// 10, 2 penalties, coefficient 0.5, game time 105 gives 100 + 10 × 2 − 105 = 15 seconds
		/// left. A negative result means the time has passed, and characters with no entry count as
		/// 0 penalties.
		/// </summary>
		public float GetNextRespawnTime(GameObjectConfig characterConfig)
		{
			int curPenalties = charactersPenalties.ContainsKey(characterConfig) ? charactersPenalties[characterConfig] : 0;
			return StartRespawnTime + RespawnLength * (1 + curPenalties * PenaltyRespawnTimeCoefficient) - SharedSingletons.Game.InGameTime.TotalGameTime;
		}

		/// <summary>
		/// Byte counts from the server, keyed by character config.
		/// </summary>
		private Dictionary<GameObjectConfig, byte> charactersPenalties = new Dictionary<GameObjectConfig, byte>();
		/// <summary>
		/// Set from the initial state and by TargetSyncNextRespawnByMoneyTime.
		/// </summary>
		public float NextRespawnByMoneyTime;

		/// <summary>
		/// Stays true until the server sends a value.
		/// </summary>
		private bool showSelectCharacterUI = true;
		public bool ShowSelectCharacterUI
		{
			get { return showSelectCharacterUI; }
			private set
			{
				showSelectCharacterUI = value;
				OnShowSelectCharacterUI?.Invoke(value);
			}
		}

        public Action OnInfoDeserialized;

		/// <summary>
		/// Wires the UserUnit callbacks before computing ownership, so a unit set later by RPC or
		/// deserialization reaches OnUnitCreatedClient.
		/// </summary>
		public override void StartAspect()
		{
			controlledUnit = new UserUnit(Owner);
			controlledUnit.OnUnitCreated += OnUnitCreatedClient;
			controlledUnit.OnUnitDestroyed += OnUnitDestroyedClient;
			SetClientBelongDependencies();
		}

		public override void AllAspectsStarted()
		{
		}


		public override void Release()
		{
			// A still-living unit is announced as destroyed and sent to the cache before the
			// wrapper is released. After this, controlledUnit is null, which the RPC and
			// deserialization paths dereference directly.
			if(controlledUnit.Unit != null && !controlledUnit.Unit.IsDestroyed)
			{
				OnUnitDestroyed?.Invoke();
				controlledUnit.Unit.SendToCache();
			}

			controlledUnit.Release();
			controlledUnit = null;
			isRespawning = false;
		}

		[UsedImplicitly]
		protected void Update()
		{
			UpdateRespawn();
        }

        void UpdateRespawn()
		{
			if(!IsRespawning)
				return;

		}

		/// <summary>
		/// The respawn type is ignored, and the result is null while no unit is set.
		/// </summary>
		public IGameObject GetDependentObject(UserUnitRespawnType unitRespawnType)
		{
			return controlledUnit?.Unit;
		}

		/// <summary>
		/// OnRespawnByMoney fires locally right after the request is sent, without waiting for the
		/// server.
		/// </summary>
		public void RespawnByMoney(GameObjectConfig characterConfig)
		{
            CallCmdRespawnUserByMoney(SharedSingletons.ConfigsContainer.GetConfigNumber(characterConfig));
            OnRespawnByMoney?.Invoke(characterConfig);
		}

		[TargetRpc]
		public void TargetSyncNextRespawnByMoneyTime(NetworkConnection target, float time)
		{
			NextRespawnByMoneyTime = time;
		}

		[ClientRpc]
		private void RpcSetUnitNetworkId(uint unitNetworkId)
		{
			controlledUnit.SetUnit(unitNetworkId);
		}

		[ClientRpc]
		private void RpcStartRespawn(float startRespawnTime, float respawnLength, byte penaltiesCount)
		{
			if(!charactersPenalties.ContainsKey(selectedCharacter))
			{
				charactersPenalties.Add(selectedCharacter, penaltiesCount);
			}
			else
			{
				charactersPenalties[selectedCharacter] = penaltiesCount;
			}
			StartRespawnClient(startRespawnTime, respawnLength);
		}

		[ClientRpc]
		private void RpcChangeCharacter(short characterConfigIndex)
		{
			SelectedCharacter = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterConfigIndex);
		}

		[ClientRpc]
		private void RpcShowSelectCharacterBlock(bool value)
		{
			ShowSelectCharacterUI = value;
		}

		[Command]
		private void CmdChangeCharacter(short characterConfigIndex)
		{
		}


		[Command]
		private void CmdRespawnUserByMoney(short characterConfigIndex)
		{
		}

		public void SwitchCharacter(GameObjectConfig charConfig)
		{
			CallCmdChangeCharacter(SharedSingletons.ConfigsContainer.GetConfigNumber(charConfig));
		}

		/// <summary>
		/// Only the initial state carries data, and the read order must match the server's writer
		/// exactly. The alive flag picks the branch: either a unit network id, or a respawn flag,
		/// start time and length.
		/// </summary>
		protected override void OnDeserializeAspect(NetworkReader reader, bool initialState)
		{
			if(!initialState)
				return;

			SetClientBelongDependencies();
			NextRespawnByMoneyTime = reader.ReadSingle();
			RespawnPeriod = reader.ReadInt32();
			PeriodCost = reader.ReadInt32();
			TimeToAdditionalRespawnPriceCoefficient = reader.ReadSingle();
			AdditionalTimeRespawnPriceCoefficient = reader.ReadSingle();
			PenaltyRespawnTimeCoefficient = reader.ReadSingle();
			// The setter's events fire here, before the penalties and unit below are loaded.
			SelectedCharacter= SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(reader.ReadInt16());
			// An Int32 count, then that many pairs of Int16 config index and byte penalty count;
			// the existing table is replaced.
			int charactersPenaltiesCount = reader.ReadInt32();
			charactersPenalties.Clear();
			for(int i = 0; i < charactersPenaltiesCount; i++)
			{
				var config = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(reader.ReadInt16());
				var count = reader.ReadByte();
				charactersPenalties.Add(config, count);
			}
			bool unitAlive = reader.ReadBoolean();
			if(unitAlive)
			{
				uint unitNetworkId = reader.ReadUInt32();
				controlledUnit.SetUnit(unitNetworkId);
			}
			else
			{
				bool needToRespawn = reader.ReadBoolean();
				StartRespawnTime = reader.ReadSingle();
				RespawnLength = reader.ReadSingle();
				StartRespawnClient(StartRespawnTime, RespawnLength);
				// Overrides whatever StartRespawnClient decided from the remaining time.
				IsRespawning = needToRespawn;
			}

			ShowSelectCharacterUI = reader.ReadBoolean();
            OnInfoDeserialized?.Invoke();
		}

		public override void OnStartAuthority()
		{
			// Gaining or losing authority changes BelongsToUser, so ownership is recomputed.
			SetClientBelongDependencies();
		}
		public override void OnStopAuthority()
		{
			SetClientBelongDependencies();
		}

		private void SetClientBelongDependencies()
		{
			// BelongsToUser mirrors NetworkIdentity.hasAuthority, and the owner is then registered
			// as that in-game user's user object. If the user is missing, an error is logged and
			// the link is skipped.
			Owner.BelongsToUser = GetComponent<NetworkIdentity>().hasAuthority;
			Core.GameLogic.Data.InGameUser inGameUser = SharedSingletons.Game.InGameUsers.Get(Owner.UserId);
			if(inGameUser == null)
			{
				UnityEngine.Debug.LogError($"Current user getted for id {Owner.UserId}");
				return;
			}
			inGameUser.SetUserObject(Owner as INetworkGameObject);
		}

		private void StartRespawnClient(float startRespawnTime, float respawnLength)
		{
			StartRespawnTime = startRespawnTime;
			RespawnLength = respawnLength;
			// Clearing the unit marks it dead. The respawn flag is only raised when time remains,
			// otherwise it keeps its previous value.
			controlledUnit.SetUnit(null);
			if(NextRespawnTime > 0)
			{
				IsRespawning = true;
			}
		}

		private void OnUnitCreatedClient()
		{
			// A new unit ends the respawn and can change authority, so ownership is recomputed
			// before listeners are told.
			IsRespawning = false;
			SetClientBelongDependencies();
			OnUnitCreated?.Invoke();
		}

		private void OnUnitDestroyedClient()
		{
			OnUnitDestroyed?.Invoke();
		}

		public int GetCharacterPenaltiesCount(GameObjectConfig characterConfig)
		{
			// Returns 0 for a character with no recorded penalties.
			return charactersPenalties.ContainsKey(characterConfig) ? charactersPenalties[characterConfig] : 0;
		}

		public int GetCharacterRespawnPrice(GameObjectConfig characterConfig)
		{
			// The price is based on that character's own remaining time, including its penalties.
			return Config.CalculateRespawnCost
				(
					GetNextRespawnTime(characterConfig),
					RespawnPeriod,
					PeriodCost,
					TimeToAdditionalRespawnPriceCoefficient,
					AdditionalTimeRespawnPriceCoefficient
				);
		}	
	}
}
