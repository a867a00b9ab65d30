/*
 * Networked behaviour that owns the pause flag and the game clock. Awake creates a
 * TimeScaleController and a new InGameTime bound to this behaviour, and publishes it in
 * SharedSingletons.Game. OnDestroy releases both. Update advances the clock only while unpaused.
 * Pause changes arrive through RpcSetPause or the initial deserialize, and each real change
 * re-evaluates Time.timeScale.
 */
using Core.GameLogic.Aspects.Util;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic
{
	public partial class TimeController : NetworkBehaviour, INetworkBehaviour
	{
		public float GameTimeLength = 90;

		[UsedImplicitly]
		[SerializeField]
		public float ExtraOverTimeDelay = 60;
		
		[SerializeField]
		private TimeType timeType;
		
		private TimeScaleController timeScaleController;

		private bool paused;

		public bool Paused
		{
			get { return paused; }
			set
			{
				if (paused == value)
				{
					return;
				}

				paused = value;
				// TimeScaleController reads Paused through
				// SharedSingletons.Game.ModeData.TimeController, so it sees this value only if
				// this instance is the one held there.
				timeScaleController.Update();
			}
		}

		public void InitializeInGameTime()
		{
			SharedSingletons.Game.InGameTime = new InGameTime(this);
			SharedSingletons.Game.InGameTime.InitializeTimeType(timeType, GameTimeLength);
		}

		public void ReleaseInGameTime()
		{
			SharedSingletons.Game.InGameTime = null;
		}

		protected void Awake()
		{
			// The TimeScaleController constructor already evaluates timeScale; its lookups are
			// null-safe even before ModeData is set.
			timeScaleController = new TimeScaleController();
			InitializeInGameTime();
		}

		protected void OnDestroy()
		{
			timeScaleController.Release();
			ReleaseInGameTime();
		}

		protected void Update()
		{
			if (Paused)
			{
				return;
			}

			SharedSingletons.Game.InGameTime.Update();
		}

		[ClientRpc]
		protected void RpcSetPause(bool value)
		{
			Paused = value;
		}
		
		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
			if (initialState)
			{
				// The pause flag is read before the clock data only in the initial state, so the
				// server must write the fields in this same order.
				Paused = reader.ReadBoolean();
			}
			
			SharedSingletons.Game.InGameTime.OnDeserialize(reader, initialState);
		}
	}
}
