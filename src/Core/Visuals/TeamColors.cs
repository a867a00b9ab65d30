/*
 * Builds a posed character model for menu screens from configs, and holds a serializable team and
 * color pair. CreateModelForMenu instantiates the character's base visual prefab under the given
 * root, adds its mesh set and the first hat among the clothes, and attaches the gun skin. It then
 * swaps in move animations for the gun's snatch type and applies the Team0 hue. The gun must be
 * built before the animations because its skin supplies the snatch type that selects them.
 */
using System;
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.Guns;
using Core.GameLogic.GameObjects;
using Core.PlayerGuns;
using Core.Visual;
using Core.Visual.Animations;
using Core.Visual.Guns;
using SolleTia.BackEnd;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Core.Visuals
{
    /// <summary>
    /// Serializable so Unity can store and show it in inspector fields, for example as an array of
    /// team and color pairs.
    /// </summary>
    [Serializable]
    public class TeamColors
    {
        public Team Team;
        public Color Color;
    }


    public static class UnitVisualExtensions
    {
        /// <summary>
        /// Returns null only when no UnitVisualAspectConfig is found, which also covers an unknown
        /// characterId, because GetAspectConfig returns null for a null config; a missing gun does
        /// not abort the build and leaves the snatch type NaN.
        /// </summary>
        public static Transform CreateModelForMenu(string characterId, Transform rootTransform, ClothesConfig[] clothes, string weaponId = null)
        {
            var gameObjectConfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterId);
            var visualAspectConfig = GetAspectConfig<UnitVisualAspectConfig>(gameObjectConfig);

            if (visualAspectConfig == null)
            {
                Debug.LogError("can't get visual aspect for: " + characterId);
                return null;
            }

            var prefab = visualAspectConfig.BaseVisualPrefab;
            var instance = Object.Instantiate(prefab, rootTransform.transform);
            var charTransform = instance.transform;

            // The mesh set is instantiated onto the new model first so AddHat has a set to add the
            // hat parts to.
            visualAspectConfig.PlayerMeshesSetPrefab.InstantiateTo(charTransform).AddHat(gameObjectConfig, clothes);

            var gunSnatchType = CreateGunForMenu(charTransform, characterId, clothes, weaponId);
            
            SetAnimations(charTransform, gameObjectConfig, gunSnatchType);

            // Menu models always get the Team0 hue shift.
            UpdateColor(charTransform, Team.Team0);

            return charTransform;
        }

        /// <summary>
        /// Recolors the renderers that the fader collects from the transform, using the hue shift
        /// ColorShift gives for the team.
        /// </summary>
        public static void UpdateColor(Transform transform, Team team)
        {
            var fader = new FogOfWarFader();
            
            fader.AddRenderers(transform);
            fader.HueShift = Core.FogOfWar.Faders.ColorShift.GetColorShift(team, true);
        }

        /// <summary>
        /// A non-empty weaponId wins; otherwise the first id from UniqueItemsManager.UniqueGuns is
        /// used. With no ids, or no GunConfig for the id, no gun is created and NaN is returned.
        /// </summary>
        private static GunAnimationSnatchType CreateGunForMenu(Transform transform, string characterId, ClothesConfig[] clothes, string weaponId = null)
        {
            var gunId = weaponId;
            if (string.IsNullOrEmpty(gunId))
            {
                var guns = global::UI.UGUI.UniqueItemsManager.UniqueGuns(characterId);
                if (guns == null || guns.Length == 0)
                {
                    Debug.LogError("cant find guns config for character: " + characterId);
                    return GunAnimationSnatchType.NaN;
                }

                gunId = guns[0];
            }
            var gunConfig = SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(gunId);
            if (gunConfig == null)
            {
                Debug.LogError("cant find gun config for char. " + gunId);
                return GunAnimationSnatchType.NaN;
            }
            // The skin is chosen from the clothes, so the gun model and snatch type can differ per
            // outfit.
            var skin = gunConfig.GetSkin(clothes);
            
            CreateMenuGunVisual(transform, skin, gunId);
            return skin.SnatchType;
        }

        private static void CreateMenuGunVisual(Transform root, GunSkinConfig config, string weaponId)
        {
            GameObject gunVisuals;
            // The gun goes under the descendant named "GUN", or under the root when there is none.
            var parentBone = SkinnedMeshBuildHelper.FindDescendentTransform(root, "GUN", true) ?? root; 
            if (config == null) // нет визуального префаба. Создадим пустую заглушку
            {
                Debug.Log("Эй паря, ты создаёшь визуал оружия, без префаба. Возможно ты этого не хочешь?");
                gunVisuals = new GameObject("EmptyGun");
                gunVisuals.transform.parent = parentBone;
            }
            else
            {
                // Quality stays 0 without a weapon id; otherwise the value from
                // GunVisualCtrl.CalculateStars is pushed to every GunVisualObject created here, on
                // the parts and on the gun body.
                var gunQuality = 0;
                if (!string.IsNullOrEmpty(weaponId))
                {
                    gunQuality = GunVisualCtrl.CalculateStars(weaponId);
                }

                gunVisuals = Object.Instantiate(config.MeshPrefab, parentBone);

                // Only GunMeshPartConfig parts are built and other part kinds are skipped; each
                // mesh goes under the bone named by its RootName, searched from the character root
                // rather than the gun, with the root as fallback.
                foreach (var willBeCreated in config.GunVisualParts)
                {
                    if (willBeCreated is GunMeshPartConfig gunMeshPartConfig)
                    {
                        foreach (var meshOptions in gunMeshPartConfig.PartsForCreate)
                        {
                            var root1 = SkinnedMeshBuildHelper.FindDescendentTransform(root, meshOptions.RootName, true) ?? root;
                            var part = Object.Instantiate(meshOptions.MeshPrefab, root1);
                            var gunVisualObject = part.gameObject.GetComponent<GunVisualObject>();
                            
                            if (gunVisualObject != null)
                            {
                                gunVisualObject.SetGunQualitie(gunQuality);
                            }
                            
                            // Zeroing local position and rotation snaps the part onto its bone.
                            part.transform.localPosition = Vector3.zero;
                            part.transform.localRotation = Quaternion.identity;
                        }                        
                    }
                }

                var gunVisualObj = gunVisuals.GetComponent<GunVisualObject>();
                
                if (gunVisualObj != null)
                {
                    gunVisualObj.SetGunQualitie(gunQuality);
                }
            }
            // The placeholder needs this reset too: setting transform.parent keeps the world
            // position, so without it the empty object would not sit on the bone.
            gunVisuals.transform.localPosition = Vector3.zero;
            gunVisuals.transform.localRotation = Quaternion.identity;
            
        }

        /// <summary>
        /// Only the first clothes entry that is a HatConfig with a DefaultHat is applied. Its skin
        /// and each of its parts are remapped through the overrides registered for the object
        /// config, and parts that map to null are dropped. The method returns after that hat; if
        /// the skin itself maps to null, the next hat in the list is tried.
        /// </summary>
        private static void AddHat(this Visual.SkinnedMeshesSet set, GameObjectConfig objectConfog, ClothesConfig[] clothes)
        {
            if (set == null || clothes == null || clothes.Length == 0) return;

            foreach (var clothesConfig in clothes)
            {
                if (!PlayFabClothesCtrl.IsHat(clothesConfig)) continue;
                
                var hat = clothesConfig as HatConfig;

                if (hat == null || hat.DefaultHat == null) continue;

                var skin = hat.DefaultHat;
                var overrides = new System.Collections.Generic.Dictionary<UnityEngine.Object, UnityEngine.Object>();
                overrides.AddOverides(objectConfog);

                skin = overrides.GetOverrideForObject(skin);
                if (skin == null) continue;
                
                foreach (var part in skin.HatParts)
                {
                    var newPartConfig = overrides.GetOverrideForObject(part);
                    if (newPartConfig == null) continue;

                    set.AddVisualPart(newPartConfig);
                }

                return;
            }
        }

        private static void SetAnimations(Transform charTransform, GameObjectConfig config, GunAnimationSnatchType snatchType)
        {
            // Animation setup is skipped if the config has no AnimationMove2DAspectConfig, because
            // GetAspectConfig returns null.
            var move2DAspect = GetAspectConfig<GameLogic.Aspects.Configs.AnimationMove2DAspectConfig>(config);
            if (move2DAspect == null)
                return;
            var animations = move2DAspect.GetMove2DAnimationsSet(snatchType);
            // includeInactive is true, so an animator on an inactive child is still found; with
            // none, the model keeps its default animations.
            var unitAnimator = charTransform.GetComponentInChildren<Visual.Animations.UnitBasicAnimator>(true);

            if (unitAnimator == null)
                return;

            unitAnimator.ReplaceMove2D(animations);
        }

        /// <summary>
        /// Returns the first client aspect whose config is TAspect or a subclass of it; a null
        /// config or no match gives null, which callers treat as not found.
        /// </summary>
        private static TAspect GetAspectConfig<TAspect>(this GameObjectConfig config) where TAspect: AspectConfig
        {
            if (config == null)
            {
                return null;
            }

            foreach (var aspect in config.GetClientAspects())
            {
                if (aspect.AspectConfig is TAspect typedAspect)
                {
                    return typedAspect;
                }
            }

            return null;
        }
    }
}
