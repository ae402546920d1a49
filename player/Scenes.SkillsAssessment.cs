using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skills Assessment's part of the game scene: the driving pin the target greens stand from, the
/// offline panel's sprites, the camera the results graphs are captured with and what the results
/// prefab holds (table rows, the numbered green).
/// </summary>
public static partial class Scenes
{
    /// <summary>Rows of the results tables: one per target on the overview, one per shot on a target's page.</summary>
    const int SkillsAssessmentTableRows = 10;

    static partial void SkillsAssessmentInGame(GameObject canvas)
    {
        // The target greens stand down range of the range's driving pin; the offline panel has a sprite per green.
        var uiHolder = canvas.GetComponentInChildren<GameUIHolder>();
        Host.SetField(uiHolder.GreenTargetView, "_drivingPin", UnityEngine.Object.FindObjectOfType<RangeMarkers>().drivingPin);
        Host.SetCount(uiHolder.OfflinePanelTargetView, "_targetSprites", Enum.GetValues(typeof(PracticeAreaFieldType)).Length);

        // The results graphs are captured through the canvas camera.
        var canvasComponent = canvas.GetComponent<Canvas>();
        if (canvasComponent.worldCamera == null)
        {
            var camera = Host.NewChild(canvas, "CanvasCamera");
            camera.transform.position = new Vector3(0f, 0f, -100f);
            canvasComponent.worldCamera = Host.Add<Camera>(camera);
            Host.Add<WidgetScreenshotUGUI>(camera);
        }

        SkillsAssessmentResults(Resources.Load<GameObject>(SkillAssessmentPerformanceView.PathToPrefab).GetComponent<SkillAssessmentPerformanceView>());
    }

    /// <summary>The rows and the numbered green of the results pages; a view already filled is left as it is.</summary>
    static void SkillsAssessmentResults(SkillAssessmentPerformanceView view)
    {
        var overview = SkillsAssessmentField<SAPerformanceOverview>(view, "_overview");
        var individualView = SkillsAssessmentField<SAPerformanceIndividualView>(view, "_individualView");
        if (SkillsAssessmentField<SAFinalScreenTargetTableRow[]>(overview, "_shotInfos").Length > 0)
            return;
        Host.SetCount(overview, "_shotInfos", SkillsAssessmentTableRows);
        Host.SetCount(individualView, "_shotInfos", SkillsAssessmentTableRows);
        // A green's first child shows its target number.
        Host.Add<Text>(Host.NewChild(SkillsAssessmentField<Image>(overview, "_greenTarget").gameObject, "TargetNumber"));
    }

    static T SkillsAssessmentField<T>(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
                return (T)field.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
