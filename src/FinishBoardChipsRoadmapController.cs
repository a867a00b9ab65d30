/*
 * Animates chip experience after a match: InitValues loads the stored CE currency and chip level
 * and enables the object, and its OnEnable starts the bar. A coroutine moves the additional
 * experience into the current total at expSpeed per unscaled second, redrawing the bar and text
 * each frame. When the total passes the level cost, it advances the level, carries the excess,
 * opens FinishBoardNewChipMessage and stops; that message's Hide calls Continue to resume.
 * OnPresentationFinished fires when the added experience is used up.
 */
using System;
using System.Collections;
using SolleTia;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using UnityEngine;
using UnityEngine.UI;

public class FinishBoardChipsRoadmapController : MonoBehaviour
{
    [SerializeField] private Image previousExpImage;
    [SerializeField] private Image currentExpImage;
    [SerializeField] private Text levelExpText;
    [SerializeField] private Text currentExpText;
    [SerializeField] private FinishBoardNewChipMessage finishBoardNewChipMessage;

    /// <summary>
    /// Experience moved per second of unscaled time; at 60 fps one frame moves about 1.67.
    /// </summary>
    private float expSpeed = 100;

    public Action OnPresentationFinished;

    private float currentExp;
    private float levelExp;
    private int currentLevel;
    private float additionalExp;
    private bool isActivated;
    private float subExpValue;

    public void InitValues(int newAdditionalExp)
    {
        this.currentExp = PlayFabUserInfoCtrl.GetCurrency("CE");
        this.additionalExp = newAdditionalExp;
        this.currentLevel = PlayFabUpgradeCharacteristicsCtrl.ChipsLevel;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces the remaining gain with the ad bonus and restarts the bar without the isActivated
    /// check, continuing from the current level and experience.
    /// </summary>
    public void ActivateWithAdsBonus(int newAdditionalExp)
    {
        this.additionalExp = newAdditionalExp;
        this.StartActivate();
    }

    private void Activate()
    {
        if (this.isActivated)
        {
            return;
        }

        this.StartActivate();
    }

    private void StartActivate()
    {
        this.isActivated = true;
        this.levelExp = ChipsUpgradeSystem.GetChipLevelCost(this.currentLevel);
        // The underlay keeps the starting fill, e.g. 45 of 150 gives 0.3; it is reset to zero
        // after a level-up.
        this.previousExpImage.fillAmount = this.currentExp / this.levelExp;
        this.levelExpText.text = $"{this.levelExp} exp";

        this.UpdateExpBlocks();

        StartCoroutine(this.MoveLineCoroutine());
    }

    private void UpdateExpBlocks()
    {
        // The bar is stretched by setting anchorMax.x to the same fraction of the level cost.
        this.currentExpImage.rectTransform.anchorMax = new Vector2(currentExp / levelExp, 0.5f);
        this.currentExpText.text = $"{(int) this.currentExp} / {(int) this.levelExp}";
    }

    private IEnumerator MoveLineCoroutine()
    {
        while (true)
        {
            // Exits when no gain remains; this is also reached on the frame after
            // OnPresentationFinished fires in the else branch.
            if (System.Math.Abs(this.additionalExp) < float.Epsilon)
            {
                break;
            }

            this.subExpValue = Time.unscaledDeltaTime * this.expSpeed;
            // Clamps the step so the total never exceeds the gain: with 0.5 left and a 1.67 step,
            // only 0.5 moves.
            if (this.subExpValue > this.additionalExp)
            {
                this.subExpValue = this.additionalExp;
            }

            this.additionalExp -= this.subExpValue;
            this.currentExp += this.subExpValue;

            this.UpdateExpBlocks();

            // Strict comparison, so reaching exactly the cost does not level up; with a cost of
            // 100 and a current 100.8, the level rises by one and 0.8 carries into the next cost.
            if (this.currentExp > this.levelExp)
            {
                this.currentLevel++;
                this.currentExp -= this.levelExp;
                this.levelExp = ChipsUpgradeSystem.GetChipLevelCost(this.currentLevel);
                this.levelExpText.text = $"{levelExp} exp";
                this.previousExpImage.fillAmount = 0f;

                this.ShowCongratulationPanel();
                if (System.Math.Abs(this.additionalExp) < float.Epsilon)
                {
                    this.OnPresentationFinished?.Invoke();
                }

                // Stops while the congratulation panel is shown; Continue restarts the loop with
                // the remaining gain.
                yield break;
            }
            else
            {
                if (System.Math.Abs(this.additionalExp) < float.Epsilon)
                {
                    this.OnPresentationFinished?.Invoke();
                }

                yield return null;
            }
        }
    }

    private void ShowCongratulationPanel()
    {
        this.finishBoardNewChipMessage.Activate(this.currentLevel);
    }

    public void Continue()
    {
        StartCoroutine(this.MoveLineCoroutine());
    }

    /// <summary>
    /// The first enable, coming from InitValues, runs the initial setup; later enables resume the
    /// animation from the saved state.
    /// </summary>
    private void OnEnable()
    {
        if (!this.isActivated)
        {
            this.Activate();
        }
        else
        {
            StartCoroutine(this.MoveLineCoroutine());
        }
    }

    private void OnDisable()
    {
        StopCoroutine(this.MoveLineCoroutine());
    }
}
