/*
 * Unity component for a gun's visual model, pooled through the object factory. The cache hooks
 * activate it and, on release, reset its fog-of-war fader, release its visual parts and detach it.
 * InitializeGunVisualObject binds the gun and owner, picks an upgrade rank for material quality,
 * hands the renderers to the fader, attaches the model to the owner's visual root and creates the
 * visual parts listed in the skin config. After that, activation, updates, owner changes, affector
 * events and fire phases are forwarded to every non-null part. It also implements IVisualTransform
 * so other visuals can be parented under its named nodes.
 */
using System;
using System.Collections.Generic;
using Core.Factories;
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Aspects.Visuals;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.PlayerGuns;
using UnityEngine;

namespace Core.Visual.Guns
{
    public class GunVisualObject : MonoBehaviour, IUseCache, IVisualTransform
    {
        public IVisualTransform Parent
        {
            get => _parent;
            set => VisualTransformHelper.SetParent(this, value, ref _parent);
        }

        public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true) =>
            VisualTransformHelper.AddChild(this, child, nodeName, canAddTooRoot, ref _nodesDictionary);

        public bool AddChild(IVisualTransform child, Transform targetTransform) =>
            VisualTransformHelper.AddChild(this, child, targetTransform, ref _nodesDictionary);

        public CacheObjectReceiveType CacheObjectReceiveType =>
            CacheObjectReceiveType.DisableInCache;

        public void InitializeCache()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The fader is reset and the parts released before the list is cleared, so a reused
        /// instance has no parts and no parent until the next InitializeGunVisualObject.
        /// </summary>
        public void ReleaseCache()
        {
            Fader?.Reset();
            Fader?.ClearRenders();

            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.Release();
                }
            }

            VisualParts.Clear();
            Parent = null;
            gameObject.SetActive(false);
        }

        public void InitializeGunVisualObject(GunSkinConfig skinConfig, IGun gun, IGameObject owner)
        {
            Gun = gun;
            Owner = owner;
            SkinConfig = skinConfig;
            var rank = 0;

            // Without an owner, or while the tutorial is active, the rank comes from the gun model
            // alone instead of the user's upgrades.
            if (Owner == null || global::UI.UGUI.TutorialManager.TutorialIsActive)
            {
                rank = GunVisualCtrl.CalculateStars(Gun.GunModel);
            }
            else
            {
                try
                {
                    var rankList = SharedSingletons.Game.InGameUsers.Get(Owner.UserId).InGameUserModel.UserUpgrades
                        .Weapons;

                    // Looks for the weapon upgrade keyed by the gun config's id with an "_upgrade"
                    // suffix; if none matches, rank stays 0. A match's value is offset by 2 before
                    // CalculateStarsLevel turns it into a star level.
                    foreach (var keyValuePair in rankList)
                    {
                        if (keyValuePair.Key == Gun.GunModel.GunConfig?.PlayFabId + "_upgrade")
                        {
                            rank = GunVisualCtrl.CalculateStarsLevel(keyValuePair.Value + 2);
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError($"Error while trying validate users guns rank! {e}");
                    rank = GunVisualCtrl.CalculateStars(Gun.GunModel);
                }
            }

            SetGunQualitie(rank);
            
            Fader.AddRenderers(transform);
            // Built before visual parts are created, so parts and children added afterwards can be
            // attached through AddChild with this dictionary.
            VisualTransformHelper.BuildDictionary(this, ref _nodesDictionary);

            // With no skin config, the gun gets no visual root and no visual parts.
            if (SkinConfig == null)
            {
                return;
            }

            // Runs before the parts below are created, so those parts do not receive this
            // SetVisualRoot call; they only get it from later calls.
            SetVisualRoot(Owner.VisualRootTransform);

            if (SkinConfig.GunVisualParts != null && SkinConfig.GunVisualParts.Length > 0)
            {
                foreach (var visualPartConfig in SkinConfig.GunVisualParts)
                {
                    // Each part's constructor reads gun.Owner, so Owner must already be assigned
                    // above; null results are dropped.
                    var visualPart = visualPartConfig.Create(this);

                    if (visualPart != null)
                    {
                        VisualParts.Add(visualPart);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the rank to every GunQualityVisual set in the inspector, and does nothing when
        /// none is assigned.
        /// </summary>
        public void SetGunQualitie(int rank)
        {
            if (gunQualities != null)
            {
                foreach (var gunQ in gunQualities)
                {
                    gunQ.SetMaterials(rank);
                }
            }
        }

        public void SetVisualRoot(IVisualTransform rooTransform)
        {
            RooTransform = rooTransform;

            if (rooTransform == null)
            {
                Parent = null;
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.SetVisualRoot(null);
                }
            }
            else
            {
                // Attaches under ParentNodeName, which is the skin's node name or "GUN" when the
                // skin gives none.
                rooTransform.AddChild(this, ParentNodeName);

                foreach (var visualPart in VisualParts)
                {
                    visualPart?.SetVisualRoot(rooTransform);
                }
            }
        }

        public void SetActive(bool value)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    if (value)
                    {
                        visualPart?.ActivateGun();
                    }
                    else
                    {
                        // StopFire reaches each part's handler directly, bypassing phase offsets,
                        // before DisableGun drops any pending delayed phases.
                        visualPart?.StopFire();
                        visualPart?.DisableGun();
                    }
                }
            }

            gameObject?.SetActive(value);
        }

        /// <summary>
        /// Also calls SetOwner on each part, which runs the part's BeforeOwnerDestroy and
        /// AfterChangeOwner hooks.
        /// </summary>
        public void UpdateOwner(IGameObject owner)
        {
            Owner = owner;

            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.SetOwner(Owner);
                }
            }
        }

        public void Update()
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.Update();
                }
            }
        }

        public void OnAddAffector(IAffector affector)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.AddAffector(affector);
                }
            }
        }

        public void OnRemoveAffector(IAffector affector)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.RemoveAffector(affector);
                }
            }
        }

        public string ParentNodeName
        {
            get
            {
                if (!string.IsNullOrEmpty(SkinConfig?.ParentNodeName))
                {
                    return SkinConfig.ParentNodeName;
                }

                return GUN_ROOT_NAME;
            }
        }

        public GunQualityVisual[] GunQualities => gunQualities;

        /// <summary>
        /// NaN when there is no skin config.
        /// </summary>
        public GunAnimationSnatchType SnatchType => SkinConfig?.SnatchType ?? GunAnimationSnatchType.NaN;

        public void OnFirePhaseChanged(FirePhase newPhase)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.FirePhaseChanged(newPhase);
                }
            }
        }

        /// <summary>
        /// Filled by InitializeGunVisualObject and emptied by ReleaseCache; every use null-checks
        /// the entries.
        /// </summary>
        protected List<GunVisualPartBase> VisualParts =
            new List<GunVisualPartBase>();

        public IFaderElement Fader { get; } = new FogOfWarFader();

        protected GunSkinConfig SkinConfig
        {
            get;
            set;
        }

        public IGun Gun
        {
            get;
            private set;
        }

        public IGameObject Owner
        {
            get;
            private set;
        }

        public IVisualTransform RooTransform
        {
            get;
            private set;
        }

        public HashSet<IVisualTransform> CildTransforms { get; } = new HashSet<IVisualTransform>();

        /// <summary>
        /// Filled by VisualTransformHelper.BuildDictionary during initialisation and passed by
        /// reference to both AddChild overloads.
        /// </summary>
        private Dictionary<string, Transform> _nodesDictionary = new Dictionary<string, Transform>();
        private IVisualTransform _parent;
        public const string GUN_ROOT_NAME = "GUN";

        /// <summary>
        /// Assigned in the inspector; may be null, which SetGunQualitie tolerates.
        /// </summary>
        [SerializeField] private GunQualityVisual[] gunQualities;
    }
}
