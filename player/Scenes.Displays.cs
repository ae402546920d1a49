using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The displays' part of the game scene: the club data panel (under GameUIHolder) and the shot history
/// panel, both saved hidden until their buttons show them, and the history's inspector-wired
/// buttons and tab toggle.
/// </summary>
public static partial class Scenes
{
    static partial void DisplaysInGame(GameObject canvas)
    {
        var clubData = canvas.GetComponentInChildren<GameUIHolder>().ClubDataView;
        clubData.transform.Find("_instructionsView").gameObject.SetActive(false);
        clubData.gameObject.SetActive(false);

        var history = Host.NewChild(canvas, "ShotHistory");
        Host.Add<SlideInAndOutPanel>(history);
        var view = Host.Add<ShotHistoryView>(history);
        history.transform.Find("_newSessionButton").GetComponent<Button>().onClick.AddListener(view.OnNewSessionClick);
        history.transform.Find("_exportButton").GetComponent<Button>().onClick.AddListener(view.OnExportClick);
        history.transform.Find("_tableTabToggle").GetComponent<Toggle>().onValueChanged.AddListener(view.OnTableTabToggled);
        var graph = history.GetComponentInChildren<ShotHistoryGraphView>();
        graph.transform.Find("_showDispersionToggle").GetComponent<Toggle>().onValueChanged.AddListener(isOn => graph.DrawDispersionEllipses());
        graph.gameObject.SetActive(false);
        history.transform.Find("_exportView").gameObject.SetActive(false);
        history.SetActive(false);
    }
}
