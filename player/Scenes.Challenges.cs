using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The challenges' part of the game scene: the measuring line aimed at the pin, the exit panel
    /// saved hidden, the challenge menu's two distance displays each in its own panel, the menu hidden, and the
    /// results prefab's item templates saved hidden.
    /// </summary>
    static partial void ChallengesInGame(GameObject canvas)
    {
        var distanceLine = Host.Add<DistanceLineManager>(GameObject.FindGameObjectWithTag("DistanceLine"));
        Host.SetField(distanceLine, "lookAtTarget", Object.FindObjectOfType<CGameManager>().pin);
        Host.Add<MeshRenderer>(distanceLine.square);

        var uiHolder = canvas.GetComponentInChildren<GameUIHolder>();
        uiHolder.GameExitPanel.gameObject.SetActive(false);
        var menu = uiHolder.ChallengesGameView;
        foreach (var display in new[] { menu.GetOfflineDistanceNumericData(), menu.GetTotalDistanceNumericData() })
        {
            display.transform.SetParent(Host.NewChild(menu.gameObject, display.name + "Panel").transform);
        }
        menu.SetAllActive(false);

        var results = Resources.Load<GameObject>("Prefabs/Challenge/ChallengeResults").GetComponent<ChallengeLeaderboard>();
        results.transform.Find("_shotItemMaster").gameObject.SetActive(false);
        results.transform.Find("_rankItemMaster").gameObject.SetActive(false);
    }
}
