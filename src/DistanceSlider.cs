/*
 * Keeps an integer distance in step with a slider and two hold-to-repeat buttons, showing it in a
 * text label and raising an event on each change. Start wires the slider's change callback and the
 * buttons' event triggers, then sets the starting distance. A button press steps the slider by one
 * at once; while the button is held, Update waits a delay and then keeps stepping at a fixed rate,
 * clamped to a range. Every change goes through the slider's value, so the label and the event are
 * both updated from one handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

public class DistanceSlider : Slider
{
    public event Action<int> OnDistanceChangedEvent;

    [SerializeField]
    private Text _distanceTxt;

    private const int StartDistanceValue = 155;

    [SerializeField]
    private EventTrigger _decreaseEventTrigger;

    [SerializeField]
    private EventTrigger _increaseEventTrigger;

    private DistanceSlider _distSlider;

    /// <summary>
    /// Bounds applied to button steps: x is the minimum and y the maximum.
    /// </summary>
    private readonly Vector2 MinMaxDistance = new Vector2(10, 300);

    private int _currentDistance;

    public int CurrentDistance
    {
        get { return _currentDistance; }
    }

    private bool _decreaseBtnPressed;
    private bool _increaseBtnPressed;

    private const float StartChangingDelay = 0.8f;
    private const float ChangingSpeed = 20f;

    private float _startChangingTime;
    private float _value;

    protected override void Start()
    {
        base.Start();

        _distSlider = GetComponent<DistanceSlider>();

        if (_distSlider == null)
        {
            return;
        }

        _distSlider.onValueChanged.AddListener(OnDistanceSliderValueChanged);

        // Entry 0 of each trigger list gets the pointer-down handler and entry 1 the pointer-up
        // handler, so the triggers must be set up in that order.
        _decreaseEventTrigger.triggers[0].callback.AddListener(OnDecreaseBtnPointerDown);
        _increaseEventTrigger.triggers[0].callback.AddListener(OnIncreaseBtnPointerDown);

        _decreaseEventTrigger.triggers[1].callback.AddListener(OnDecreaseBtnPointerUp);
        _increaseEventTrigger.triggers[1].callback.AddListener(OnIncreaseBtnPointerUp);

        _distSlider.value = StartDistanceValue;
        // Called directly so the label and event reflect the start value even when the assignment
        // raised no change callback.
        OnDistanceSliderValueChanged(_distSlider.value);
    }

    void Update()
    {
        if (!_decreaseBtnPressed && !_increaseBtnPressed)
            return;

        if (Time.time - _startChangingTime < StartChangingDelay)
            return;

        // Fractional steps add up in _value: at 20 per second a step fires about every 0.05 s, so
        // after the 0.8 s delay each further second of holding moves the distance by about 20.
        _value += Time.deltaTime * ChangingSpeed;

        if (_value >= 1)
        {
            _value = 0;
            if (_decreaseBtnPressed)
            {
                OnDecreaseDistanceBtnClicked();
            }
            if (_increaseBtnPressed)
            {
                OnIncreaseDistanceBtnClicked();
            }
        }
    }

    void UpdateDistanceLabel()
    {
        _distanceTxt.text = _currentDistance.ToString();
    }

    void OnDistanceSliderValueChanged(float newVal)
    {
        _currentDistance = Mathf.RoundToInt(newVal);
        if (OnDistanceChangedEvent != null)
        {
            OnDistanceChangedEvent(_currentDistance);
        }
        UpdateDistanceLabel();
    }

    void OnIncreaseDistanceBtnClicked()
    {
        var newVal = _distSlider.value + 1f;
        _distSlider.value = Mathf.Clamp(newVal, MinMaxDistance.x, MinMaxDistance.y);
    }

    void OnDecreaseDistanceBtnClicked()
    {
        var newVal = _distSlider.value - 1f;
        _distSlider.value = Mathf.Clamp(newVal, MinMaxDistance.x, MinMaxDistance.y);
    }

    void OnIncreaseBtnPointerUp(BaseEventData arg0)
    {
        _increaseBtnPressed = false;
    }

    void OnDecreaseBtnPointerUp(BaseEventData arg0)
    {
        _decreaseBtnPressed = false;
    }

    void OnIncreaseBtnPointerDown(BaseEventData arg0)
    {
        _increaseBtnPressed = true;
        OnIncreaseDistanceBtnClicked();
        _startChangingTime = Time.time;
    }

    void OnDecreaseBtnPointerDown(BaseEventData arg0)
    {
        _decreaseBtnPressed = true;
        OnDecreaseDistanceBtnClicked();
        _startChangingTime = Time.time;
    }
}
