/*
 * Keeps a row of pooled icons in step with a target count of missed units. ChangeUnitsCounts adds
 * icons one at a time until missedUnitsCount matches, each tinted and paired with a replayed
 * animation and a commentator cue, or it releases the oldest icons. The pool is built in Start, so
 * counts must not change before then.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress {
  public class UIMissedUnits : MonoBehaviour {
    [SerializeField]
    private Color color;
    [SerializeField]
    private UIMissedUnit missedUnitIcon;
    [SerializeField]
    private RectTransform missedAnimationHolder;
    [SerializeField]
    private GameObject missedUnitAnimationPrefab;
    [SerializeField]
    private bool isAllyWidget;

    private MonoBehaviourPool<UIMissedUnit> missedUnits;
    private int missedUnitsCount;

    private void Start() {
      missedUnits = new MonoBehaviourPool<UIMissedUnit>(missedUnitIcon, transform, 5);
    }

    private void OnMonsterMissed(bool isMine) {
      // The newest icon always sits at the last index, so the tint is applied there.
      units.Add(missedUnits.Take());
      units[units.Count - 1].Icon.color = color;
      ShowNewAnimation();
      missedUnitsCount++;
      SharedSingletons.Game.Factories.SoundFactory.CommentatorController.PlayMissedUnit(isMine);
    }

    private void OnMonsterPassed() {
      // Icons leave oldest first, in the order they were added.
      missedUnits.Release(units[0]);
      units.RemoveAt(0);
      missedUnitsCount--;
    }

    private List<Animator> cashedAnimators = new List<Animator>();
    private List<UIMissedUnit> units = new List<UIMissedUnit>();

    /// <summary>
    /// Replays the first cached animator whose child Image is disabled, and instantiates a new one
    /// only when every cached one is still showing.
    /// </summary>
    private void ShowNewAnimation() {
      foreach (var animator in cashedAnimators) {
        if (!animator.GetComponentInChildren<Image>().enabled) {
          animator.SetTrigger("reset");
          return;
        }
      }

      var newAnimator = Instantiate(missedUnitAnimationPrefab, missedAnimationHolder, false).GetComponent<Animator>();
      cashedAnimators.Add(newAnimator);
      newAnimator.SetTrigger("reset");
    }
    /// <summary>
    /// Example: with 2 icons shown, a count of 5 adds three, a count of 0 removes two, and a count
    /// of 2 does nothing.
    /// </summary>
    public void ChangeUnitsCounts(int unitsCount, bool isMine) {
      if (missedUnitsCount == unitsCount) {
        return;
      }

      if (unitsCount > missedUnitsCount) {
        for (var i = missedUnitsCount; i < unitsCount; i++) {
          OnMonsterMissed(isMine);
        }

        return;
      }

      for (var i = missedUnitsCount; i > unitsCount; i--) {
        OnMonsterPassed();
      }
    }
  }
}
