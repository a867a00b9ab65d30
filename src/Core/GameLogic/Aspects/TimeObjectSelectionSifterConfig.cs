/*
 * Asset-creatable IGameObject sifter whose serialized settings pick a LifeElementSelection, a
 * target GameObjectConfig and an integer caster id.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using System;
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(fileName = "TimeObjectSelectionSifterConfig", menuName = "Configs/EvaluatorConfigs/TimeObjectSelectionSifterConfig")]
    [SerializeConfigInfo("Получает GameObject по времени жизни,  сортирует все элементы по времени жизни")]
    [Serializable]
    public class TimeObjectSelectionSifterConfig : ContextSiftterIGameObjectConfig
    {
        [SerializeField, SerializeFieldName("LifeElementSelection", "Время жизни, по которому будет проходить выбор объекта")]
        public LifeElementSelection GameObject;

        [SerializeField, SerializeFieldName("TargetObjectConfig", "конфиг gameObjecta по которому будет проходить выборка")]
        public GameObjectConfig TargetObjectConfig;

        [SerializeField, ShowObjectId, SerializeFieldName("CasterObjectId", "Кастер, у которого будет чекаться количество")]
        public int CasterObjectId;

        /// <summary>
        /// Evaluate reads none of the three settings and ignores the context. It returns null, so
        /// no object is selected through this config.
        /// </summary>
        public override IGameObject Evaluate(ProcessContext context)
        {
            return null;
        }
    }
}
