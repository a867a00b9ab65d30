using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.GameModes
{
    public static class TeamRelationsExtensions
    {
        /// <summary>
        /// Whether the target stands in this relation to the owner: any team for Both, an allied
        /// team for Allied, another one for Enemy. Objects without a team are in no relation.
        /// </summary>
        public static bool IsValidFor(this TeamRelations relations, IGameObject owner, IGameObject target)
        {
            if (relations == TeamRelations.Both)
            {
                return true;
            }

            ITeamAspect ownerTeam = owner?.GetActiveAspect<ITeamAspect>();
            ITeamAspect targetTeam = target?.GetActiveAspect<ITeamAspect>();
            if (ownerTeam == null || targetTeam == null)
            {
                return false;
            }

            return ownerTeam.IsAlly(targetTeam.Team) == (relations == TeamRelations.Allied);
        }
    }
}
