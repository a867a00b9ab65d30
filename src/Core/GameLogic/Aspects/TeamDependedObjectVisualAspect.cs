/*
 * Builds an object's visuals from a per-team prefab list and rebuilds them when its team changes.
 * Once all aspects have started, and again on each team change, old visuals go back to the cache
 * and a new set is created from the list that GetDepententGameObjects picks. Visibility follows
 * the base fog-of-war rules only when the config turns fog of war on.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class TeamDependedObjectVisualAspect : BaseVisualAspect
    {
        private TeamDependedObjectVisualAspectConfig Config => GetConfig<TeamDependedObjectVisualAspectConfig>();

        public override void AllAspectsStarted()
        {
            CreateVisualObjects(GetDepententGameObjects());
            base.AllAspectsStarted();
        }

        protected override void OnTeamChanged(Team team, IGameObject unit)
        {
            try
            {
                // Old objects are cached first, so two teams' visuals never exist at once. An
                // exception is logged instead of leaving the team-change handler.
                SendToCacheCreatedObjects();
                CreateVisualObjects(GetDepententGameObjects());
            }
            catch (Exception e)
            {
                Debug.LogError($"Error while set team dependend visual {e}");
            }
        }

        /// <summary>
        /// Returns the first TeamsElements entry whose team equals the object's team. With no team
        /// aspect and IfNoTeamSpawnForLocal set, it matches the local user's team instead. If
        /// nothing matches, or the local team is unknown, DefaultElement is used.
        /// </summary>
        private GameObject[] GetDepententGameObjects()
        {
            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();

            if (teamAspect != null)
            {
                foreach (var dependentObject in Config.TeamsElements)
                {
                    if (dependentObject.Team.Equals(teamAspect.Team))
                    {
                        return dependentObject.ObjectsForInstantiate;
                    }
                }
            }
            else
            {
                if (Config.IfNoTeamSpawnForLocal)
                {
                    // Each null-conditional step yields null when the game, user list or local
                    // user is absent.
                    var localTeam = SharedSingletons.Game?.InGameUsers?.LocalUser?.Team;
                    if (localTeam.HasValue)
                    {
                        foreach (var dependentObject in Config.TeamsElements)
                        {
                            if (dependentObject.Team.Equals(localTeam.Value))
                            {
                                return dependentObject.ObjectsForInstantiate;
                            }
                        }
                    }
                }
            }

            return Config.DefaultElement.ObjectsForInstantiate;
        }

        protected override void UpdateVisibility()
        {
            // With fog of war the base visibility rules apply; otherwise only its friendliness to
            // the local user is set, with no fade.
            if (Config.IsFogOfWarActive)
            {
                base.UpdateVisibility();
                return;
            }

            Owner.VisualRootTransform.Fader.UpdateFadeState(Owner.IsAllyForLocalUser(), false);
        }
    }
}
