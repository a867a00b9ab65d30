using Assets.Scripts.UI.MiniMap;
using Core;
using Core.GameLogic.InGameMessages;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// The battle UI as game logic reaches it through UIController.Instance.
    /// </summary>
    public interface IUIController
    {
        UIMiniMapController MiniMapController { get; }

        void ShowAnnouncement(short userId, SpecialKillMessageType type, Team team);
    }
}
