/*
 * Explode-on-death aspect config. A targeting config filters who can be damaged. Objects touching
 * the collider get their own damage, affectors and corpse-type generator. Objects within the
 * radius get separate affectors and a separate generator. Radius and damage each exist as a plain
 * float and as an upgradable ComplexFloatData.
 */
using System;
using Core.ComplexValue;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Aspects.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "ExplodeOnDeathAspect", menuName = "Configs/AspectConfigs/ExplodeOnDeathAspect")]
    public class ExplodeOnDeathAspectConfig : AspectConfigBase<IExplodeOnDeathAspect, ExplodeOnDeathAspect>
    {
        [Tooltip("Таргетиг конфиг - позволяющий просеивать тех кто получит урон")]
        [SerializeField] public TargetingConfig TargetingConfig;

        [Tooltip("Радиус для прокачки, менять не нужно")]
        [SerializeField] public ComplexFloatData DistanceData;

        [Tooltip("Дамаг для тех кто находится в непосредственном контакте с нашей коллизией")]
        [SerializeField] public float DamageForFaceCollided;

        [SerializeField] public AffectorConfig[] AffectorsForFaceCollided;

        [SerializeField] public AffectorConfig[] AffectorsForRadius;

        [Tooltip("типы корпсов, при нанесении дамаги")]
        [SerializeField] public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;

        [Tooltip("типы корпсов, при нанесении дамаги, по файсу")]
        [SerializeField] public CorpseTypeGeneratorConfig CorpseFaceTypeGeneratorConfig;

        /// <summary>
        /// Plain defaults are a radius of 5 and damage of 100. DamageData below also starts at a
        /// base of 100, while DistanceData has no initializer here.
        /// </summary>
        [Tooltip("Радиус дамаги")]
        [SerializeField] public float Distance = 5f;

        [Tooltip("Дамаг по радиусу")]
        [SerializeField] public float Damage = 100f;

        [Tooltip("Прокачиваемый дамаг")]
        [SerializeField] public ComplexFloatData DamageData = new ComplexFloatData {BaseValue = 100f};
    }
}
