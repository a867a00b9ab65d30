/*
 * Networked team aspect: a settable Team, an ally check, and a change callback that receives the
 * team and the object.
 */
using System;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    public interface ITeamAspect : INetworkAspect
    {
        bool IsAlly(Team team);

        Team Team { get; set; }
        Action<Team, IGameObject> OnTeamChanged { get; set; }

    }
}
