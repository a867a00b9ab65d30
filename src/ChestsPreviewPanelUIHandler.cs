/*
 * Shows the chest panel only when the back end lists at least one container, and forwards each
 * chest buy click, with the button's chest type, to the match panel handler.
 */
using Core;
using SolleTia;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

public class ChestsPreviewPanelUIHandler : MonoBehaviour
{
    [SerializeField] protected MatchPanelChestsUIHandler matchPanelChestsUIHandler;
    [SerializeField] protected GameObject panelForChests;

    public void UpdateChestButtons()
    {
        // A null container list makes the comparison false, so the panel stays hidden.
        panelForChests.SetActive(PlayFabChestsCtrl.GetAllContainersInfoList()?.Count > 0);
    }

    public void OnBuyButton(ChestUIBtnType btnObject)
    {
        // A button without its ChestUIBtnType component logs an error and the click is ignored.
        if (btnObject == null)
        {
            Core.Debug.LogErrorUI("Кнопочка сундука без ChestUIBtnType!");
            return;
        }

        this.matchPanelChestsUIHandler.BuyChestWithTypeImplementation(btnObject.ChestType);
    }
}
