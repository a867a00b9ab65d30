using Assets.Scripts.UI.Extensions;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Configs;
using Core.GameLogic.GameModes.TeamMode;
using Core.GameLogic.SessionFinisher;
using Core.Matchmaking;
using UnityEngine;

namespace Core.GameLogic.GameModes
{
    /// <summary>
    /// The rules object of a match's scene (one subclass per match type): the match's game
    /// objects, its capture points, the tower building, the match clock, the end of the match and
    /// the match-wide config with the team relations.
    /// </summary>
    public abstract class InGameMode : MonoBehaviour
    {
        [SerializeField]
        private InGameModeTotalConfig totalConfig;

        [SerializeField]
        private BuildableAreasController buildableAreasController;

        [SerializeField]
        private TimeController timeController;

        public abstract MatchType MatchType { get; }

        public InGameModeTotalConfig TotalConfig => totalConfig;

        /// <summary>
        /// Team relations of the match, from the total config.
        /// </summary>
        public TeamModeOptions TeamMode => totalConfig != null ? totalConfig.TeamOptions : null;

        public InGameObjectsContainer ObjectsContainer { get; } = new InGameObjectsContainer();

        public GameSessionFinisher SessionFinisher { get; } = new GameSessionFinisher();

        public BuildableAreasController BuildableAreasController => buildableAreasController;

        public TimeController TimeController => timeController;

        /// <summary>
        /// The capture points in the scene, found when the mode wakes.
        /// </summary>
        public CapturablePointAspect[] CapturablePointsAspects { get; private set; } = new CapturablePointAspect[0];

        protected virtual void Awake()
        {
            SharedSingletons.Game.ModeData = this;
            CapturablePointsAspects = FindObjectsOfType<CapturablePointAspect>();
        }

        protected virtual void OnDestroy()
        {
            if (SharedSingletons.Game.ModeData == this)
            {
                SharedSingletons.Game.ModeData = null;
            }
        }

        /// <summary>
        /// Whether the team may capture the point now; in a mode without capture rules every point
        /// is open to every team.
        /// </summary>
        public virtual bool IsPointActiveForTeam(Team team, CapturablePointAspect point)
        {
            return true;
        }
    }
}
