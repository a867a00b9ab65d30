/*
 * Tracks what is inside this object's trigger or collision zone in two sets: scene objects and the
 * game objects found on them. Unity's enter and exit callbacks for both triggers and collisions
 * feed the same handlers. Objects can also leave through a game object's destroy event or through
 * a CollisionObserver attached to the other object, which covers objects disabled or destroyed
 * while inside. Contains checks make each entry and exit raise its event once per stay.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityHelpers.Collections;

namespace Scripts.Core.GameLogic.Aspects
{
    public class CollisionAspect : BaseAspect, ICollisionAspect
    {
        private readonly QueuedHashSet<IGameObject> gameObjectsInZone = new QueuedHashSet<IGameObject>();
        private readonly QueuedHashSet<GameObject> objectsInZone = new QueuedHashSet<GameObject>();

        private CollisionAspectConfig Config { get { return GetConfig<CollisionAspectConfig>(); } }
        public Action<GameObject> OnObjectEnter { get; set; }
        public Action<GameObject> OnObjectExit { get; set; }
        public Action<IGameObject> OnGameObjectEnter { get; set; }
        public Action<IGameObject> OnGameObjectExit { get; set; }


        /// <summary>
        /// Colliders with no game object behind them count only here, so this can be larger than
        /// CountOfGameObjects.
        /// </summary>
        public int CountOfObjects { get { return objectsInZone.Count; } }

        public int CountOfGameObjects { get { return gameObjectsInZone.Count; } }

        public override void StartAspect()
        {
            
        }

        public override void Release()
        {
            // Exit events fire for everything still inside before the sets are emptied.
            ClearArrays();
        }

        public bool Contains(GameObject obj)
        {
            return objectsInZone.Contains(obj);
        }

        public bool Contains(IGameObject obj)
        {
            return gameObjectsInZone.Contains(obj);
        }

        public IEnumerable<GameObject> GetObjectsEnumerable()
        {
            return objectsInZone;
        }

        public IEnumerable<IGameObject> GetGameObjectsEnumerable()
        {
            return gameObjectsInZone;
        }

        [UsedImplicitly]
        protected void OnTriggerEnter(Collider coll)
        {
            OnEnter(coll);
        }

        [UsedImplicitly]
        protected void OnTriggerExit(Collider coll)
        {
            OnExit(coll);
        }

        /// <summary>
        /// Collisions and triggers go through the same enter and exit path.
        /// </summary>
        [UsedImplicitly]
        protected void OnCollisionEnter(Collision coll)
        {
            OnEnter(coll.collider);
        }

        [UsedImplicitly]
        protected void OnCollisionExit(Collision coll)
        {
            OnExit(coll.collider);
        }

        protected void ClearArrays()
        {
            foreach (var gameobject in gameObjectsInZone)
            {
                OnExitGameObject(gameobject);
            }

            foreach (var gobject in objectsInZone)
            {
                OnExitObject(gobject);
            }

            // The sets are cleared after the exit handlers run, so any entries those handlers did
            // not remove are dropped as well.
            gameObjectsInZone.Clear();
            objectsInZone.Clear();
        }

        protected void OnEnter(Collider coll)
        {
            var iGameObject = coll.gameObject.GetIGameObject();
            OnEnterGameObject(iGameObject);
            OnEnterObject(coll.gameObject);
        }

        protected void OnExit(Collider coll)
        {
            var iGameObject = coll.GetComponent<IGameObject>();
            OnExitGameObject(iGameObject);
            OnExitObject(coll.gameObject);
        }

        protected void OnEnterGameObject(IGameObject obj)
        {
            if (obj == null)
                return;

            // An object with two colliders enters only once, and the first of those colliders to
            // exit removes it even if the other is still inside.
            if (gameObjectsInZone.Contains(obj))
                return;

            gameObjectsInZone.Add(obj);
            // The destroy subscription makes a destroyed object leave the set and raise the exit
            // event.
            obj.OnDestroyGameObject += OnDestroyGameObject;
            if (OnGameObjectEnter != null)
                OnGameObjectEnter(obj);
        }

        protected void OnExitGameObject(IGameObject obj)
        {
            if (obj == null)
                return;

            if (!gameObjectsInZone.Contains(obj))
                return;

            // The handler is detached before removal, so a later destroy does not call back into
            // this aspect.
            obj.OnDestroyGameObject -= OnDestroyGameObject;
            gameObjectsInZone.Remove(obj);
            if (OnGameObjectExit != null)
                OnGameObjectExit(obj);
        }

        protected void OnDestroyGameObject(IGameObject obj)
        {
            OnExitGameObject(obj);
        }

        protected void OnEnterObject(GameObject obj)
        {
            if (objectsInZone.Contains(obj))
                return;

            objectsInZone.Add(obj);
            // Gets or adds an observer on the other object, so disabling or destroying it counts
            // as an exit.
            CollisionObserver.GetCollisionObserver(obj).OnExit += OnExitColliderCallBack;
            if (OnObjectEnter != null)
                OnObjectEnter(obj);
        }

        protected void OnExitObject(GameObject obj)
        {
            if (!objectsInZone.Contains(obj))
                return;

            // This may add an observer component to the object only to detach the handler from it.
            CollisionObserver.GetCollisionObserver(obj).OnExit -= OnExitColliderCallBack;
            objectsInZone.Remove(obj);
            if (OnObjectExit != null)
                OnObjectExit(obj);
        }

        protected void OnExitColliderCallBack(GameObject obj)
        {
            OnExitObject(obj);
        }
    }
}
