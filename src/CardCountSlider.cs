/*
 * Animates a count-up progress display from a start count to a target over unscaled time, driving
 * an Image fill and an "n/max" label together. SetCounter stores the range and starts a run, and
 * Play restarts that same run. Update redraws every frame and switches the component off once the
 * end time has passed, so no work is done between runs. Whenever the shown integer changes, the
 * Animator gets a "change" trigger and a randomly picked counter sound plays.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;


public class CardCountSlider : MonoBehaviour
{
    private int _max;
    private int _start;
    private int _target;
    private int _lastValue;
    private float _startTime;
    private float _endTime;
    private float _animTime;

    [SerializeField] public Image progressSprite;
    [SerializeField] public Text progressLabel;
    [SerializeField] protected AudioSource soundSource;
    [SerializeField] protected AudioClip[] counterSounds;

    private Animator _anim;

    [UsedImplicitly]
    void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    [UsedImplicitly]
    void Update()
    {
        UpdateGraphic();

        // Unscaled time keeps the animation running while Time.timeScale is zero.
        if (Time.unscaledTime >= _endTime)
            enabled = false;
    }

    public void SetCounter(int max, int start, int target, float animTime = 1.5f)
    {
        _max = max;
        _start = start;
        _lastValue = _start;
        _target = target;
        _animTime = animTime;

        // The component stays off when there is nothing to animate, but the UpdateGraphic call
        // below still draws the state once.
        enabled = start != target;
        _startTime = Time.unscaledTime;
        _endTime = _startTime + animTime;
        UpdateGraphic();
    }

    public void Play()
    {
        enabled = _start != _target;
        _startTime = Time.unscaledTime;
        _endTime = _startTime + _animTime;
        UpdateGraphic();
    }

    private void UpdateGraphic()
    {
        float ratio = Mathf.Clamp01((Time.unscaledTime - _startTime) / (_endTime - _startTime));  // 비율은

        // The cast truncates. With start 2, target 7 and max 10 at ratio 0.5, (int)2.5 + 2 = 4
        // shows as "4/10", while the fill below is 0.2 + 0.5*5/10 = 0.45.
        int value = (int)(ratio * (_target - _start)) + _start;

        progressSprite.fillAmount = (float)_start / (float)_max + ratio * (_target - _start) / _max;        // 비율
        progressLabel.text = string.Concat(value, "/", _max);   // 숫자카운트

        // Feedback fires once per integer step rather than once per frame.
        if (value != _lastValue)
        {
            _lastValue = value;
            if (_anim != null)
            {
                _anim.SetTrigger("change");
            }

            if (soundSource != null && counterSounds != null && counterSounds.Length > 0)
            {
                soundSource.PlayOneShot(counterSounds[Random.Range(0, counterSounds.Length)]);
            }
        }
    }

}
