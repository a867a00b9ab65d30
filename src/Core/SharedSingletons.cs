/*
 * Static holders for shared services: a coroutine runner, the scene's configs container, the game
 * container and the network controller. ClientController calls CreateCoroutinesController before
 * Initialize so coroutines are available while the other services are being built.
 */
using System;
using Core.GameLogic;
using Core.GameLogic.Aspects.Configs;
using JetBrains.Annotations;
using UnityEngine;

namespace Core
{
    public static class SharedSingletons
    {
        public static UnityHelpers.CoroutinesController CoroutinesController { get; private set; }
        public static ConfigsContainer ConfigsContainer { get; private set; }
        public static GameContainer Game { get; private set; }
        public static NetworkController NetworkController { get; private set; }

        public static void Initialize()
        {
            // Taken from the loaded scene and null if none is present.
            ConfigsContainer = UnityEngine.Object.FindObjectOfType<ConfigsContainer>();
            Game = new GameContainer();
            NetworkController = new NetworkController();
        }

        public static void CreateCoroutinesController()
        {
            // Creates a new GameObject with the component on each call, which replaces the stored
            // reference.
            var gameObject = new GameObject(nameof(UnityHelpers.CoroutinesController), typeof(UnityHelpers.CoroutinesController));
            // Survives scene loads, so coroutines started through it are not stopped by a scene
            // change.
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            CoroutinesController = gameObject.GetComponent<UnityHelpers.CoroutinesController>();
        }
    }
}
