using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skills Assessment's part of the game scene: the driving pin the target greens stand from, the
/// offline panel's sprites and what the results prefab holds (table rows, the numbered green).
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

        SkillsAssessmentResults(Resources.Load<GameObject>(SkillAssessmentPerformanceView.PathToPrefab).GetComponent<SkillAssessmentPerformanceView>());
    }

    /// <summary>The rows and the numbered green of the results pages; a view already filled is left as it is.</summary>
    static void SkillsAssessmentResults(SkillAssessmentPerformanceView view)
    {
        var overview = Host.GetField<SAPerformanceOverview>(view, "_overview");
        var individualView = Host.GetField<SAPerformanceIndividualView>(view, "_individualView");
        if (Host.GetField<SAFinalScreenTargetTableRow[]>(overview, "_shotInfos").Length > 0)
            return;
        Host.SetCount(overview, "_shotInfos", SkillsAssessmentTableRows);
        Host.SetCount(individualView, "_shotInfos", SkillsAssessmentTableRows);
        // A green's first child shows its target number.
        Host.Add<Text>(Host.NewChild(Host.GetField<Image>(overview, "_greenTarget").gameObject, "TargetNumber"));
    }
}
