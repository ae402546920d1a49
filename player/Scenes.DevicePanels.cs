using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Area L: the launch monitor's status views and the levelling panel of the main menu.</summary>
public static partial class Scenes
{
    static partial void DevicePanelsInMainMenu(GameObject canvas)
    {
        var fill = AnimationCurve.EaseInOut(0f, 0f, 0.5f, 1f);
        Host.Add<UIConnectionStatusDot>(Host.NewChild(canvas, "ConnectionStatusDot"));
        Host.SetField(Host.Add<UIConnectionStatusPill>(Host.NewChild(canvas, "ConnectionStatusPill")), "_fillCurve", fill);
        Host.SetField(Host.Add<UIConnectionStatusDevice>(Host.NewChild(canvas, "ConnectionStatusDevice")), "_fillCurve", fill);

        var leveling = Host.Add<UIUnitLevelingView>(Host.NewChild(canvas, "UnitLeveling"));
        var view = Part<GameObject>(leveling, "_view");
        foreach (var field in new[] { "_closeBtn", "_rollLabel", "_tiltLabel", "_alignmentToggle", "_alignmentModeWarningPanel" })
            Part<Component>(leveling, field).transform.SetParent(view.transform);
        view.SetActive(false);
        Host.Add<Button>(Part<GameObject>(leveling, "_deviceLevelButton")).onClick.AddListener(leveling.LevelButtonClicked);
        Part<Button>(leveling, "_closeBtn").onClick.AddListener(leveling.Hide);
        Part<Slider>(leveling, "_alignmentToggle").wholeNumbers = true;
    }

    /// <summary>A serialized reference of a scene component (a GameObject's is given as its Transform).</summary>
    static T Part<T>(Component owner, string field) where T : class
    {
        var value = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        return value as T ?? (T)(object)((GameObject)value).transform;
    }
}
