/*
 * Tutorial step that sets whether the current tutorial unit's gun may update: GunState true clears
 * ForbidUpdateGun, and false sets it. Nothing happens when there is no handler, unit or fire
 * aspect.
 */
using Core.GameLogic.Aspects.FireAspects;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialActionForbitUpdateGun : TutorialAction
    {
        [SerializeField] public bool GunState = true;
        
        public override void StartAction()
        {
            IFireControlAspect godFirePlayer = TutorialControlHandler.Instance?.Unit?.GetActiveAspect<IFireControlAspect>();
            if (godFirePlayer != null)
            {
                // A direct cast, so a fire aspect of another type throws instead of being skipped.
                TutorialFireControlAspect tutorialForbitUpdateGun = (TutorialFireControlAspect)godFirePlayer;
                if (tutorialForbitUpdateGun != null)
                {
                    tutorialForbitUpdateGun.ForbidUpdateGun = !GunState;
                }
            }
        }
    }
}
