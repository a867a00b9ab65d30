using Core.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace Core.GameLogic.Aspects.PointVisual
{
    /// <summary>
    /// Plays the audio source that the point's object carries each time a team captures the
    /// point; the sound itself is set on that audio source, the config holds nothing.
    /// </summary>
    public class PointSoundAspect : BaseAspect, IPointSoundAspect
    {
        private ICapturableAspect capturableAspect;
        private AudioSource audioSource;

        public override void AllAspectsStarted()
        {
            audioSource = GetComponent<AudioSource>();
            capturableAspect = Owner.GetActiveAspect<ICapturableAspect>();
            if (capturableAspect != null)
            {
                capturableAspect.OnCaptured += OnCaptured;
            }
        }

        public override void Release()
        {
            if (capturableAspect != null)
            {
                capturableAspect.OnCaptured -= OnCaptured;
                capturableAspect = null;
            }
        }

        private void OnCaptured(Team team, ICapturableAspect capturable)
        {
            if (audioSource != null)
            {
                audioSource.Play();
            }
        }
    }
}
