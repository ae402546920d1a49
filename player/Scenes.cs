using Security;
using UnityEngine;

/// <summary>
/// The host's part: the scenes the game loads, each built from the root objects and the project's
/// components that the scene file would hold; the engine stand-in fills in the rest.
/// </summary>
public static partial class Scenes
{
    // Each area's part of the scenes, in its own file (player/Scenes.<Area>.cs).
    static partial void AccountsInMainMenu(GameObject canvas);
    static partial void HistoryInMainMenu(GameObject canvas);
    static partial void DevicePanelsInMainMenu(GameObject canvas);
    static partial void DisplaysInGame(GameObject canvas);
    static partial void GameImprovementInGame(GameObject canvas);
    static partial void ChallengesInGame(GameObject canvas);
    static partial void SkillsAssessmentInGame(GameObject canvas);
    static partial void PracticeAreaInGame(GameObject canvas);
    static partial void PracticeInGame(GameObject canvas);
    static partial void DevicePanelsInGame(GameObject canvas);

    public static void Register()
    {
        Host.RegisterScene(LoadLvls.SplashLevelName, BuildSplash);
        Host.RegisterScene(LoadLvls.MainMenuLevelName, BuildMainMenu);
        Host.RegisterScene(LoadLvls.GameLevelName, BuildGame);
    }

    static GameObject Canvas(string name = "MainCanvas")
    {
        var canvas = Host.Root(name, "MainCanvas", true);
        Host.Add<Canvas>(canvas);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    static void BuildSplash()
    {
        var canvas = Canvas("SplashCanvas");
        Host.Add<UISplashScene>(Host.NewChild(canvas, "Splash"));
    }

    static void BuildMainMenu()
    {
        SecurityWrapperService.Start();
        // The popups' prefabs are saved hidden: MenuPopupData counts a shown popup as one in progress, and
        // the windows' data hide only their first copy.
        foreach (var prefab in new[] { "MenuPopup", "UpgradeRequiredWindow", "EvaluationPeriodWindow" })
        {
            Resources.Load<GameObject>("Prefabs/" + prefab).SetActive(false);
        }
        var canvas = Canvas();
        var uiData = Host.Add<UIData>(Host.Root("UIData"));
        Host.SetField(uiData, "mDontDestroy", true);
        Host.Add<LoadLvls>(Host.NewChild(canvas, "Menu"));
        AccountsInMainMenu(canvas);
        HistoryInMainMenu(canvas);
        DevicePanelsInMainMenu(canvas);
    }

    static void BuildGame()
    {
        var canvas = Canvas();
        Host.Add<GameUIHolder>(Host.NewChild(canvas, "GameUI"));
        Host.Add<Camera>(Host.Root("CameraUI", "CameraUI"));
        var mainCamera = Host.Root("Main Camera", "MainCamera");
        mainCamera.transform.position = new Vector3(TFlightData.CenterLineX, 2f, -6f);
        Host.Add<Camera>(mainCamera);
        Host.Add<CGolfCamera>(mainCamera);
        var gameManager = Host.Add<CGameManager>(Host.Root("GameManager"));
        gameManager.tee.transform.position = new Vector3(TFlightData.CenterLineX, 0f, 0f);
        gameManager.pin.transform.position = new Vector3(TFlightData.CenterLineX, 0f, 150f * 0.9144f);
        Host.Root("DistanceLine", "DistanceLine");
        var rangeMarkers = Host.Add<RangeMarkers>(Host.Root("RangeMarkers"));
        rangeMarkers.drivingPin.transform.position = new Vector3(TFlightData.CenterLineX, 0f, 0f);
        Host.SetField(Resources.Load<GameObject>("Prefabs/BallMarker").GetComponent<BallMarkerUGUI>(), "_colors", new[] { Color.red, Color.green, Color.yellow, Color.white });
        // The results pages and graphs of the game modes are captured through the canvas camera.
        var canvasCamera = Host.NewChild(canvas, "CanvasCamera");
        canvasCamera.transform.position = new Vector3(0f, 0f, -100f);
        canvas.GetComponent<Canvas>().worldCamera = Host.Add<Camera>(canvasCamera);
        Host.Add<WidgetScreenshotUGUI>(canvasCamera);
        PracticeInGame(canvas);
        DisplaysInGame(canvas);
        GameImprovementInGame(canvas);
        ChallengesInGame(canvas);
        SkillsAssessmentInGame(canvas);
        PracticeAreaInGame(canvas);
        DevicePanelsInGame(canvas);
    }
}
