/*
 * Totals the damage and healing an object deals and forwards each event to subscribers. When the
 * aspect is released, the totals go to the statistics aspect of the owner's user object, and
 * OnBeforeGameFinished also sends them. Totals grow only when the config's RecordStatistics is
 * Collect, while the callbacks fire either way.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Groups;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    ///     Наблюдатель за нанесением урона и исцелением
    /// </summary>
    public class DealDamageObserverAspect : BaseAspect, IDealDamageObserverAspect
    {
        private DealDamageObserverAspectConfig Config => GetConfig<DealDamageObserverAspectConfig>();

        public float TotalDealDamage { get; private set; }

        public float TotalDealHealing { get; private set; }

        #region IDealDamageObserverAspect

        public Action<ContextFloatValue, IGameObject> OnDealDamage { get; set; }

        public void Notify(ContextFloatValue damage, IGameObject victim)
        {
            OnDealDamage?.Invoke(damage, victim);
            if (Config.RecordStatistics == RecordStatistics.Collect)
                DamageToStatistic(damage, victim);
        }

        public Action<ContextFloatValue, IGameObject> OnDealHealing { get; set; }

        public void NotifyHeal(ContextFloatValue heal, IGameObject victim)
        {
            OnDealHealing?.Invoke(heal, victim);
            if (Config.RecordStatistics == RecordStatistics.Collect)
                HealingToStatistic(heal, victim);
        }

        #endregion

        /// <summary>
        ///     Записать в статистику
        /// </summary>
        protected void DamageToStatistic(ContextFloatValue damage, IGameObject victim) => TotalDealDamage += damage.Value;

        public override void AllAspectsStarted()
        {
        }

        /// <summary>
        ///     Перед окончанием игры. Отослать данные
        /// </summary>
        protected void OnBeforeGameFinished(Team team) => SendData();

        /// <summary>
        ///     Добавить в статистику исцеление
        /// </summary>
        protected void HealingToStatistic(ContextFloatValue heal, IGameObject victim) => TotalDealHealing += heal.Value;

        public override void Release() => SendData();

        /// <summary>
        ///     Отправить данные
        /// </summary>
        protected void SendData()
        {
            // Returns early when nothing was recorded, so a call right after a send does nothing.
            if (TotalDealDamage == 0 && TotalDealHealing == 0)
                return;

            // Sent only when the owner's user object has an IStatisticCollectAspect; the totals
            // are cleared below in either case, so without that aspect they are discarded.
            if (Owner.GetUserObject()?.IHaveAspect<IStatisticCollectAspect>() == true)
            {
                Owner.GetUserObject().GetActiveAspect<IStatisticCollectAspect>()
                    .SetDamageStatictic(TotalDealDamage, ((IGroupHolder)Owner).GetGroups);
                Owner.GetUserObject().GetActiveAspect<IStatisticCollectAspect>()
                    .SetHealingStatistic(TotalDealHealing, ((IGroupHolder)Owner).GetGroups);
            }

            // Resetting keeps a later call, such as Release after OnBeforeGameFinished, from
            // reporting the same amounts again: 50 damage is sent once, then the next call returns
            // early.
            TotalDealDamage = 0;
            TotalDealHealing = 0;
        }
    }
}
