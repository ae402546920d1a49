using Security;
using UnityEngine;

/// <summary>
/// The host's part: the scenes the game loads, each built from the root objects and the project's
/// components that the scene file would hold; the engine stand-in fills in the rest.
/// </summary>
public static class Scenes
{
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
        var canvas = Canvas();
        var uiData = Host.Add<UIData>(Host.Root("UIData"));
        Host.SetField(uiData, "mDontDestroy", true);
        Host.Add<LoadLvls>(Host.NewChild(canvas, "Menu"));
    }

    static void BuildGame()
    {
        Canvas();
    }
}
