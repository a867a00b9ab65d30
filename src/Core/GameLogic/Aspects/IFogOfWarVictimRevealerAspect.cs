/*
 * Aspect that shows a target IGameObject through fog of war for a given time.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public interface IFogOfWarVictimRevealerAspect : IAspect, IReleasable
    {
        void ShowVictim(IGameObject target, float time);
    }
}
