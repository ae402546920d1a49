/*
 * Drives the debug panel's two toggles: the membership-data override flag and the shot emulator
 * switch. Both are saved in PlayerPrefs as 1 or 0. LoadEmulatorValues copies the saved emulator
 * flag into ShotsEmulatorController. SignOnEvents wires the toggles once. LoadSavedSettings then
 * pushes the current values back onto the toggles.
 */
using System;
using DalviRelWrapper.DalviRelSW;
using UnityEngine;

/// <summary>
/// Driver of the debug panel (debug and editor builds only): membership data override and the shot
/// emulator switch.
/// </summary>
[Serializable]
public class DebugPanelData
{
    private const string OverrideMMSKey = "OverrideMMS";
    private const string ShotsEmulatorKey = "ShotsEmulator";

    public DebugPanelUI Ui;

    private bool _overrideMMSData;
    private bool _eventsSigned;
    private MMSDataStructForInspector _defaultMMSDataStruct = new MMSDataStructForInspector() { mFeatureFlags = new MMSFeatureFlagsForInspector() };

    public MMSDataStructForInspector MMSDataStruct { get; set; }

    public MMSDataStructForInspector DefaultMMSDataStruct { get { return _defaultMMSDataStruct; } }

    public bool OverrideMMSData
    {
        get { return _overrideMMSData; }
        set
        {
            _overrideMMSData = value;
            PlayerPrefs.SetInt(OverrideMMSKey, value ? 1 : 0);
        }
    }

    public void Update()
    {
        Ui.Root.SetActive(true);
    }

    public void LoadEmulatorValues()
    {
        // A missing key reads as 0, so the emulator starts off.
        ShotsEmulatorController.IsEnabled = PlayerPrefs.GetInt(ShotsEmulatorKey, 0) > 0;
    }

    /// <summary>
    /// Subscribes once, however many times the panel is rebuilt.
    /// </summary>
    public void SignOnEvents()
    {
        // The guard keeps rebuilds from adding duplicate listeners, which would make each toggle
        // change run its handler twice.
        if (_eventsSigned)
        {
            return;
        }

        _eventsSigned = true;
        Ui.OverrideMMSToggle.onValueChanged.AddListener(value => OverrideMMSData = value);
        Ui.ShotsEmulatorToggle.onValueChanged.AddListener(value =>
        {
            ShotsEmulatorController.IsEnabled = value;
            PlayerPrefs.SetInt(ShotsEmulatorKey, value ? 1 : 0);
        });
    }

    public void LoadSavedSettings()
    {
        // Setting isOn to a different value fires onValueChanged. After SignOnEvents, this also
        // writes the value back through the listeners.
        Ui.OverrideMMSToggle.isOn = _overrideMMSData;
        Ui.ShotsEmulatorToggle.isOn = ShotsEmulatorController.IsEnabled;
    }
}
