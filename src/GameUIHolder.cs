using UnityEngine;

/// <summary>
/// The game scene's UI under the MainCanvas, as the scene wires it; the game and its views reach
/// the panels through CGameManager.UiHolder.
/// </summary>
public class GameUIHolder : MonoBehaviour
{
    public GameSettings GameSettings;
    public ClubPopUpManager ClubPopUpManager;
    public TracerManager TracerManager;
    public NumericDisplays NumericDisplays;
    public NumericDisplayStatic NumericDisplaysStatic;
    public ClubDataView ClubDataView;
    public GameObject PauseMenuObj;
    public GameExitPanelView GameExitPanel;
    public LeaderboardMenuView ChallengesGameView;
    public GolfFieldFairwaysView FairwaysFieldView;
    public BagMappingHudView BagMappingHudView;
    public WedgeMatrixHudView WedgeMatrixHudView;
    public PracticeAreaSettingsView PracticeAreaSettingsView;
    public PracticeAreaHudView PracticeAreaHudView;
    public PracticeGreensSettingsView PracticeGreensSettingsView;
    public GreenTargetView GreenTargetView;
    public OfflinePanelTargetView OfflinePanelTargetView;
    public HitMissView HitMissView;

    // The shot HUD the games switch and fade.
    public GameObject DialsHUD;
    public GameObject ClubSelect;
    public PanelFade PanelFade;
    public UIPillPanel PillPanel;
}
