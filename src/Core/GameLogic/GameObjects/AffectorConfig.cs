/*
 * Abstract base for every affector config. It holds the settings all affectors share: apply
 * conditions, lifetime, start and dispose actions, condition target, tags, combination rules, and
 * particle, sound, animation and visual-part configs. It also fixes how affectors are built.
 * Callers go through the sealed Create(owner), which only forwards to the abstract
 * CreateAffector(owner) that each subclass implements. Subclasses thus choose the concrete
 * affector type and whether to use the owner, but they cannot change the entry point.
 */
using Core.ComplexValue;
using Core.GameLogic.Data;
using Core.GameLogic.Modifiers.Configs;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Visual;
using Core.Visual.Particles;
using Core.Visual.Sounds;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.GameObjects
{
    public abstract class AffectorConfig : Config<IAffector, IGameObject>
    {
        /// <summary>
        /// Per its description, several entries are combined with AND, and an empty set still lets
        /// the affector apply.
        /// </summary>
        [SerializeField] [SerializeFieldName("Condition", 
            "условия, при выполнении которых - будет наложен аффектор, если условия нету - также будет наложен аффектор. "+
            "Если условий несколько, то он складывает их через И(тоесть должны выполнится оба)")]
        public ConditionConfig[] Condition;
        
        /// <summary>
        /// Plain float defaulting to -1, the value its description gives for an affector that stays
        /// until removed from outside.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Live Time",
            "Время жизни аффектора, если установлено: -1 = бесконечно, пока не снимут из вне")]
        public float LiveTime = -1;

        /// <summary>
        /// Public but has no SerializeField or inspector name. It starts as a new ComplexFloatData
        /// with no BaseValue set, unlike LiveTime's explicit -1.
        /// </summary>
        public ComplexFloatData LifeTimeFloatData = new ComplexFloatData();
        
        [SerializeField] [SerializeFieldName("StartAffectorUseAction", "Экшен, который вызывается на старте аффектора")]
        public ActionConfig[] StartAffectorUseAction;

        /// <summary>
        /// A single condition rather than an array like Condition. Its description says it gates
        /// both StartAffectorUseAction and DisposeAffectorUseAction.
        /// </summary>
        [SerializeFieldName("ConditionInAffectorUseAction", "Условие, при выполнении которого будет вызваны StartAffectorUseAction или DisposeAffectorUseAction")]
        [SerializeField]
        public ConditionConfig ConditionInAffectorUseAction;

        [SerializeFieldName("DisposeAffectorUseAction", "Экшен, который вызывается при снятии аффектора")]
        [SerializeField]
        public ActionConfig[] DisposeAffectorUseAction;

        [SerializeField] [SerializeFieldName("EffectOption", "Эффект бегающей штуки(визуал)")] public EffectOptionConfig EffectOption;
        [SerializeField] [SerializeFieldName("IconAffector", "Иконка аффектора, для отображения над персонажем")] public IconAffectorConfig IconAffector;

        [SerializeFieldName("PlayerVisualAffectorsIcon", "Иконка аффектора, для отображения на панели персонажа")]
        [SerializeField]
        public IconAffectorConfig PlayerVisualAffectorsIcon;

        /// <summary>
        /// The inspector label TargetToCondition differs from the field name CasterInConditions,
        /// which is the name code uses. The affector's target is the other side of the comparison.
        /// </summary>
        [Tooltip("Тот, кто будет сравниваться в кондишене, таргетом будет цель на которую налаживается аффектор. По умолчанию - кастер.")]
        [FormerlySerializedAs("CasterInConditions")]
        [SerializeField] [SerializeFieldName("TargetToCondition", "Тот, кто будет сравниваться в кондишене, таргетом будет цель на которую налаживается аффектор. По умолчанию - кастер.")] 
        public ContextSiftterIGameObjectConfig CasterInConditions;

        [SerializeField] [SerializeFieldName("Tags", "теги(группы) к которым относится аффектор")] public AffectorTag[] AffectorTags;

        /// <summary>
        /// CombinationType and TimeCombinationType are separate fields. How a repeated affector
        /// combines and how its time combines can therefore be set independently.
        /// </summary>
        [SerializeFieldName("Combination Type", "Определяет как аффекторы комбинируются, если такой аффектор уже наложен")]
        [SerializeField]
        public AffectorCombinationType CombinationType;
        
        [SerializeFieldName("Time Combination", "Определяет как комбинируется время, если такой аффектор уже наложен")]
        [SerializeField]
        public AffectorTimeCombinationType TimeCombinationType;

        [SerializeFieldName("Particle Configs", "Конфиги эфектов проигрывающихся на обьекте во время действия аффектора")]
        [SerializeField]
        public ParticleConfig[] ParticleConfigs;

        [SerializeField] [SerializeFieldName("Fill Color Effect", "Конфиг эфекта закрашивающего визуал")]
        public AffectorFillColorEffectConfig FillColorEffectConfig;
        
        [SerializeFieldName("Sounds Configs", "Конфиги звуков проигрывающихся на обьекте во время действия аффектора")] 
        [SerializeField]
        public SoundAffectorConfig[] SoundConfigs;

        [SerializeField]
        [SerializeFieldName("Animation Config", "Конфиг аниматора, который запускается и останавливается согласно времени действия аффектра.")]
        public SimpleAnimationsSetConfig AnimationConfig;
        
        [SerializeField]
        [SerializeFieldName("Visual Parts", "Конфиги визуальных частей которыйе надо добавить или скрыть.")]
        public VisualPartBaseConfig[] VisualParts;

    
        /// <summary>
        /// Each subclass builds its own affector here. The owner given to Create arrives unchanged,
        /// and several subclasses ignore it.
        /// </summary>
        protected abstract IAffector CreateAffector(IGameObject owner);
        /// <summary>
        /// Sealed so that every subclass is built through this one path. It adds nothing beyond the
        /// forwarding call.
        /// </summary>
        public sealed override IAffector Create(IGameObject owner)
        {
            return CreateAffector(owner);
        }
    }
}
