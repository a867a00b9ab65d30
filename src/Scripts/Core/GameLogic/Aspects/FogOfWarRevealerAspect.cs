/*
 * Gives an object a fog-of-war revealer that uncovers the map for its team, with a vision radius
 * held as a networked ComplexFloatValue. Once all aspects have started, it seeds the radius from
 * config, tries to build the revealer, and subscribes to team and radius changes. Each of those
 * changes rebuilds the revealer with current values. Creation is skipped while the fog controller
 * or the team aspect is missing, and Update retries until a revealer is registered. Release drops
 * the subscriptions and removes the revealer.
 */
using Core;
using Core.ComplexValue;
using Core.FogOfWar;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using Debug = Core.Debug;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(new[]
        {GameObjectType.Unit, GameObjectType.SceneObject, GameObjectType.Tower, GameObjectType.Aura})]
    public class FogOfWarRevealerAspect : BaseNetworkAspect, IFogOfWarRevealerAspect
    {
        public FogOfWarRevealerAspectConfig Config => GetConfig<FogOfWarRevealerAspectConfig>();

        // Holds 6 until AllAspectsStarted initializes it from config.
        public ComplexFloatValue RadiusVision { get; } = new ComplexFloatValue(6);

        private Revealer revealer;
        private bool isRevealerSetted;

        private Team team => Owner.GetActiveAspect<ITeamAspect>().Team;

        public override void AllAspectsStarted()
        {
            // The config's vision range is copied into the range data's base value before
            // initialization, so the radius starts from it.
            Config.VisionRangeData.BaseValue = Config.VisionRange;
            RadiusVision.InitializeValue(Config.VisionRangeData, Owner.UserId);
            CreateRevealer();
            var aspect = Owner?.GetActiveAspect<ITeamAspect>();
            if (aspect == null)
            {
                Debug.LogError("Team aspect or owner are null!!!");
            }
            else
            {
                aspect.OnTeamChanged += OnTeamChanged;
            }

            RadiusVision.OnChangeValue += OnChangeRadius;
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(RadiusVision);
        }

        public override void Release()
        {
            RadiusVision.Release();
            RemoveRevealer();
            RadiusVision.OnChangeValue -= OnChangeRadius;

            var aspect = Owner?.GetActiveAspect<ITeamAspect>();
            if (aspect == null)
            {
                Debug.LogError("Team aspect or owner are null!!!");
                return;
            }

            aspect.OnTeamChanged -= OnTeamChanged;
        }

        public void OnTeamChanged(Team newTeam, IGameObject element)
        {
            CreateRevealer();
        }

        private void Update()
        {
            if (!isRevealerSetted)
            {
                CreateRevealer();
            }
        }

        // Any old revealer is removed first, so at most one stays registered; that removal happens
        // before the team check, so a missing team aspect leaves none.
        private void CreateRevealer()
        {
            if (FogOfWarManager.FogController == null)
            {
                return;
            }

            RemoveRevealer();

            if (Owner.GetActiveAspect<ITeamAspect>() == null)
            {
                return;
            }
            
            // The revealer is built from the current radius and team, so a change to either is
            // handled by building a new one.
            revealer = new Revealer(RadiusVision.CurrentValue, team, Config.UpVision, gameObject, Config.VisionRangeInsideBush, Config.VisionRangeAroundBush);
            FogOfWarManager.FogController.AddRevealer(revealer);
            isRevealerSetted = true;
        }

        private void OnChangeRadius(float radius)
        {
            CreateRevealer();
        }

        // The flag is cleared even when there was no revealer, so Update tries to create one on
        // the next frame.
        private void RemoveRevealer()
        {
            if (revealer != null)
            {
                FogOfWarManager.FogController.RemoveRevealer(revealer);
            }

            revealer = null;
            isRevealerSetted = false;
        }
    }
}
