/*
 * Picks a monster's money reward when the aspect starts. The config default is used unless a group
 * entry matches the owner's LastHitSource. The first entry with any killer group that the last hit
 * source belongs to wins. The config classes hold the default and that ordered table.
 */
using UnityEngine;
using Core.GameLogic;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Monsters;
using EffectActions.DealEffect;
using Core.Groups;

namespace Core.GameLogic.Aspects.Monsters
{
    public partial class MoneyAdderOnDeathAspect : BaseMonsterAspect, IMoneyAdderOnDeath
    {
        public int MoneysCount;
        private MoneyAdderOnDeathAspectConfig Config
        {
            get { return GetConfig<MoneyAdderOnDeathAspectConfig>(); }
        }

        public override void StartAspect()
        {
            base.StartAspect();

            // Example: the default is 5 and the entries are [{A,B}: 10, {B}: 20]. A last hit
            // source in group B matches the first entry, so MoneysCount becomes 10, and the return
            // skips the rest of the table.
            MoneysCount = Config.DefaultMoneysCount;
            foreach(MoneysForGroup group in Config.GroupMoneys)
            {
                for (int i = 0; i < group.KillersGroups.Length; i++)
                {
                    if (Owner.LastHitSource.IsMemberOfGroup(group.KillersGroups[i]))
                    {
                        MoneysCount = group.MoneyCount;
                        return;
                    }
                }
            }
        }

    }
}



namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/MonstersConfigs/MoneyAdderOnDeathAspect", fileName = "MoneyAdderOnDeathAspect")]
    [System.Serializable]
    public class MoneyAdderOnDeathAspectConfig : AspectConfigBase<IMoneyAdderOnDeath, MoneyAdderOnDeathAspect>
    {
        public int DefaultMoneysCount;
        public MoneysForGroup[] GroupMoneys;



    }

    /// <summary>
    /// One row of the reward table: killers in any listed group earn MoneyCount.
    /// </summary>
    [System.Serializable]
    public class MoneysForGroup
    {
        public ObjectGroup[] KillersGroups;
        public int MoneyCount;
    }
}
