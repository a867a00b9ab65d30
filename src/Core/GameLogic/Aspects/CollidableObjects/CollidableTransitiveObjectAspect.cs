/*
 * Adds a child GameObject with a box collider and keeps a Physics.IgnoreCollision setting between
 * that box and every object in the mode's objects container. An object's collision is ignored when
 * any ExcludingConditions entry holds for this owner and that object. The choice is recomputed
 * whenever the object's team or collider changes. Objects added later arrive through the
 * container's OnGameObjectAdded event or from CollidableObjectAspect. Removal and Release restore
 * normal collision and drop the subscriptions.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    public class CollidableTransitiveObjectAspect : BaseNetworkAspect, ICollidableTransitiveObjectAspect
    {
        private GameObject collidableObject;
        private BoxCollider collision;

        private bool IsInitialized { get; set; } = false;
        private CollidableTransitiveObjectAspectConfig Config => GetConfig<CollidableTransitiveObjectAspectConfig>();

        public override void AllAspectsStarted()
        {
            // Set before the container walk below so that AddCollisionObject accepts objects from
            // it. Calls that arrive earlier are dropped.
            IsInitialized = true;

            base.AllAspectsStarted();
            collidableObject = new GameObject(Config.Name);
            collidableObject.transform.position = Config.SpawnPosition;
            collidableObject.transform.rotation = Quaternion.Euler(Config.SpawnRotation);
            // Position and rotation are set before parenting. Unity's Transform.parent setter
            // keeps the world pose, so the child stays where the config placed it.
            collidableObject.transform.parent = transform;

            collision = collidableObject.AddComponent<BoxCollider>();
            collision.center = Config.ColliderCenter;
            collision.size = Config.ColliderSize;

            var objectsContainer = SharedSingletons.Game.ModeData.ObjectsContainer;
            objectsContainer.OnGameObjectAdded += AddCollisionObject;
            objectsContainer.OnGameObjectRemoved += OnGameObjectRemoved;

            // Covers objects already in the container; later ones arrive through
            // OnGameObjectAdded.
            objectsContainer.ForEach(AddCollisionObject);
        }

        public void AddCollisionObject(IGameObject element)
        {
            if (IsInitialized == false)
                return;

            var collidableObjectAspect = element.GetActiveAspect<ICollidableObjectAspect>();
            if (collidableObjectAspect != null)
            {
                // Removing before adding keeps exactly one subscription when the same object is
                // registered twice, for example through both the container event and
                // CollidableObjectAspect.
                collidableObjectAspect.OnCollisionChanged -= OnCollisionChanged;
                collidableObjectAspect.OnCollisionChanged += OnCollisionChanged;
            }

            var teamAspect = element.GetActiveAspect<ITeamAspect>();
            // Objects without a team aspect keep the collider subscription but are never set to
            // ignore here.
            if (teamAspect == null)
                return;

            teamAspect.OnTeamChanged -= OnTeamChanged;
            teamAspect.OnTeamChanged += OnTeamChanged;
            SetCollisionIgnoring(element);
        }

        private void OnCollisionChanged(IGameObject owner, Collider coll)
        {
            if (owner.GetActiveAspect<ITeamAspect>() == null)
                return;

            SetCollisionIgnoring(owner);
        }

        private void OnTeamChanged(Team team, IGameObject element)
        {
            SetCollisionIgnoring(element);
        }

        private void SetCollisionIgnoring(IGameObject element)
        {
            var elementCollider = element.Collider;
            // Falls back to the first Collider on the GameObject when the element exposes none.
            if (elementCollider == null)
            {
                elementCollider = element.gameObject?.GetComponent<Collider>();
            }

            if (elementCollider != null && collision != null)
            {
                var ignore = false;
                foreach (var condition in Config.ExcludingConditions)
                {
                    // Stops at the first matching condition. When none matches, for example after
                    // a team change, normal collision is restored.
                    if (condition.GetCondition(Owner, element))
                    {
                        ignore = true;
                        break;
                    }
                }
                Physics.IgnoreCollision(elementCollider, collision, ignore);
            }
        }

        private void OnGameObjectRemoved(IGameObject networkGameObject)
        {
            if (networkGameObject == null)
                return;

            var teamAspect = networkGameObject.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                teamAspect.OnTeamChanged -= OnTeamChanged;
            }

            var collidableObjectAspect = networkGameObject.GetActiveAspect<ICollidableObjectAspect>();
            if (collidableObjectAspect != null)
            {
                collidableObjectAspect.OnCollisionChanged -= OnCollisionChanged;
            }

            // Restores only the exposed Collider, not the GetComponent fallback used when setting
            // the ignore.
            if (networkGameObject.Collider != null && collision != null)
            {
                Physics.IgnoreCollision(networkGameObject.Collider, collision, false);
            }
        }

        public override void Release()
        {
            // Cleared first so that any AddCollisionObject call arriving during teardown is
            // ignored.
            IsInitialized = false;

            var objectsContainer = SharedSingletons.Game.ModeData.ObjectsContainer;
            objectsContainer.OnGameObjectAdded -= AddCollisionObject;
            objectsContainer.OnGameObjectRemoved -= OnGameObjectRemoved;

            // Events are detached before this walk. Objects present now are unsubscribed and
            // restored, and objects added afterwards are not tracked.
            objectsContainer.ForEach(OnGameObjectRemoved);

            // Destroying the child also destroys its box collider.
            Destroy(collidableObject);

            collidableObject = null;
            collision = null;
        }
    }
}
