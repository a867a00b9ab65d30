/*
 * Aspect that plays a custom audio clip chosen by string id.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public interface ISoundEffectAspect : IAspect, IReleasable
    {
        void PlayCustomAudioClip(string id);
    }
}
