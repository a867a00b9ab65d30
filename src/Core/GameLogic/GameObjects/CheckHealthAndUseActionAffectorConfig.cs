/*
 * Asset-menu config for an affector that, per its editor description, tracks damage taken over a
 * period; once enough damage arrives it rolls a chance and runs actions. It is tagged
 * ItsCreateIGameObject.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "CheckHealthAndUseActionAffector", menuName = "Configs/AffectorsConfigs/Other/CheckHealthAndUseActionAffector")]
    [ItsCreateIGameObject]
    [SerializeConfigInfo("аффектор, который проверяет нанесеный урон с переодичность, при получении которого проверяется шанс и юзается экшен")]
    public class CheckHealthAndUseActionAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// This float and MinIncomingDamageData carry the same editor description; the data form
        /// starts with a base value of 0.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("MinIncomingDamage", "минимальный входящий урон, после получения которого будет проверяться шанс на срабатывание экшена")]
        public float MinIncomingDamage;
        [SerializeField]
        [SerializeFieldName("MinIncomingDamageData", "минимальный входящий урон, после получения которого будет проверяться шанс на срабатывание экшена")]
        public ComplexFloatData MinIncomingDamageData = new ComplexFloatData { BaseValue = 0};

        [SerializeField]
        [SerializeFieldName("ChanceOfTriggering", "шанс срабатывания экшена")]
        public float ChanceOfTriggering;
        
        /// <summary>
        /// Interval between the damage checks, per its editor text.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("PeriodicityCheckDamage", "переодичность, с которой будет происходить проверка на нанесение урона")]
        public float PeriodicityCheckDamage;
        
        [SerializeField]
        [SerializeFieldName("UseActionOnIncomingDamage", "Юзаем экшен при выполнении необходимых условий")]
        public ActionConfig[] UseActionOnIncomingDamage;

        /// <summary>
        /// Defaults to true; the editor text says false stops damage from being dealt.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("IsDealDamage", "если фолсе - дамаг не будет наноситься")]
        public bool IsDealDamage = true;
        
        /// <summary>
        /// Marked ObjectIsCreated. Per its editor text, these actions run on dispose and add an
        /// object to the context, and they are kept on this affector alone rather than the shared
        /// base.
        /// </summary>
        [SerializeField]
        [ObjectIsCreated]
        [SerializeFieldName("UseActionOnDisposeAndAddToContext", "Да, есть в базавом классе диспоуз, но сука нужно чтобы именно в этом аффекторе на дизпоуз добавлялся в контекст объект, в базовый не пихал - потому что во всех аффекторах он нахер не нужен")]
        public ActionConfig[] UseActionOnDisposeAndAddToContext;
        
        /// <summary>
        /// Per the editor text, when set, the affector is removed once its action has been used.
        /// </summary>
        [SerializeFieldName("DeleteAffectorByUseAction", "Снимаем аффектор, когда заюзан экшен")]
        [SerializeField]
        public bool DeleteAffectorByUseAction;
        
        /// <summary>
        /// Per the editor text, when true, heals are counted as well.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("IsСonsiderHeal", "если тру, то будем учитывать хил")]
        public bool IsСonsiderHeal;
        
        /// <summary>
        /// Selects the LogicalModificationType used for this affector's modificator.
        /// </summary>
        [SerializeFieldName("TypeModificator", "выбираем тип модификатора")]
        [SerializeField]
        public LogicalModificationType TypeModificator;
        
        /// <summary>
        /// Builds a new affector on every call; the owner argument is not passed to it.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new CheckHealthAndUseActionAffector(this);
        }
    }
}
