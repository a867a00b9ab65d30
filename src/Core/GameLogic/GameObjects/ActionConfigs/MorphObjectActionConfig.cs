/*
 * Turns a target object into a new object built from GameObjectConfig, then runs follow-up actions
 * on the result. Use first works out the morph duration, either from the context sifter or from
 * the fixed MorphingTime. It wraps that duration in TimeComplexFloat, keyed to the root object's
 * user. Next it resolves the target, rejects user objects and objects without IHasMorphing, and
 * calls Morph. Finally it adds the new object to the process context and invokes
 * PostCreateActions. TimeComplexFloat is released on every exit path, so it is only initialized
 * and read during one Use call.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Morphing;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.GameObjects.ActionConfigs
{
    [Serializable]
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Экшен, превращает объект в другой объект")]
    public class MorphObjectActionConfig : ActionConfig
    {
        [SerializeFieldName("TargetObject", "Сифтер для вытягивания объекта, который нужно морфировать")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig TargetObject;

        [SerializeFieldName("MorphingTime", "Время, в течение которого объект будет превращен" )]
        [UsedImplicitly]
        [SerializeField]
        public float MorphingTime;

        [SerializeField]
        [SerializeFieldName("MorphingTimeToContext", "Время, в течение которого объект будет превращен, если его не будет - то будет  использоваться MorphingTime " )]
        public ContextSiftterFloatConfig MorphingTimeToContext;

        public ComplexFloatData TimeFloatData = new ComplexFloatData();
        public ComplexFloatValue TimeComplexFloat = new ComplexFloatValue(1f);

        [SerializeField]
        public HealthMigrationType HealthMigrationType;

        [SerializeField]
        public HealthMigrationType HealthBackMigrationType;


        [SerializeField]
        public GameObjectConfig GameObjectConfig;

        [SerializeField]
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

        [SerializeFieldName("MorphOption", "Опции при морфинге")]
        [SerializeField]
        public MorphOption MorphOption;

        public override void Use(ProcessContext processContext)
        {
            // The sifter is evaluated twice, once for the NaN check and once for the value. A
            // missing sifter or a NaN result falls back to MorphingTime. For example, a sifter
            // yielding 2 gives 2, while NaN with MorphingTime 3 gives 3.
            TimeFloatData.BaseValue = MorphingTimeToContext != null && !float.IsNaN(MorphingTimeToContext.Evaluate(processContext))?  MorphingTimeToContext.Evaluate(processContext): MorphingTime;

            // The complex value must be initialized before CurrentValue is read, and each branch
            // below releases it again.
            TimeComplexFloat.InitializeValue(TimeFloatData, processContext.RootObject.UserId);

            // This check comes after initialization, so this early return must release
            // TimeComplexFloat like the later ones do.
            if (GameObjectConfig == null)
            {
                Debug.LogError("GameObjectConfig can't be null");
                TimeComplexFloat.Release();
                return;
            }

            var targetObject = TargetObject.Evaluate(processContext);
    
            // User objects are refused with a skills-channel error, and no morph happens.
            if (targetObject.IsUserObject())
            {
                Debug.LogErrorSkills("You want Morph User object!");
                TimeComplexFloat.Release();
                return;
            }

            // A null cast result means the target does not implement IHasMorphing and cannot be
            // morphed.
            var morph = targetObject.Cast<IHasMorphing>();
            if (morph == null)
            {               
                Debug.LogError("TargetObject can't be morphing but he null!");
                TimeComplexFloat.Release();
                return;
            }

            // The duration is read before Release so that the morph receives the computed value.
            var newCreateObject = morph.Morph(GameObjectConfig, TimeComplexFloat.CurrentValue, MorphOption);
            TimeComplexFloat.Release();

            // The new object is added to the context before PostCreateActions run, so their
            // sifters can resolve it.
            processContext.Add(newCreateObject);

            InvokeActions(processContext, PostCreateActions);
        }
    }
}
