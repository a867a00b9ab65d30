using Assets.Scripts.UI.Patterns;
using ClientSideTutorials.Aspects;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.ObjectModel;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    /// <summary>
    /// The tutorial player's controls: the unit the player steers, the movement and attack
    /// joysticks of the tutorial scene, and the objects that the tutorial skills throw.
    /// </summary>
    public class TutorialControlHandler : SingletonMonobehaviour<TutorialControlHandler>
    {
        [SerializeField]
        private SlotJoystickElement movementJoystickElement;
        [SerializeField]
        private SlotJoystickElement firingJoystickElement;

        [SerializeField]
        private GameObjectConfig boomerangConfig;
        [SerializeField]
        private GameObjectConfig flameGrenadeConfig;
        [SerializeField]
        private GameObjectConfig stunGrenadeConfig;

        private JoysticReference movementJoystick;
        private JoysticReference firingJoystick;

        public IGameObject Unit { get; private set; }

        /// <summary>
        /// Bound to the scene's movement joystick; without one it is looked up by type when
        /// subscribed.
        /// </summary>
        public JoysticReference MovementJoystick
        {
            get { return movementJoystick ?? (movementJoystick = new JoysticReference(movementJoystickElement)); }
        }

        public JoysticReference FiringJoystick
        {
            get { return firingJoystick ?? (firingJoystick = new JoysticReference(firingJoystickElement)); }
        }

        /// <summary>
        /// Joystick input is turned into ground directions by the camera's yaw, read once the scene
        /// has started.
        /// </summary>
        private void Start()
        {
            MovementJoystick.UpdateScreenCoordinates();
            FiringJoystick.UpdateScreenCoordinates();
        }

        public void SetUnit(IGameObject unit)
        {
            Unit = unit;
        }

        /// <summary>
        /// The target that the unit's tutorial fire control is aiming at; null when there is none
        /// or it is destroyed.
        /// </summary>
        public IGameObject GetTarget()
        {
            IGameObject target = (Unit?.GetActiveAspect<IFireControlAspect>() as TutorialFireControlAspect)?.ActiveTarget;

            return target != null && !target.IsDestroyed ? target : null;
        }

        public void SpawnBoomerang()
        {
            Spawn(boomerangConfig);
        }

        public void SpawnFlameGrenade()
        {
            Spawn(flameGrenadeConfig);
        }

        public void SpawnStunGrenade()
        {
            Spawn(stunGrenadeConfig);
        }

        /// <summary>
        /// Creates the skill object at the unit, facing the target, or the unit's facing when there
        /// is no target.
        /// </summary>
        private void Spawn(GameObjectConfig config)
        {
            if (Unit == null)
                return;

            IGameObject target = GetTarget();
            Vector3 direction = target != null
                ? MathHelper.CalculateTargetFireDirection(Unit, target, true)
                : Unit.GetActiveAspect<IFaceDirectionAspect>()?.FaceDirection ?? Vector3.forward;

            var spawned = new GameObject();
            spawned.transform.position = Unit.Position;
            if (direction != Vector3.zero)
            {
                spawned.transform.forward = direction;
            }

            spawned.AddComponent<StandaloneGameObject>().Initialize(config);
        }
    }
}
