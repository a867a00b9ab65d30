using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;

namespace ClientSideTutorials.Scripts.Tutorial
{
    /// <summary>
    /// The objects that tutorial weapons and target searches may hit, grouped by team.
    /// </summary>
    public class TutorialTargetingController : SingletonMonobehaviour<TutorialTargetingController>
    {
        private readonly Dictionary<Team, List<IGameObject>> targets = new Dictionary<Team, List<IGameObject>>();

        public Dictionary<Team, List<IGameObject>> GetTargets
        {
            get { return targets; }
        }

        /// <summary>
        /// Filed under the team of the object's team aspect; an object without one goes under
        /// NotSetted. An object already listed is not added twice.
        /// </summary>
        public void AddTarget(IGameObject target)
        {
            Team team = target.GetActiveAspect<ITeamAspect>()?.Team ?? Team.NotSetted;

            List<IGameObject> teamTargets;
            if (!targets.TryGetValue(team, out teamTargets))
            {
                teamTargets = new List<IGameObject>();
                targets.Add(team, teamTargets);
            }

            if (!teamTargets.Contains(target))
            {
                teamTargets.Add(target);
            }
        }
    }
}
