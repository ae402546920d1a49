using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bag Mapping's and Wedge Matrix's part of the game scene: what the modes' prefabs hold (club
/// pickers, result rows, carry/total pairs, saved state).
/// </summary>
public static partial class Scenes
{
    const int BagMappingClubs = 13;
    const int BagMappingShotRows = 10;
    const int WedgeMatrixClubs = 4;
    const int WedgeMatrixAxisLabels = 4;

    static partial void GameImprovementInGame(GameObject canvas)
    {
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
            var rows = Host.GetField<System.Collections.Generic.List<WMClubSwingData>>(wmResults, "_clubSwings");
            for (int i = 0; i < rows.Count; i++)
                foreach (SwingTypes swing in System.Enum.GetValues(typeof(SwingTypes)))
                    rows[i].Swings.Add(new WMSwingData { Type = swing, Value = Host.Add<Text>(Host.NewChild(wmResultsPrefab, "Club" + i + swing)) });
        }
    }

    /// <summary>The carry and total toggles of a results view are a pair, carry on.</summary>
    static void GameImprovementCarryOrTotal(Component view)
    {
        var carry = Host.GetField<Toggle>(view, "_carryToggle");
        if (carry.group != null)
            return;
        var group = Host.Add<ToggleGroup>(Host.NewChild(view.gameObject, "CarryOrTotal"));
        carry.isOn = true;
        carry.group = group;
        Host.GetField<Toggle>(view, "_totalToggle").group = group;
    }

    /// <summary>Gives a prefab's list its entries once; false when it already holds them.</summary>
    static bool GameImprovementCount(Component view, string field, int count)
    {
        if (Host.GetField<System.Collections.ICollection>(view, field).Count > 0)
            return false;
        Host.SetCount(view, field, count);
        return true;
    }
}
