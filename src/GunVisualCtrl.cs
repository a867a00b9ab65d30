using System;
using Core.GameLogic.Aspects.Visuals;
using Models;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

/// <summary>
/// Star rank of a gun, an index into the gun qualities (GunQualityEnum: rusted, metal, golden)
/// that picks the gun's materials and its button background.
/// </summary>
public static class GunVisualCtrl
{
    private static int RanksCount => Enum.GetValues(typeof(GunQualityEnum)).Length;

    /// <summary>
    /// Rank from the gun itself: one step per perk on it. No gun gives 0.
    /// </summary>
    public static int CalculateStars(InGameGunModel gunModel)
    {
        var perksCount = gunModel?.Perks.Count ?? 0;
        return Mathf.Clamp(perksCount, 0, RanksCount - 1);
    }

    /// <summary>
    /// Rank of the local player's gun with that id, from its upgrade level; like the stored
    /// upgrade values elsewhere, the level is shifted by 2 before it is turned into stars.
    /// </summary>
    public static int CalculateStars(string gunId)
    {
        return CalculateStarsLevel(PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(gunId).GetCurrentLevel() + 2);
    }

    /// <summary>
    /// Rank from an upgrade level: the levels up to the visual cap are split evenly between the
    /// ranks. Example with the cap 15 and 3 ranks: 1-5 gives 0, 6-10 gives 1, 11-15 gives 2.
    /// </summary>
    public static int CalculateStarsLevel(int level)
    {
        var levelsPerRank = Mathf.Max(1, UGUIConstants.Upgrades.MaxVisualItemUpgradeLevel / RanksCount);
        return Mathf.Clamp((level - 1) / levelsPerRank, 0, RanksCount - 1);
    }
}
