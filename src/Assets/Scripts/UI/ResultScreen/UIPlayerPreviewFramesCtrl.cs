/*
 * Keeps two lists of slot handlers, one per team, under the slotsT0 and slotsT1 containers.
 * ResetVisualInfos destroys every listed slot object and empties both lists. ShowPlayersEquipment
 * only writes an error to the Unity log. UpdatePlayers writes the same error and then returns
 * early when the object is inactive in the hierarchy.
 */
using System.Collections.Generic;
using Core;
using Core.Configs;
using Core.GameLogic;
using Core.GameLogic.Data;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Extensions;
using Models;
using Assets.Scripts.UI.ResultScreen;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIPlayerPreviewFramesCtrl : MonoBehaviour
    {
        public UIRankHandler rankPrefab;
        public RectTransform slotsT0;
        private List<UIPlayerSlotHandler> slotHandlersT0 = new List<UIPlayerSlotHandler>();
        public RectTransform slotsT1;
        private List<UIPlayerSlotHandler> slotHandlersT1 = new List<UIPlayerSlotHandler>();
        public UIPlayerSlotHandler slotPrefabT0;
        public UIPlayerSlotHandler slotPrefabT1;

        private void ResetVisualInfos()
        {
            // Unity defers Destroy to the end of the frame, so clearing the list right after is
            // fine. The clear keeps later passes from reaching handlers whose objects are being
            // destroyed.
            slotHandlersT0.ForEach(sl => { Destroy(sl.gameObject); });
            slotHandlersT0.Clear();
            slotHandlersT1.ForEach(sl => { Destroy(sl.gameObject); });
            slotHandlersT1.Clear();
        }

        public void UpdatePlayers()
        {UnityEngine.Debug.LogError("REMOVEDD");
            if (!gameObject.activeInHierarchy) {return;}
        }

        public void ShowPlayersEquipment()
        {
            UnityEngine.Debug.LogError("REMOVEDD");
        }
    }
}
