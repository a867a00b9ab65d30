using System;
using System.Collections;
using System.Linq;
using Core.Matchmaking;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.ScenesManagment
{
    /// <summary>
    /// Loads one set of scenes at a time, additively: the scenes of the set that was loaded go,
    /// except the scene this manager lives in, and the first scene of the new set becomes the
    /// active one. At start the current set is the one that holds the active scene.
    /// </summary>
    public abstract class ScenesManagerBase : MonoBehaviour
    {
        [SerializeField] private ScenesSet[] scenesSets = new ScenesSet[0];

        public ScenesSet CurrenScenesSet { get; private set; }

        public bool LoadingInProgress { get; private set; }

        public bool IsLoaded { get; private set; }

        /// <summary>Share of the set's scenes loaded so far, from 0 to 1.</summary>
        public float LoadingProgress { get; private set; }

        /// <summary>True while the main menu loads for the first time after the init scene.</summary>
        public bool FirtsMenuScene { get; private set; }

        public event Action<ScenesSet> OnStartLoading;

        public event Action<ScenesSet> OnCompleteLoading;

        protected virtual void Awake()
        {
            string activeScene = SceneManager.GetActiveScene().name;
            CurrenScenesSet = scenesSets.FirstOrDefault(set => set.Scenes.Contains(activeScene));
            IsLoaded = true;
            LoadingProgress = 1f;
        }

        public ScenesSet GetSet(SceneType sceneType)
        {
            return scenesSets.FirstOrDefault(set => set.SceneType == sceneType);
        }

        public ScenesSet GetSet(MatchType matchType)
        {
            return scenesSets.FirstOrDefault(set => set.MatchTypes.Contains(matchType));
        }

        public bool IsCurrentScenesSet(SceneType sceneType)
        {
            return CurrenScenesSet != null && CurrenScenesSet.SceneType == sceneType;
        }

        public bool IsCurrentScenesSet(MatchType matchType)
        {
            return CurrenScenesSet != null && CurrenScenesSet.MatchTypes.Contains(matchType);
        }

        public bool LoadScene(SceneType sceneType)
        {
            return TryStartLoading(GetSet(sceneType));
        }

        public bool LoadScene(MatchType matchType)
        {
            return TryStartLoading(GetSet(matchType));
        }

        /// <summary>Starts loading the set; refused while another set is loading or when there is no set.</summary>
        public bool TryStartLoading(ScenesSet set)
        {
            if (set == null)
            {
                Debug.LogError("No scenes set to load!");
                return false;
            }

            if (LoadingInProgress)
            {
                Debug.LogError($"Can't load {set.SceneType}: another scenes set is loading.");
                return false;
            }

            StartCoroutine(LoadingCoroutine(set));
            return true;
        }

        private IEnumerator LoadingCoroutine(ScenesSet set)
        {
            ScenesSet previousSet = CurrenScenesSet;
            CurrenScenesSet = set;
            LoadingInProgress = true;
            IsLoaded = false;
            LoadingProgress = 0f;
            FirtsMenuScene = set.SceneType == SceneType.MainMenu && previousSet?.SceneType == SceneType.InitScene;
            OnStartLoading?.Invoke(set);

            yield return OnStartLoadingPart();

            string ownScene = gameObject.scene.name;
            foreach (string scene in previousSet?.Scenes ?? new string[0])
            {
                if (scene != ownScene && !set.Scenes.Contains(scene) && SceneManager.GetSceneByName(scene).isLoaded)
                {
                    yield return SceneManager.UnloadSceneAsync(scene);
                }
            }

            for (int i = 0; i < set.Scenes.Length; i++)
            {
                if (!SceneManager.GetSceneByName(set.Scenes[i]).isLoaded)
                {
                    yield return SceneManager.LoadSceneAsync(set.Scenes[i], LoadSceneMode.Additive);
                }

                LoadingProgress = (i + 1f) / set.Scenes.Length;
            }

            if (set.Scenes.Length > 0)
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(set.Scenes[0]));
            }

            LoadingProgress = 1f;

            yield return OnBeforeCompleteLoadingPart();

            LoadingInProgress = false;
            IsLoaded = true;
            FirtsMenuScene = false;
            OnCompleteLoading?.Invoke(set);
        }

        protected virtual IEnumerator OnStartLoadingPart()
        {
            yield break;
        }

        protected virtual IEnumerator OnBeforeCompleteLoadingPart()
        {
            yield break;
        }
    }
}
