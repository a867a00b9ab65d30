/*
 * Keeps the workshop level labels, experience numbers and progress bar in step with the workshop
 * player data. Awake subscribes to the update event and fills the view at once, so it is correct
 * before the first event arrives; OnDestroy unsubscribes.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopExperienceCounter : MonoBehaviour
{
    [SerializeField]
    private Text currentLevelText;
    [SerializeField]
    private Text nextLevelText;
    [SerializeField]
    private Image filledProgressImage;
    [SerializeField]
    private Text currentLevelExperienceText;
    [SerializeField]
    private Text nextLevelExperienceText;

    private void Awake()
    {
        PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += OnWorkshopPlayerDataUpdated;
        OnWorkshopPlayerDataUpdated();
    }

    private void OnDestroy()
    {
        PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated -= OnWorkshopPlayerDataUpdated;
    }

    private void OnWorkshopPlayerDataUpdated()
    {
        // Stored levels count from 0 and are displayed as Level + 1. The next-level label shows
        // the level after that.
        currentLevelText.text = Localization.Get("lobby_level_label") + " " + (PlayFabWorkshopCtrl.PlayerData.Level + 1);
        nextLevelText.text = (PlayFabWorkshopCtrl.PlayerData.Level + 2).ToString();

        var currentLevelExperience = PlayFabWorkshopCtrl.PlayerData.Experience;
        currentLevelExperienceText.text = currentLevelExperience.ToString();
            
        // The required amount is looked up for Level + 1, the level the next-level label points at
        // in stored numbering.
        var experienceToNextLvl = PlayFabWorkshopCtrl.GetExperienceForLevel(PlayFabWorkshopCtrl.PlayerData.Level + 1);
        nextLevelExperienceText.text = experienceToNextLvl.ToString();

        // The division is done in float, so 150 of 300 fills the bar to 0.5. Zero experience is
        // replaced by float.MinValue, which makes the ratio negative or negative infinity, and
        // Clamp01 then gives 0 even when the required amount is 0.
        filledProgressImage.fillAmount = Mathf.Clamp01((currentLevelExperience == 0 ? float.MinValue : currentLevelExperience) / experienceToNextLvl);
    }
}
