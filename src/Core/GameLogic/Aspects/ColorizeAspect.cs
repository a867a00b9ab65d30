/*
 * Turns affector fill-color effects into fader fills. Affectors that share a fill config share one
 * ActiveFill, whose end time is stretched to the longest remaining affector. Each frame a fill
 * fades in until it starts ending, then fades out. It is removed from the fader once it has ended.
 * Hit effects are separate instances added straight to the fader.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;
using UnityHelpers;

namespace Core.GameLogic.Aspects
{
    public class ColorizeAspect : BaseAspect, IColorizeAspect
    {
        private class ActiveFill
        {
            public AffectorFillColorEffectConfig Config;
            public ManualFillColorEffectInstance FillInstance;
            public HashSet<IAffector> Affectors = new HashSet<IAffector>();

            public void UpdateFade()
            {
                // Refreshes the end time before checking whether the fill is ending, so a
                // longer-lived affector can postpone the fade-out.
                SetBigestTime();

                if(FillInstance.IsEnding())
                {
                    var newFade = FillInstance.GetTimeRangeFadeFactor();
                    
                    // While ending, the fade only decreases. A time-range factor above the current
                    // fade is ignored, so the fill never brightens again.
                    if (newFade > FillInstance.CurrentFade)
                        return;
                    
                    FillInstance.CurrentFade = newFade;
                    return;
                }
                
                // Fade-in is linear. For example, with AlphaPerSecondFactor 2 and a 0.1 second
                // frame it rises by 0.2, clamped to 1.
                FillInstance.CurrentFade = Mathf.Clamp01(FillInstance.CurrentFade + Time.deltaTime * Config.AlphaPerSecondFactor);
            }


            public void SetBigestTime()
            {
                // With no affectors left it does nothing, which keeps the end time set by
                // OnRemoveAffector.
                if (Affectors.Count <= 0)
                    return;

                var remainingTime = 0.0f;
                foreach (var affector in Affectors)
                {
                    if (affector.RemainingLiveTime > remainingTime)
                        remainingTime = affector.RemainingLiveTime;
                }

                var endTime = Config.CalculateEndTime(remainingTime);
                
                // The end time is only ever extended here, never shortened. For example, affectors
                // with 3 and 5 seconds left give the end time for 5.
                if(endTime > FillInstance.EndTime)
                    FillInstance.EndTime = endTime;
            }
        }
        
        private readonly List<ActiveFill> affectorFills = new List<ActiveFill>();

        private ColorizeAspectConfig Config => GetConfig<ColorizeAspectConfig>();
        
        public override void StartAspect()
        {
            var affectorReceive = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (affectorReceive != null)
            {
                affectorReceive.OnAddAffector += OnAddAffector;
                affectorReceive.OnRemoveAffector += OnRemoveAffector;
            }
        }

        public override void Release()
        {
            // Takes every fill still active off the fader, whether or not it has ended.
            foreach (var fill in affectorFills)
            {
                Owner.VisualRootTransform.Fader.RemoveFillColor(fill.FillInstance);
            }
            
            affectorFills.Clear();
        }

        public void ShowHitEffect()
        {
            if (Config.HitEffect != null)
            {
                Owner.VisualRootTransform.Fader.AddFillColor(Config.HitEffect.CreateInstance());
            }
        }

        protected void Update()
        {
            for (var i = 0; i < affectorFills.Count; i++)
            {
                affectorFills[i].UpdateFade();
                
                if (affectorFills[i].FillInstance.IsEnded())
                {
                    Owner.VisualRootTransform.Fader.RemoveFillColor(affectorFills[i].FillInstance);
                    // i is decremented after RemoveAt so that the element shifted into slot i is
                    // not skipped.
                    affectorFills.RemoveAt(i);
                    i--;
                }
            }
        }


        protected void OnAddAffector(IAffector affector)
        {

            if (affector?.Config?.FillColorEffectConfig == null)
                return;

            var fillConfig = affector.Config.FillColorEffectConfig;
            
            // Fills are matched by comparing configs with ==, so affectors that share a fill
            // config join one fill.
            var fill = affectorFills.Find(fill => fill.Config == fillConfig);
            
            if (fill != null)
            {
                // The affectors are a HashSet, so adding the same affector twice has no effect.
                fill.Affectors.Add(affector);
                fill.SetBigestTime();
                return;
            }
            
            var inst = fillConfig.CreateManualInstance(affector.RemainingLiveTime);
            var activeFill = new ActiveFill
            {
                Config = fillConfig,
                FillInstance = inst
            };
            activeFill.Affectors.Add(affector);
            affectorFills.Add(activeFill);
            Owner.VisualRootTransform.Fader.AddFillColor(inst);
        }

        protected void OnRemoveAffector(IAffector affector)
        {
            if (affector?.Config?.FillColorEffectConfig == null)
                return;

            var fillConfig = affector.Config.FillColorEffectConfig;
            
            var fill = affectorFills.Find(fill => fill.Config == fillConfig);
            
            if (fill == null)
                return;
            
            fill.Affectors.Remove(affector);
            if (fill.Affectors.Count <= 0)
            {
                // When the last affector leaves, the end time is recalculated from zero remaining
                // time. The fill then fades out, and Update removes it once it has ended.
                fill.FillInstance.EndTime = fillConfig.CalculateEndTime(0f);
            }
        }
    }
}
