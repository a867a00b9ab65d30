/*
 * Keeps an owner's minimap indicator coloured by team and shown or hidden by fog of war.
 * AllAspectsStarted registers this aspect and the configured prefab with the minimap controller
 * and subscribes to the fog-of-war actor's visibility events. SetIndicator receives the indicator
 * object itself, applies the team colour and initial visibility, and subscribes to team changes.
 * UpdateVisibility and OnTeamChanged re-read the team and fog state on every call, so the
 * indicator field is the only state they share. Release unregisters from the controller and
 * removes the fog handlers.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core.FogOfWar;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.Visual;

namespace Core.GameLogic.Aspects
{
    public class MinimapIndicatorAspect : BaseAspect, IMinimapIndicatorAspect
    {
        /// <summary>
        /// Stays null until SetIndicator runs. UpdateVisibility and OnTeamChanged both allow for
        /// that.
        /// </summary>
        private UIMiniMapMovableIndicator<UIMiniMapIndicator> miniMapIndicator;
        /// <summary>
        /// Copied from config in StartAspect and handed to the minimap controller in
        /// AllAspectsStarted, so StartAspect must run first.
        /// </summary>
        private UIMiniMapIndicator indicatorPrefab;

        private MinimapIndicatorAspectConfig Config => GetConfig<MinimapIndicatorAspectConfig>();

        public void SetIndicator<T>(UIMiniMapMovableIndicator<T> indicator) where T : UIMiniMapIndicator
        {
            miniMapIndicator = indicator as UIMiniMapMovableIndicator<UIMiniMapIndicator>;
            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                // The colour is taken from the current team here; later team switches arrive
                // through OnTeamChanged.
                miniMapIndicator.SetTeamColorType(CalculateTeamColorType(teamAspect.Team));
                teamAspect.OnTeamChanged += OnTeamChanged;
            }

            // Without a fog-of-war actor aspect the content is shown. Otherwise it follows the
            // actor's IsVisible until the next visibility event recomputes it.
            miniMapIndicator.SetActiveContent(Owner.GetActiveAspect<IFogOfWarActorAspect>()?.IsVisible ?? true);
        }

        public override void StartAspect()
        {
            indicatorPrefab = Config.indicatorPrefab;
        }

        public override void Release()
        {
            UIController.Instance.MiniMapController.RemoveMinimapIndicator(this);
            var fowActorAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fowActorAspect != null)
            {
                fowActorAspect.OnVisibleChanged -= UpdateVisibility;
                fowActorAspect.OnInvisibleChanged -= UpdateVisibility;
            }
        }

        public override void AllAspectsStarted()
        {
            UIController.Instance.MiniMapController.AddMinimapIndicator(this, indicatorPrefab);
            var fowActorAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fowActorAspect != null)
            {
                fowActorAspect.OnVisibleChanged += UpdateVisibility;
                fowActorAspect.OnInvisibleChanged += UpdateVisibility;
                UpdateVisibility(fowActorAspect.IsVisible);
            }
        }

        /// <summary>
        /// The argument is ignored, and visibility is recomputed from the owner's team and fog
        /// state. This lets fog events and team changes share one path.
        /// </summary>
        private void UpdateVisibility(bool ignoreThisBool)
        {
            if (miniMapIndicator == null)
            {
                return;
            }

            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            // Owners allied with the local user's team always show their content, whatever the fog
            // state.
            if (teamAspect != null && SharedSingletons.Game.InGameUsers.LocalUser.Team.IsAlly(teamAspect.Team))
            {
                miniMapIndicator.SetActiveContent(true);
                return;
            }

            var fowActorAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            // For everyone else, content is hidden while the fog actor reports itself faded. Every
            // caller here first checks that the fog actor aspect exists, and so do the event
            // subscriptions.
            miniMapIndicator.SetActiveContent(!fowActorAspect.IsFaded());
        }

        private void OnTeamChanged(Team team, IGameObject element)
        {
            var fowActorAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fowActorAspect != null)
            {
                // Visibility is recomputed because a team switch can move the owner between the
                // ally branch and the fog-driven branch.
                UpdateVisibility(fowActorAspect.IsVisible);
            }

            miniMapIndicator?.SetTeamColorType(CalculateTeamColorType(team));
        }

        private IndicatorTeamColorType CalculateTeamColorType(Team ownerTeam)
        {
            // The local user's own objects get the player colour before any team comparison, so
            // they never read as plain allies.
            if (Owner.UserId == SharedSingletons.Game.InGameUsers.LocalUser.UniqueId)
            {
                return IndicatorTeamColorType.TeamColorPlayer;
            }

            var localUserTeam = SharedSingletons.Game.InGameUsers.LocalUser.Team;

            // Example: the local user is on team A. An owner on team B gives enemy, and an owner
            // on team A belonging to another user gives ally.
            if (ownerTeam != localUserTeam)
            {
                return IndicatorTeamColorType.TeamColorEnemy;
            }

            return IndicatorTeamColorType.TeamColorAlly;
        }
    }
}
