/*
 * Network aspect on a user object that owns the statistic collectors while that object belongs to
 * the user: HeroSpawn for data about each life, plus BattlePerformance and BattleFinish. Client
 * RPCs carry the server's totals to them.
 */
using Core.GameLogic.Aspects;
using Core.UI.ResultScreen;
using JetBrains.Annotations;
using UnityEngine.Networking;

namespace Core.GameLogic.GameObjects
{
	[NetworkAspectProcessor(GameObjectType.UserObject)]
	public class UserStatisticAspect : BaseNetworkAspect, IUserStatisticAspect
	{
		public UserStatisticAspectConfig Config
		{
			get { return GetConfig<UserStatisticAspectConfig>(); }
		}

		public HeroSpawn HeroSpawn { get; private set; }
		public BattlePerformance BattlePerformance;
		public BattleFinish BattleFinish;

		public override void AllAspectsStarted()
		{
			// The ownership handler is attached even when the object does not belong to the user
			// yet, so the collectors are created if it later does.
			Owner.OnChangeBelongToUser += OnChangeBelongToUser;
			if (!Owner.BelongsToUser)
			{
				return;
			}

			BattlePerformance = new BattlePerformance();
			HeroSpawn = new HeroSpawn(Owner);
			BattleFinish =  new BattleFinish(Owner);
		}

		[UsedImplicitly]
		protected void Update()
		{
			BattleFinish?.Update();
		}

		protected void OnChangeBelongToUser(bool belongToUser)
		{
			// Losing ownership drops HeroSpawn and BattlePerformance but keeps BattleFinish, which
			// Update goes on calling.
			if (!belongToUser)
			{
				BattlePerformance = null;
				HeroSpawn = null;
				return;
			}

			BattleFinish = new BattleFinish(Owner);
			BattlePerformance = new BattlePerformance();
			HeroSpawn = new HeroSpawn(Owner);
		}

		#region Implementation of IReleasable

		/// <summary>
		/// Обрабатывает все ресурсы и очищает свое состояние. Можно инициировать очистку данного обьекта через GameEnvironmentContainer.
		/// </summary>
		public override void Release()
		{
			HeroSpawn?.ReleaseAspect();
			BattleFinish?.Release();
			HeroSpawn = null;
			BattleFinish = null;
			Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
		}

		#endregion

		[ClientRpc(channel = 2)]
		public void RpcGameStatistic(int damage, int incomingDamage, string supportCount)
		{
			// ReportMetric also resets the counters for the current life after sending.
			HeroSpawn?.ReportMetric(damage, incomingDamage, supportCount);
		}
		
		[ClientRpc(channel = 2)]
		public void RpcGameStatisticBattleFinish(int damage, string sessionFinishType)
		{
			BattleFinish?.SetDamage(damage, sessionFinishType);
		}
	}
}
