using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skills Assessment's part of the game scene: what the scene and the results prefab would hold for
/// the targets, the offline panel and the results pages (table rows, numbered greens, the camera the
/// graphs are captured with).
/// </summary>
public static partial class Scenes
{
    /// <summary>Rows of the results tables: one per target on the overview, one per shot on a target's page.</summary>
    const int SkillsAssessmentTableRows = 10;

    static partial void SkillsAssessmentInGame(GameObject canvas)
    {
        var uiHolder = canvas.GetComponentInChildren<GameUIHolder>();

        // The target greens stand down range of the driving pin, on the tee line.
        var drivingPin = SkillsAssessmentField<GameObject>(uiHolder.GreenTargetView, "_drivingPin");
        drivingPin.transform.position = new Vector3(TFlightData.CenterLineX, 0f, 0f);

        // One sprite per green of the offline panel, in field order.
        var offlinePanel = uiHolder.OfflinePanelTargetView;
        if (SkillsAssessmentField<RectTransform[]>(offlinePanel, "_targetSprites").Length == 0)
        {
            var fields = (PracticeAreaFieldType[])Enum.GetValues(typeof(PracticeAreaFieldType));
            Host.SetField(offlinePanel, "_targetSprites", Array.ConvertAll(fields,
                field => Host.NewChild(offlinePanel.gameObject, "Target" + field).AddComponent<RectTransform>()));
        }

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
        if (SkillsAssessmentField<SAFinalScreenTargetTableRow[]>(overview, "_shotInfos").Length == 0)
        {
            var rows = new SAFinalScreenTargetTableRow[SkillsAssessmentTableRows];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = Host.Add<SAFinalScreenTargetTableRow>(Host.NewChild(overview.gameObject, "TargetRow" + (i + 1)));
            Host.SetField(overview, "_shotInfos", rows);
            // A green's first child shows its target number.
            Host.Add<Text>(Host.NewChild(SkillsAssessmentField<Image>(overview, "_greenTarget").gameObject, "TargetNumber"));
        }

        var individualView = SkillsAssessmentField<SAPerformanceIndividualView>(view, "_individualView");
        if (SkillsAssessmentField<SAPerformanceShotView[]>(individualView, "_shotInfos").Length == 0)
        {
            var rows = new SAPerformanceShotView[SkillsAssessmentTableRows];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = Host.Add<SAPerformanceShotView>(Host.NewChild(individualView.gameObject, "ShotRow" + (i + 1)));
            Host.SetField(individualView, "_shotInfos", rows);
        }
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
