/*
 * Holds timings and a text field for showing a signed water change. ShowText writes the value,
 * runs UIEffects.Show over showingTime, waits showTime, then runs UIEffects.Hide over hiddingTime,
 * each step finishing before the next starts.
 */
using System.Collections;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.Progress
{
  public class UIWaterChangeIndicator : UIPlayerRelatedMonoBehaviour {
    [SerializeField]
    private bool isAllyIndicator;
    [SerializeField]
    private float showingTime = 0.1f;
    [SerializeField]
    private float showTime = 0.3f;
    [SerializeField]
    private float hiddingTime = 0.1f;
    [SerializeField]
    private Text changeValue;
    [SerializeField]
    private UIWaterChangeAnimation waterAnimationPrefab;
    private MonoBehaviourPool<UIWaterChangeAnimation> waterAnimation;

    protected override void OnDestroy() {
      Debug.LogError("REMOVED");
    }

    private IEnumerator ShowText(int value) {
      // Values above zero get "+" and all others "-" before the absolute value: 5 gives "+5", -3
      // gives "-3".
      changeValue.text = (value > 0 ? "+" : "-") + System.Math.Abs(value);
      yield return StartCoroutine(UIEffects.Show(changeValue, showingTime));
      // An unscaled wait, so the hold is unaffected by Time.timeScale.
      yield return new WaitForSecondsRealtime(showTime);
      yield return StartCoroutine(UIEffects.Hide(changeValue, hiddingTime));
    }

    protected override void OnDestroyLocalPlayer() {
    }
  }
}
