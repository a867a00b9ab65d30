/*
 * Declares the enumerations that identify tutorial steps, tutorial kinds and teacher kinds, with
 * no logic. Every member has an explicit number, so its value does not depend on its position.
 * Reordering declarations is harmless, but changing a number changes what stored or serialized
 * integers mean.
 */
using System;
using JetBrains.Annotations;

namespace Tutorial.DynamicTutorial
{
    public enum DynamicTutorialStepType
    {
        /// <summary>
        /// None is 0, so an unset step type reads as None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Steps are numbered in blocks of 100 per area (consumables in the 300s, workshop in the
        /// 400s, perks in the 900s) with gaps between members, so a step can be inserted inside a
        /// block without renumbering existing ones.
        /// </summary>
        SelectFirstCharacter = 100,
        SelectSecondCharacter = 200,

        [UsedImplicitly]
        SelectConsumablesWindow = 300,
        SelectAnyConsumable = 310,
        BuyConsumable = 325,
        PressBackOnConsumables = 330,

        SelectWorkshopButton = 400,
        SetWorkshopItem = 410,
        SpeedUpWorkshopItem = 420,

        SelectQuestsWindow = 500,
        AccceptQuestReward = 505,
        PressBackOnQuestInfo = 530,

        SelectEquipmentForWeaponsUpgrade = 600,
        PressUpgradeOnWeapons = 610,
        AcceptWeaponUpgrade = 620,
        FreeSpeedUpWeapon = 630,
        PressBackOnWeapons = 640,

        SelectEquipmentForAbilitiesUpgrade = 700,
        PressUpgradeOnAbilities = 710,
        AcceptAbilitiesUpgrade = 720,
        FreeSpeedUpAbilities = 730,
        PressBackAbilities = 740,

        SelectChestWindow = 800,
        ClickOnFreeChestButton = 810,
        ClickOnBuyChestButton = 820,
        ReturnBackFromChestsButton = 850,

        OpenPerksWindow = 900,
        SelectPerk = 910,
        SetPerk = 920,
        SelectSecondPerk = 924,
        SetSecondPerk = 927,
        ClosePerkWindow = 930,

        /// <summary>
        /// These names also appear in DynamicTutorialType with different numbers (1001 here, 90
        /// there), so converting between the two enums by integer cast would not match them.
        /// </summary>
        ChatTapOnNames = 1001,
        ChatTapOnFriends = 1011,
        
        ModeChange_01 = 1100,
        ModeChange_02 = 1101,
    }

    [Serializable]
    public enum DynamicTutorialType
    {
        /// <summary>
        /// ChooseFirstHeroTutorial is 0 and so the default; the other types are spaced by 10,
        /// except ModeChange_01 and ModeChange_02 at 110 and 111.
        /// </summary>
        ChooseFirstHeroTutorial = 0,
        OpenFirstChestTutorial = 10,
        ChooseSecondHeroTutorial = 20,
        UpgradeWeaponTutorial = 30,
        UpgradeSkillTutorial = 40,
        PassQuestsTutorial = 50,
        ChangeConsumableTutorial = 60,
        SetPerksTutorial = 70,
        WorkShopTutorial = 80,
        
        ChatTapOnNames = 90,
        ChatTapOnFriends = 100,
        
        ModeChange_01 = 110,
        ModeChange_02 = 111,
    }

    [Serializable]
    public enum TeacherType
    {
        /// <summary>
        /// SelectHeroTeacher is 0, so an unset teacher type reads as SelectHeroTeacher.
        /// </summary>
        SelectHeroTeacher = 0,
        TeacherUnderCharacters = 10,
        WorkshopTeacher = 20,
        TeacherWithButton = 30,
        NewSelectTeacher = 40,
    }
}
