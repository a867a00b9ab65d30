/*
 * Handled panels, numbered implicitly from zero in declaration order. Undefined is therefore the
 * last value, 17, while default(HandledPanel) is UserPanel.
 */
namespace UI.UGUI
{
    public enum HandledPanel
    {
        UserPanel,
        Lobby,
        Upgrades,
        Chests,
        Workshop,
        Shop,
        Armory,
        Settings,
        Statistic,
        Equipment,
        Roadmap,
        InviteFriendsPanel,
        ChatPanel,
        QuestsPanel,
        MatchingOverlayPanel,
        OpenChestPanel,
        CharacterSelection,
        Undefined
    }
}
