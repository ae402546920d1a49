using System;
using UnityEngine;
using UnityEngine.UI;

public class CustomDifficultyToggle : Toggle
{
    /// <summary>
    /// Difficulty for the toggle's performance.
    /// </summary>
    public int Difficulty;

    /// <summary>
    /// Event that is fired on toggle's value change.
    /// </summary>
    public event Action OnToggleValueChangedEvent;

    protected override void Start()
    {
        base.Start();

        // Subscribed in Start, so value changes made before Start don't raise the event.
        onValueChanged.AddListener(OnToggleValueChanged);
    }

    /// <summary>
    /// Callback fired when toggle changes its value.
    /// </summary>
    private void OnToggleValueChanged(bool isOn)
    {
        // Passes no arguments. Listeners read the toggle's state themselves.
        if (OnToggleValueChangedEvent != null) OnToggleValueChangedEvent();
    }
}
