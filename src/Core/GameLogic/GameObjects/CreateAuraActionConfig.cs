namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Core.Extensions;
    using UnityEngine;

    /// <summary>
    /// Создаёт ауру(зону). Которая может накладывать аффекторы на обьекты.
    /// </summary>
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Создаёт ауру(зону). Которая может накладывать аффекторы на обьекты.")]
    [Serializable]
    public class CreateAuraActionConfig : CreateObjectActionConfig
    {
        /// <summary>
        /// Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее
        /// </summary>
        [ObjectIsCreated]
        [SerializeFieldName("Affectors InAura", "Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
        public AffectorConfig[] InAuraAffectors;

        /// <summary>
        /// Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)
        /// </summary>
        [SerializeFieldName("Affectors Updatable", "Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]
        public AffectorConfig[] UpdatableAuraAffectors;

        #region Overrides of CreateObjectActionConfig
        /// <inheritdoc />
        protected override IGameObject CreateObject(ProcessContext context)
        {
            // Returning null makes the base Use log its critical-bug error before post-create
            // actions run.
            return null;

        }
        #endregion

        /// <summary>
        /// Registers both affector lists on the aura aspect, with the root object from the context
        /// as the caster.
        /// </summary>
        private void AddAffectors(IGameObject rawObject , ProcessContext context)
        {
            IAuraAspect auraAspect = rawObject.GetActiveAspect<IAuraAspect>();
            // Without an aura aspect nothing is registered; the error is logged and the object is
            // left as is.
            if (auraAspect == null)
            {
                Debug.LogError($"Please add aura aspect to aura object!");
                return;
            }

            // In-aura affectors are applied on entry and removed on exit.
            foreach (var affectorConfig in InAuraAffectors)
            {
                auraAspect.AddInAuraAffector(affectorConfig,context.RootObject, context);
            }

            // Updatable affectors are applied repeatedly at the frequency set in the aura itself.
            foreach (var affectorConfig in UpdatableAuraAffectors)
            {
                auraAspect.AddUpdatableAffector(affectorConfig, context.RootObject, context);
            }
        }
    }
}
