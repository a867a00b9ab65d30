/*
 * Spawns scene-specific UI parts when its GameObject wakes. Awake takes the first location entry
 * whose scene type matches the current scene, loads each listed prefab from Resources under
 * "UIDynamicParts/", instantiates it under its holder and can set its anchored position. It then
 * has the parent UIBattleManager, if there is one, look up the minimap, so that lookup can find a
 * minimap that was just spawned. UIDynamicPart carries the serialized settings for one part.
 */
using System;
using Core;
using static Core.Client;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    [Serializable]
    public partial class UIDynamicPart
    {
        public string PrefabName { get { return prefabName; } }
        public RectTransform Holder { get { return holder; } }
        public bool SwitchPrefabParentOnHolder { get { return switchPrefabParentOnHolder; } }
        public Vector3 PrefabPosition { get { return prefabPosition; } }
        public bool ChangePrefabPosition { get { return changePrefabPosition; } }


#pragma warning disable 649
        [SerializeField] private string prefabName;
        [SerializeField]
        private bool switchPrefabParentOnHolder;
        [SerializeField]
        private bool changePrefabPosition;
        [SerializeField]
        private RectTransform holder;
#pragma warning restore 649
    }

    public class UIDynamicPartController : MonoBehaviour
    {
        #region fields
#pragma warning disable 649
        [SerializeField]
        private UILocationParts[] locationParts;
#pragma warning restore 649
        #endregion
        #region unity
        private void Awake()
        {
            var sceneType = ScenesManager.CurrenSceneType;

            for (int i = 0; i < locationParts.Length; i++)
            {
                if (locationParts[i].SceneType == sceneType)
                {
                    var uiDynamicParts = locationParts[i].Parts;
                    for (int j = 0; j < uiDynamicParts.Length; j++)
                    {
                        SetParent(uiDynamicParts[j]);
                    }
                    // Only the first matching entry is used; later entries for the same scene are
                    // ignored.
                    break;
                }
            }
            
            // GetComponentInParent also checks this GameObject itself; with no manager found, the
            // call below is skipped.
            UIBattleManager uiBattleManager = GetComponentInParent<UIBattleManager>();

            uiBattleManager?.InitMinimapControllerAccess();
        }

        private void SetParent(UIDynamicPart dynamicPart)
        {
            // A prefab name with nothing under that Resources path makes Resources.Load return
            // null, and Instantiate then throws.
            var prefab = Instantiate(Resources.Load<GameObject>("UIDynamicParts/" + dynamicPart.PrefabName));

            if (dynamicPart.SwitchPrefabParentOnHolder == true)
            {
                // SetParent with worldPositionStays false keeps the prefab's local layout relative
                // to the holder rather than its world position.
                prefab.transform.SetParent(dynamicPart.Holder, false);
            }
            else
            {
                prefab.transform.SetParent(dynamicPart.Holder, false);
                // The position is applied only on this branch and only to a RectTransform's
                // anchoredPosition, so PrefabPosition's z value is dropped.
                if (dynamicPart.ChangePrefabPosition == true)
                {
                    (prefab.transform as RectTransform).anchoredPosition = dynamicPart.PrefabPosition;
                }
            }
        }

        #endregion
    }
}
