/*
 * Editor-created asset describing one skill: its id, tags, cast conditions, three action lists,
 * rage cost, timings, targeting, visual and cast-stopping settings. Create turns the asset into a
 * runtime Skill<SkillConfig> for a given owner, and GenerateDictionary turns a direction parameter
 * into serializable data.
 */
using System;
using System.Collections.Generic;
using Core.ComplexValue;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects.CastSkills;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Serializable together with CreateAssetMenu lets instances be created as assets from the
    /// editor menu under the given path.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "SkillConfig.skill.asset", menuName = "Configs/SkillConfigs/DefaultSkillConfig")]
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Базовый конфиг скила.")]
    public class SkillConfig : Config<ISkill, IGameObject>, IPlayfabIdConfig
    {
        [SerializeField]
        [SerializeFieldName("AllowSetDirection", "Определяет, позволяется ли игроку сетать направление указанного скилла")]
        public bool AllowSetDirection;
        
        /// <summary>
        /// Этот конфиг можно создавать.
        /// </summary>
        /// <returns>Содание обьекта зависящего от конфига</returns>
        public override ISkill Create(IGameObject owner)
        {
            // Each call builds a new Skill and passes this asset itself as its config, so all
            // skills created from one asset read the same settings.
            return new Skill<SkillConfig>(this, owner);
        }

        /// <summary>
        /// PlayFabId exposes this serialized field read-only for IPlayfabIdConfig. HeroSpawn uses
        /// it as the key of its ability and consumable counters and skips configs where it is
        /// empty, and it counts the id "HealSkill" as a first-aid kit.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("PlayFabId", "Уникальный PlayFabId, используется как для сохранения на плейфаб, так и для связи с UI")]
        public string playFabId;
        public string PlayFabId => playFabId;
        
        [SerializeField]
        [SerializeFieldName("SkillTags", "тэги нашего скила")]
        public SkillTags[] SkillTags;

        [SerializeField]
        [SerializeFieldName("Cast Conditions",
            "Список кондишенов, которым необходимо выполниться чтобы скил можно было скастить\n" +
             "ВАЖНО: в Caster и Target кондишенов будет передан владелец абилки!\n" +
             "ВАЖНО: Контекст не будет доступен!")]
        public ConditionConfig[] CastConditions;

        [SerializeField]
        [ObjectIsCreated]
        [SerializeFieldName("Cast Actions",
            "Экшены которые выполняются первыми. По сути ещё до появления каст бара.")]
        public ActionConfig[] CastActions;

        [SerializeField]
        [ObjectIsCreated]
        [SerializeFieldName("Use Actions",
            "Основные Экшены, выполняются когда каст бар закончился. Создавать обьекты стоит тут.")]
        public ActionConfig[] UseActions;

        [SerializeField]
        [SerializeFieldName("PostUse Actions",
            "Экшены выполняемые после основных. В них уже будут доступны обьекты созданные в основных.")]
        public ActionConfig[] PostUseActions;

        [SerializeField]
        [SerializeFieldName("Rage cost",
            "Сколько нужно ярости дял использования.")]
        public float RageCost;

        [SerializeField]
        [SerializeFieldName("CoolDown Time",
            "Время, в течение которого абилку нельзя использовать повторно")]
        public float CoolDownTime;

        [SerializeField]
        [SerializeFieldName("Cast Skill In Invise", "Если true, то мы сможем кастить скилы в инвизе")]
        public bool CastSkillInInvis;

        [SerializeField]
        [SerializeFieldName("Cast Time",
            "Время, в течение которого идет каст")]
        public float CastTime;

        /// <summary>
        /// Both complex-value fields, this one and CoolDownTimeData, start as new ComplexFloatData
        /// instances, so a freshly created config never holds null there.
        /// </summary>
        public ComplexFloatData CastTimeData = new ComplexFloatData();

        [SerializeFieldName("Is Interruptable",
            "Можно ли прервать каст")]
        [SerializeField]
        public bool IsInterruptedCast;

        [SerializeFieldName("I Interrupt Cast",
            "эта способность может прерывать другие способности - НЕ ГОТОВО - бейте программистов")]
        [SerializeField]
        public bool IInterruptCast;

        [SerializeFieldName("Targeting Config",
            "Таргетинг влияет на направление каста скила\n" +
            "Если не установлен, скил не будет пытаться таргититься.")]
        [SerializeField]
        public TargetingConfig TargetingConfig;

        [SerializeField]
        [SerializeFieldName("TargetingDirectionConfig",
            "Дополнительный конфиг таргетинга, используемый при таргетинге от клиента")]
        public TargetingConfig TargetingDirectionConfig;

        [SerializeField]
        [SerializeFieldName("Visual Config",
            "Конфиг визуала для данной способности. Сам конфиг настраивается и обрабатывается только на клиенте.")]
        public SkillVisualConfig VisualConfig;

        [SerializeField]
        [SerializeFieldName("StoppingConditionsInCast",
            "условия при которых возможны прерывания каста скила или его продолжение")]
        public StoppingConditionsInCast[] StoppingConditionsInCast;

        [SerializeField]
        [SerializeFieldName("Stop Movement When Casting",
            "Флаг определяет возможен ли каст на ходу(снижается ли снизить скорость до нуля во времч каста)")]
        public bool StopMovementWhenCasting;
        
        [SerializeField]
        [SerializeFieldName("Save CoolDown Time",
            "Если true то при инициализации абилки будет учитываться время её последнего использования. Актуально для сохранения КД при морфинге.")]
        public bool SaveCoolDownTime = true;

        [SerializeField]
        public CastSkillControlTransaction ControlSkillTransaction;

        public ComplexFloatData CoolDownTimeData = new ComplexFloatData();

        /// <summary>
        /// Returns null for a null parameter and for any type other than exactly
        /// SkillDirectionData. The GetType equality check does not match subclasses, so a type
        /// derived from SkillDirectionData also gets null. Being virtual, derived configs can
        /// handle their own parameter types.
        /// </summary>
        public virtual Dictionary<string, object> GenerateDictionary(object parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            Dictionary<string, object> dictionary = null;
            if (parameter.GetType() == typeof(SkillDirectionData))
            {
                return ((SkillDirectionData)parameter).Serialize();
            }

            return dictionary;
        }
    }
}
