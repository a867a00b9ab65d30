/*
 * Holds the serialized references for one player slot: rank, equipment, name label, team indicator
 * and rank position. ShowTeamIndicator switches the indicator image on or off, and UpdateName only
 * writes an error to the Unity log.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIPlayerSlotHandler : MonoBehaviour
    {
        [SerializeField]
        private UIRankHandler rankHandler;

        [SerializeField] 
        private UIEquipment equipment;
        
        [SerializeField] 
        private Text nameLabel;

        [SerializeField] 
        private Image teamIndicator;

        [SerializeField] 
        private RectTransform rankPosition;

        private void ShowTeamIndicator(bool show)
        {
            teamIndicator.enabled = show;
        }

        public void UpdateName()
        {
            Debug.LogError("REMOVEDD");
        }
    }
}
