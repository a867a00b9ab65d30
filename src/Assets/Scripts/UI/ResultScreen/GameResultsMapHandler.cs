/*
 * Plays the result map's show animation and tints one image per capture point of the finished
 * game. A point gets the team 0 or team 1 color only when it is captured, and the neutral color
 * otherwise.
 */
using Core;
using Core.GameLogic.Aspects.CaptureAspects;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    [RequireComponent(typeof(Animator))]
    public class GameResultsMapHandler : MonoBehaviour
    {
        //unity hash values for performance and garbage deletions
        private static int ANIMATOR_SHOW = Animator.StringToHash("Show");

        [SerializeField]
        private Image[] capturePointImages;
        [SerializeField] private Color colorNeutral;
        [SerializeField] private Color colorT0;
        [SerializeField] private Color colorT1;

        public void Show()
        {
            GetComponent<Animator>().SetTrigger(ANIMATOR_SHOW);
            ColorizePoints();
        }

        public void ColorizePoints()
        {
            int counter = 0;
            // Points map to images by enumeration order, so capturePointImages needs at least as
            // many entries as there are points, in the same order.
            foreach (var point in SharedSingletons.Game.ModeData.CapturablePointsAspects)
            {
                // Unset, neutral or uncaptured points take colorNeutral, and any captured team
                // other than Team0 takes colorT1.
                Color c = point.PointTeam.Equals(Team.Neutral) || point.PointTeam.Equals(Team.NotSetted)
                    || !point.IsCaptured ? colorNeutral
                    : point.PointTeam.Equals(Team.Team0) ? colorT0
                    : colorT1;

                capturePointImages[counter].color = c;

                counter++;
            }
        }
    }
}
