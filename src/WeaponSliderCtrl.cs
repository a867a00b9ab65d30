/*
 * Drives a slider and a filled image toward a target value within a min/max range, smoothing the
 * displayed value each frame with SmoothDamp and labelling it with at most one decimal. SetValue
 * re-ranges the control while keeping the current fraction, then sets the target that Update eases
 * toward. A red slider variant reads another instance's CurrentPercent, resizes its rects to that
 * fraction of fixed widths, and shows its own fraction relative to that base.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;


public class WeaponSliderCtrl : MonoBehaviour 
{
    /// <summary>
    /// Custom format with at most one decimal digit and at least one integer digit, so 12.34 shows
    /// as "12.3".
    /// </summary>
    protected const string NUMBER_FORMAT = "##0.#";

    [SerializeField] protected float edgeValue = 0.1f;
    [SerializeField] public float animSpeed = 0.33f;
    [SerializeField] protected Slider slider;
    [SerializeField] protected Image filledImage;
    [SerializeField] protected GameObject thumb;
    [SerializeField] protected Text thumbLabel;
    [SerializeField] protected Text minLabel;
    [SerializeField] protected Text maxLabel;
    public bool isRedSlider = false;
    public RectTransform redSliderHandleAreaTransform;
    public RectTransform redSliderTransform;
    public WeaponSliderCtrl baseSlider;

    float _currentValue = 1.0f;
    float _targetValue = 1.0f;
    float _minValue = 0.0f;
    float _maxValue = 1.0f;
    float _velocity = 0.0f;
    float percent;
    public bool useEdgeValue { get; set; }
    public float CurrentValue
    {
        get { return _currentValue; }
        set { SetValueImpl(value); }
    }
    public float TargetValue
    {
        get { return _targetValue; }
    }
    
    public float CurrentPercent
    {
        get { return percent; }
    }

    public bool ShowMinMax
    {
        set
        {
            if (minLabel) minLabel.enabled = value;
            if (maxLabel) maxLabel.enabled = value;
        }
    }

    public bool ShowThumb
    {
        get { return thumb.activeSelf; }
        set { thumb.SetActive(value); }
    }

    public bool Show
    {
        get { return (slider != null) && slider.gameObject.activeSelf; }
        set
        {
            if (slider != null)
            {
                slider.gameObject.SetActive(value);
                thumb.gameObject.SetActive(value);
            }
        }
    }

    public void SetValue(float value, float minValue, float maxValue)
    {
        // SetValue can run before Unity calls Start, so the stored widths are set here first.
        if(!initilized)
        {
            Start();
        }

        if(isRedSlider)
        {
            // Both rects shrink to the base slider's current fraction, for example 338 * 0.5 = 169
            // wide for the handle area.
            float redSliderFillAreaWidth = fillAreaSaveWidth * baseSlider.CurrentPercent;
            redSliderHandleAreaTransform.sizeDelta = new Vector2(redSliderFillAreaWidth, redSliderHandleAreaTransform.rect.height);

            float redSliderWidth = mySaveWidth * baseSlider.CurrentPercent;
            redSliderTransform.sizeDelta = new Vector2(redSliderWidth, redSliderTransform.rect.height);
        }

        SetMinMaxValue(minValue, maxValue);
        _targetValue = value;
    }

    float fillAreaSaveWidth;
    float mySaveWidth;
    bool initilized = false;

    [UsedImplicitly]
    void Update()
    {
        // Runs only while the shown value differs from the target. SmoothDamp carries _velocity
        // across frames through ref and settles in about animSpeed seconds.
        if (_currentValue != _targetValue)
            SetValueImpl(Mathf.SmoothDamp(_currentValue, _targetValue, ref _velocity, animSpeed));
    }

    [UsedImplicitly]
    void Start()
    {
        // Fixed widths that SetValue uses when sizing the red slider.
        fillAreaSaveWidth = 338f;
        mySaveWidth = 358f;

        initilized = true;
    }

    void SetValueImpl(float value)
    {
        _currentValue = value;

        thumbLabel.text = value.ToString(NUMBER_FORMAT);
        percent = Mathf.Abs(value - _minValue) / Mathf.Abs(_maxValue - _minValue);

        if (useEdgeValue)
        {
            // Maps the fraction into [edgeValue, 1 - edgeValue], so with 0.1 a fraction of 0
            // becomes 0.1 and a fraction of 1 becomes 0.9.
            percent = edgeValue + (1f - edgeValue * 2f) * percent;
        }

        if (isRedSlider)
        {
            // Expresses the fraction relative to the base slider. With the base at 0.8 and this
            // fraction at 0.4, this gives 1 - 0.5 = 0.5.
            percent = 1.0f - (percent / baseSlider.CurrentPercent);
        }
        
        slider.value = percent;
        filledImage.fillAmount = percent;
    }

    void SetMinMaxValue(float minValue, float maxValue)
    {
        // The fraction is measured in the old range before min and max are replaced, then
        // reapplied to the new range, so 5 in 0..10 becomes 10 in 0..20.
        percent = Mathf.Abs((_currentValue - _minValue) / (_maxValue - _minValue));

        _minValue = minValue;
        _maxValue = maxValue;

        if (minLabel)
        {
            minLabel.text = minValue.ToString(NUMBER_FORMAT);
        }
        if (maxLabel)
        {
            maxLabel.text = maxValue.ToString(NUMBER_FORMAT);
        }

        SetValueImpl(_minValue + percent * (_maxValue - _minValue));
    }

}
