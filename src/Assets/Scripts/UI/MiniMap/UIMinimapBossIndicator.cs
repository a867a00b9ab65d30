/*
 * Shows or hides the minimap boss markers by following the boss spawner in the current game mode.
 * Update polls for the first object with the configured spawner config, subscribes to its aspect's
 * events, then disables itself to stop polling. Destroying that object unsubscribes and turns
 * polling back on, so a later spawner gets picked up. All spawner events end in one method that
 * toggles every marker together.
 */
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.SoundSystems;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMinimapBossIndicator : MonoBehaviour
    {
        [SerializeField]
        private GameObjectConfig bossSpawnerConfig;
        [SerializeField]
        private GameObject[] indicators;
        [SerializeField]
        private Animator[] additiveAnimators;

        private IBossSpawnerAspect bossSpawnerAspect;

        public void Update()
        {
            if (bossSpawnerAspect == null) {
                IGameObject bossSpawnerObject = SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(bossSpawnerConfig);
                if (bossSpawnerObject != null) {
                    bossSpawnerAspect = bossSpawnerObject.GetActiveAspect<IBossSpawnerAspect>();
                    // Without this aspect the spawner cannot be tracked, so the component logs an
                    // error and stops polling, and it subscribes to nothing on this path that
                    // would turn it back on.
                    if (bossSpawnerAspect == null) {
                        Core.Debug.LogError("Boss spawner aspect are null!!!");
                        enabled = false;
                        return;
                    }
                    bossSpawnerAspect.OnSpawnedValueChanged += OnSpawnedValueChanged;
                    bossSpawnerAspect.OnBossAlifeValueChanged += OnBossAlifeValueChanged;
                    bossSpawnerAspect.OnShowSpawnInfo += OnShowSpawnInfo;
                    bossSpawnerObject.OnDestroyGameObject += OnObjectDestroy;
                    enabled = false;
                    // The events only report later changes, so the markers are synced to the
                    // spawner's current state at once.
                    OnSpawnedValueChanged(bossSpawnerAspect.IsBossSpawned);
                }
            }
        }

        private void OnObjectDestroy(IGameObject bossObject)
        {
            bossSpawnerAspect.OnSpawnedValueChanged -= OnSpawnedValueChanged;
            bossSpawnerAspect.OnBossAlifeValueChanged -= OnBossAlifeValueChanged;
            bossSpawnerAspect.OnShowSpawnInfo -= OnShowSpawnInfo;
            bossSpawnerAspect = null;
            bossObject.OnDestroyGameObject -= OnObjectDestroy;
            // Re-enabling restarts the polling in Update.
            enabled = true;
        }

        private void OnShowSpawnInfo()
        {
            // The announcer phrase plays before the markers turn on.
            SharedSingletons.Game.Factories.SoundFactory.CommentatorController.PlayPhrase(SharedSingletons.Game.Factories.SoundFactory.CommentatorController.GetCommentaryElement(CommentaryType.WolfsAreComing), 1f);
            OnSpawnedValueChanged(true);
        }

        private void OnBossAlifeValueChanged(bool isAlife)
        {
            OnSpawnedValueChanged(isAlife);
        }

        private void OnSpawnedValueChanged(bool state)
        {
            foreach(var indicator in indicators)
            {
                indicator.SetActive(state);
            }
            foreach (var animator in additiveAnimators)
            {
                // Rebind resets each animator, so its animation plays again from the start
                // whenever visibility changes.
                animator.Rebind();
            }
        }
    }
}
