/*
 * Carries a slot's UI handler, its UI info and its server-side in-production record together as
 * one object.
 */
using Core.PlayFab.Structures;

namespace UI.UGUI
{
    public class WorkshopInProductionItemInfo
    {
        public WorkshopItemUIHandler ItemHandler;
        public WorkshopItemUIInfo ItemUIInfo;
        public WorkshopPlayerData.InProductionItemInfo InProductionItemInfo;
        public WorkshopInProductionItemInfo()
        {
        }
    }
}
