/*
 * Adds the launch monitor's connection status views to the main menu canvas, with the pill and
 * device views sharing one fill curve. It also builds the levelling view: its controls and warning
 * panel go under its _view object, which is saved hidden, and its level button, close button and
 * alignment slider are wired or set by hand.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The device panels: the launch monitor's status views and the levelling panel of the main menu.</summary>
public static partial class Scenes
{
    static partial void DevicePanelsInMainMenu(GameObject canvas)
    {
        // Eases from 0 to 1 over half a time unit.
        var fill = AnimationCurve.EaseInOut(0f, 0f, 0.5f, 1f);
        Host.Add<UIConnectionStatusDot>(Host.NewChild(canvas, "ConnectionStatusDot"));
        Host.SetField(Host.Add<UIConnectionStatusPill>(Host.NewChild(canvas, "ConnectionStatusPill")), "_fillCurve", fill);
        Host.SetField(Host.Add<UIConnectionStatusDevice>(Host.NewChild(canvas, "ConnectionStatusDevice")), "_fillCurve", fill);

        var leveling = Host.Add<UIUnitLevelingView>(Host.NewChild(canvas, "UnitLeveling"));
        var view = Host.GetField<GameObject>(leveling, "_view");
        foreach (var field in new[] { "_closeBtn", "_rollLabel", "_tiltLabel", "_alignmentToggle" })
            Host.GetField<Component>(leveling, field).transform.SetParent(view.transform);
        Host.GetField<GameObject>(leveling, "_alignmentModeWarningPanel").transform.SetParent(view.transform);
        view.SetActive(false);
        Host.Add<Button>(Host.GetField<GameObject>(leveling, "_deviceLevelButton")).onClick.AddListener(leveling.LevelButtonClicked);
        Host.GetField<Button>(leveling, "_closeBtn").onClick.AddListener(leveling.Hide);
        Host.GetField<Slider>(leveling, "_alignmentToggle").wholeNumbers = true;
    }
}
