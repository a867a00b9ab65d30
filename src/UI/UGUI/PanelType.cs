/*
 * Identifiers for UI panels, windows and controllers, numbered implicitly from zero in declaration
 * order. Each value comes from its position, so inserting or reordering members shifts the number
 * of every later member. This matters wherever these values are stored or sent as ints. Appending
 * at the end keeps all existing numbers.
 */
namespace UI.UGUI
{
    public enum PanelType
    {
        /// <summary>
        /// Zero, and therefore also default(PanelType).
        /// </summary>
        SettingsPanel,
        ArmoryPanel,
        LibraryPanel,
        SocialboardPanel,
        QuestsPanel,
        ShopPanel,
        StatisticsPanel,
        SpectatorPanel,
        UserPanel,
        MatchGamePanel,
        CharacterSelectionPanel,
        RedeemPanel,
        UpgradesPanel,
        LobbyChestPanel,
        OpenChestPanel,
        ChestDetailsPanel,
        ChooseFriendPanel,
        FriendsOverlayPanel,
        ChooseChestPanel,
        StartDMForestTutorialWindow,
        MatchButtonsController,
        DailyRewardsPanel,
        StartCapturePointTutorialWindow,
        StartWaterDefenseTutorialWindow,
        CharactersInfoPanel,
        MinerInfoPanel,
        WorkshopPanel,
        PremiumPopupPanel,
        OffersPopupPanel,
        MatchSlotsHolder,
        RoadmapPanel,
        ArmoryPerksPanel,
        ConsumablePanel,
        EquipmentPanel,
        FriendsChatPanel,
        MatchingPanel,
        ChooseFriendsPanel,
        GrantChestPanel,
        ShopClothesPanel,
        ChangeNameWindowPanel,
        CharacterPerksPanel
    }
}
