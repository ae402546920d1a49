using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bag Mapping's and Wedge Matrix's part of the game scene: the canvas camera the results are
/// captured with, and what the modes' prefabs hold (club pickers, result rows, carry/total pairs,
/// saved state).
/// </summary>
public static partial class Scenes
{
    const int BagMappingClubs = 13;
    const int BagMappingShotRows = 10;
    const int WedgeMatrixClubs = 4;
    const int WedgeMatrixAxisLabels = 4;

    static partial void GameImprovementInGame(GameObject canvas)
    {
        // The results pages are captured through the canvas camera.
        var canvasComponent = canvas.GetComponent<Canvas>();
        if (canvasComponent.worldCamera == null)
        {
            var camera = Host.NewChild(canvas, "CanvasCamera");
            camera.transform.position = new Vector3(0f, 0f, -100f);
            canvasComponent.worldCamera = Host.Add<Camera>(camera);
            Host.Add<WidgetScreenshotUGUI>(camera);
        }

        GameImprovementCount(Resources.Load<GameObject>(BagMappingSetupView.PathToPrefab).GetComponent<BagMappingSetupView>(), "_clubsPopups", BagMappingClubs);
        var bmResults = Resources.Load<GameObject>(BagMappingResultsView.PathToPrefab).GetComponent<BagMappingResultsView>();
        foreach (var overview in bmResults.GetComponentsInChildren<BagMappingSideFinalResultsView>(true))
            GameImprovementCount(overview, "_clubs", BagMappingClubs);
        GameImprovementCount(bmResults.GetComponentInChildren<BagMappingIndividualResultsView>(true), "_shotInfos", BagMappingShotRows);
        GameImprovementCarryOrTotal(bmResults);

        GameImprovementCount(Resources.Load<GameObject>(WedgeMatrixSetupView.PathToPrefab).GetComponent<WedgeMatrixSetupView>(), "_clubsPopups", WedgeMatrixClubs);
        // The results prefab is saved hidden: the game creates it at the start and shows it at the end.
        var wmResultsPrefab = Resources.Load<GameObject>(WedgeMatrixResultsView.PathToPrefab);
        wmResultsPrefab.SetActive(false);
        var wmResults = wmResultsPrefab.GetComponent<WedgeMatrixResultsView>();
        GameImprovementCount(wmResults, "_clubs", WedgeMatrixClubs);
        GameImprovementCount(wmResults, "_clubGraphs", WedgeMatrixClubs);
        GameImprovementCount(wmResults, "_axises", WedgeMatrixAxisLabels);
        GameImprovementCarryOrTotal(wmResults);
        if (GameImprovementCount(wmResults, "_clubSwings", WedgeMatrixClubs))
        {
            // Each club row holds one figure per swing length.
            var rows = GameImprovementField<System.Collections.Generic.List<WMClubSwingData>>(wmResults, "_clubSwings");
            for (int i = 0; i < rows.Count; i++)
                foreach (SwingTypes swing in System.Enum.GetValues(typeof(SwingTypes)))
                    rows[i].Swings.Add(new WMSwingData { Type = swing, Value = Host.Add<Text>(Host.NewChild(wmResultsPrefab, "Club" + i + swing)) });
        }
    }

    /// <summary>The carry and total toggles of a results view are a pair, carry on.</summary>
    static void GameImprovementCarryOrTotal(Component view)
    {
        var carry = GameImprovementField<Toggle>(view, "_carryToggle");
        if (carry.group != null)
            return;
        var group = Host.Add<ToggleGroup>(Host.NewChild(view.gameObject, "CarryOrTotal"));
        carry.isOn = true;
        carry.group = group;
        GameImprovementField<Toggle>(view, "_totalToggle").group = group;
    }

    /// <summary>Gives a prefab's list its entries once; false when it already holds them.</summary>
    static bool GameImprovementCount(Component view, string field, int count)
    {
        if (GameImprovementField<System.Collections.ICollection>(view, field).Count > 0)
            return false;
        Host.SetCount(view, field, count);
        return true;
    }

    static T GameImprovementField<T>(object target, string name)
    {
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
                return (T)field.GetValue(target);
        }
    }
}
