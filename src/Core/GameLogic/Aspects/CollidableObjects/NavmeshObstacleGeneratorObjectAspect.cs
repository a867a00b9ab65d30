/*
 * Adds a NavMeshObstacle shaped from config when the aspect starts, then applies the configured
 * default state to it. A state change enables or disables the obstacle and raises OnStateChanged,
 * but only when the config is not networked. With IsNetworked true, the setter just stores the
 * value.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.AI;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    public class NavMeshObstacleGeneratorObjectAspect : BaseAspect, INavmeshObstacleGeneratorObjectAspect
    {
        private bool state;

        private NavmeshObstacleGeneratorObjectAspectConfig Config => GetConfig<NavmeshObstacleGeneratorObjectAspectConfig>();

        public bool State
        {
            get
            {
                return state;
            }

            private set
            {
                state = value;
                // With IsNetworked true, neither OnStateChanged nor the obstacle's enabled flag
                // changes here.
                if (Config.IsNetworked == false)
                    OnStateValueChanged(value);
            }
        }

        public NavMeshObstacle NavMeshObstacle { get; set; }

        public System.Action<bool> OnStateChanged { get; set; }
        
        public override void StartAspect()
        {
            // Built in StartAspect so the obstacle exists before AllAspectsStarted applies
            // DefaultState.
            NavMeshObstacle = GenerateNavMeshObstacle();
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();

            SetState(Config.DefaultState);
        }

        private void OnStateValueChanged(bool value)
        {
            OnStateChanged?.Invoke(value);

            // Null when the shape type is unsupported, in which case only the event fires.
            if (NavMeshObstacle != null)
                NavMeshObstacle.enabled = value;
        }

        public override void Release()
        {
            if (NavMeshObstacle == null)
                return;

            Destroy(NavMeshObstacle);
            NavMeshObstacle = null;
        }

        private NavMeshObstacle GenerateNavMeshObstacle()
        {
            var navmeshObstacle = gameObject.AddComponent<NavMeshObstacle>();
            // Only box and capsule are supported. Any other type, such as sphere or mesh, logs an
            // error and returns null.
            switch (Config.ShapeType)
            {
                case CollidersTypes.BoxCollider:
                    navmeshObstacle.center = Config.Center;
                    navmeshObstacle.size = Config.Size;
                    break;
                case CollidersTypes.CapsuleCollider:
                    navmeshObstacle.shape = NavMeshObstacleShape.Capsule;
                    navmeshObstacle.radius = Config.Radius;
                    navmeshObstacle.height = Config.Height;
                    break;
                default:
                    Debug.LogError("Error while trying get navmesh obstacle! Set it correctly!");
                    return null;
            }
            // Carving makes the obstacle cut a hole in the navmesh instead of only steering agents
            // around it.
            navmeshObstacle.carving = Config.UseCarve;
            
            return navmeshObstacle;
        }

        public void SetState(bool newState)
        {
            State = newState; 
        }
    }
}
