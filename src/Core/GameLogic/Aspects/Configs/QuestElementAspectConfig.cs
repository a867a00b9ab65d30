/*
 * Configures QuestElementAspect for IQuestElementAspect with the list of quest entity types the
 * element counts as.
 */
using Core.Quests;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "QuestElementAspectConfig", menuName = "Configs/AspectConfigs/QuestsElements/QuestElementAspectConfig")]
    [System.Serializable]
    public class QuestElementAspectConfig : AspectConfigBase<IQuestElementAspect, QuestElementAspect>
    {
        public QuestEntityType[] QuestEntityes;
    }
}
