using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free practice's part of the game scene: the club button that opens the club selection popup, the
/// popup's club and compare toggles, and labels that follow the units setting.
/// </summary>
public static partial class Scenes
{
    // A toggle for each club, by its id, but the putter (the last).
    const int ClubToggles = 19;

    static partial void PracticeInGame(GameObject canvas)
    {
        var clubs = canvas.GetComponentInChildren<ClubPopUpManager>(true);
        var popup = clubs.GetComponentInChildren<ClubSelectionPopup>(true);
        clubs.GetComponentInChildren<ClubSelectionButton>(true).GetComponentInChildren<Button>(true)
            .onClick.AddListener(clubs.ShowClubSelectionPopup);
        // One group holds all the toggles of the popup (added first, so that each toggle is wired to it).
        Host.Add<ClubSelectionToggleGroup>(popup.gameObject);
        Host.SetCount(popup, "_clubToggles", ClubToggles);
        Host.SetCount(popup, "_clubCompareToggles", 5);
        var toggles = popup.GetComponentsInChildren<ClubSelectionToggle>(true);
        for (int i = 0; i < ClubToggles; i++) toggles[i].ClubName = Club.GetClubNameFromID((i + 1).ToString());

        var labels = Host.NewChild(canvas, "UnitLabels");
        Label<UnitsLabelConverter>(labels, "DistanceUnits", "YD");
        Label<UnitsFairwaySizeLabelConverter>(labels, "FairwayWidth", "40 YD WIDTH");
        Label<UnitsTargetSizeLabelConverter>(labels, "TargetSize", "20 x 30");
    }

    static void Label<T>(GameObject parent, string name, string text) where T : Component
    {
        var label = Host.NewChild(parent, name);
        Host.Add<Text>(label).text = text;
        Host.Add<T>(label);
    }
}
