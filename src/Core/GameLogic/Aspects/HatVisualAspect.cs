/*
 * Adds hat parts to the owner's visual once all aspects have started and removes them on release.
 * The first clothes item that PlayFabClothesCtrl reports as a hat is used; its default skin goes
 * through the owner's override lookup, and each hat part goes through it again before being added
 * to the visual aspect. Added parts are remembered so RemoveHat takes off exactly those.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.GameObjects;
using Core.Visual;
using SolleTia.BackEnd;

namespace Core.GameLogic.Aspects
{
    public class HatVisualAspect : BaseAspect, IHatVisualAspect
    {
        /// <summary>
        /// Holds the overridden parts actually added to the visual aspect; RemoveHat empties it.
        /// </summary>
        private ICollection<IVisualPartConfig> activeParts = new List<IVisualPartConfig>();

        //--------------------------------------------------------
        private HatVisualAspectConfig Config => GetConfig<HatVisualAspectConfig>();

        //--------------------------------------------------------
        public override void AllAspectsStarted()
        {
            var equipmentAspect = Owner.GetActiveAspect<IEquipmentAspect>();
            if (equipmentAspect == null)
                return;

            var clothes = equipmentAspect.GetClothes();
            if (clothes == null || clothes.Length == 0)
            {
                return;
            }

            // Only the first hat found is applied; later items are ignored.
            foreach (var clothesItem in clothes)
            {
                if (PlayFabClothesCtrl.IsHat(clothesItem))
                {
                    SetHat(clothesItem);
                    return;
                }
            }
        }

        //--------------------------------------------------------
        public override void Release()
        {
            RemoveHat();
        }

        //--------------------------------------------------------
        private void SetHat(ClothesConfig hatConfig)
        {
            // Any earlier hat is removed first, even when the new config turns out not to be a
            // usable hat.
            RemoveHat();

            // An item that is not a HatConfig, or that has no default hat, leaves the owner with
            // no hat.
            if(!(hatConfig is HatConfig hat))
                return;
            
            if(hat.DefaultHat == null)
                return;
            
            SetHat(Owner.GetOverrideForObject(hat.DefaultHat));
        }

        //--------------------------------------------------------
        private void SetHat(HatSkinConfig hatSkin)
        {
            if (hatSkin == null)
                return;

            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect == null)
                return;

            foreach (var hatPart in hatSkin.HatParts)
            {
                var partOverride = Owner.GetOverrideForObject(hatPart);
                // A part whose override lookup yields null is skipped and not recorded.
                if (partOverride == null)
                    continue;

                visualAspect.AddVisualPart(partOverride);
                activeParts.Add(partOverride);
            }
        }

        //--------------------------------------------------------
        private void RemoveHat()
        {
            // With nothing added, the visual aspect lookup is skipped.
            if (activeParts.Count <= 0)
                return;

            IVisualAspect visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            // Without a visual aspect the recorded parts are kept, not cleared.
            if (visualAspect == null)
                return;

            foreach (var activePart in activeParts)
            {
                visualAspect.RemoveVisualPart(activePart);
            }

            activeParts.Clear();
        }
    }
}
