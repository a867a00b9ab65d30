/*
 * Creates minimap indicators and places them under this transform. Initialize must run first: it
 * builds one MonoBehaviourPool per configured prefab and stores the world bounds, the container
 * bounds and the rotate flag that every indicator copies. CreateIndicator reuses a pool whose
 * prefab matches the requested one. Otherwise it instantiates a new copy, which is later destroyed
 * rather than released to a pool. CreateMinimapCameraIndicator always instantiates the camera
 * prefab and tracks a plain GameObject instead of an aspect.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.MiniMap.ActionArea;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects;
using UnityEngine;


namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public class UIMiniMapIndicatorFactory : MonoBehaviour
    {
        /// <summary>
        /// Set only at the end of Initialize.
        /// </summary>
        public bool IsInitialized { get; private set; }

        [SerializeField] private List<UIMinimapIndicatorPoolInfo> poolInfoList = new List<UIMinimapIndicatorPoolInfo>();
        
        [SerializeField] private UIMiniMapIndicator cameraIndicatorPrefab;
        [SerializeField] private UIMinimapBonusActionArea bonusIndicatorPrefab;
        
        private Bounds worldBounds;
        private Bounds containerBounds;
        private bool needRotate;
        private List<MonoBehaviourPool<UIMiniMapIndicator>> poolList = new List<MonoBehaviourPool<UIMiniMapIndicator>>();

        public void Initialize(Bounds world, Bounds container, bool needRotate)
        {
            foreach (var uiMinimapIndicatorPoolInfo in poolInfoList)
            {
                // Each pool is parented to this transform with the capacity taken from its
                // inspector entry.
                var pool = new MonoBehaviourPool<UIMiniMapIndicator>(uiMinimapIndicatorPoolInfo.indicatorPrefab, transform, uiMinimapIndicatorPoolInfo.poolCapacity);
                poolList.Add(pool);
            }
            this.needRotate = needRotate;
            worldBounds = world;
            containerBounds = container;
            IsInitialized = true;
        }

        private T CreateNewIndicator<T>(T template) where T : UIMiniMapIndicator
        {
            T indicator = Instantiate(template);
            // Passing false keeps the prefab's local layout under this container.
            indicator.transform.SetParent(transform, false);
            indicator.Initialize();

            return indicator;
        }

        private IMovableIndicator CreateNewMovable<T>(IMinimapIndicatorAspect minimapAspect, T indicator) where T : UIMiniMapIndicator
        {

            var movableIndicator = new UIMiniMapMovableIndicator<T>(minimapAspect, indicator, worldBounds, containerBounds, needRotate);
            return movableIndicator;
        }

        private IMovableIndicator CreateNewMovableFromPool<T>(IMinimapIndicatorAspect minimapAspect, MonoBehaviourPool<T> pool) where T : UIMiniMapIndicator
        {
            // The pooled instance is initialized again, since it may have been used before. The
            // pool is passed to the wrapper so its Destroy releases the instance back.
            var indicator = pool.Take();
            indicator.Initialize();
            var movableIndicator = new UIMiniMapMovableIndicator<T>(minimapAspect, indicator, worldBounds, containerBounds, pool, needRotate);
            return movableIndicator;
        }

        public IMovableIndicator CreateMinimapCameraIndicator(GameObject cameraOwner)
        {
            UIMiniMapIndicator indicator = Instantiate(cameraIndicatorPrefab);
            indicator.transform.SetParent(transform, false);
            indicator.Initialize();
            IMovableIndicator movableIndicator = null;
            
            movableIndicator = new UIMiniMapMovableIndicator<UIMiniMapIndicator>(cameraOwner, indicator,worldBounds,containerBounds, needRotate);

            return movableIndicator;
        }

        public IMovableIndicator CreateIndicator(IMinimapIndicatorAspect minimapAspect, UIMiniMapIndicator indicatorPrefab)
        {
            // Pools are matched by the instance id of the prefab's GameObject through
            // IndicatorPrefabInstanceID. When several pools match, FirstOrDefault returns the
            // earliest one.
            var instanceId = indicatorPrefab.gameObject.GetInstanceID();
            MonoBehaviourPool<UIMiniMapIndicator> pool =
                poolList.FirstOrDefault(item => item.IndicatorPrefabInstanceID() == instanceId);
            
            // Prefabs without a pool get a fresh instance that is not pooled.
            if (pool == null)
            {
                var newIndicator = CreateNewIndicator(indicatorPrefab);
                return CreateNewMovable(minimapAspect, newIndicator);
            }
            
            return CreateNewMovableFromPool(minimapAspect, pool);
        }

      
    }
}
