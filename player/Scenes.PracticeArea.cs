using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The practice area's part of the game scene: its HUD and settings panels (practice greens,
/// fairways, their performance tables), the greens' detect service with the fairway target, and
/// the target green prefabs.
/// </summary>
public static partial class Scenes
{
    static readonly string[] TargetGreens =
    {
        "TargetEasy1", "TargetEasy2", "TargetEasy3", "TargetMed4", "TargetMed5", "TargetMed6", "TargetHard7", "TargetHard8", "TargetHard9"
    };

    static partial void PracticeAreaInGame(GameObject canvas)
    {
        var ui = canvas.GetComponentInChildren<GameUIHolder>();
        var hud = ui.PracticeAreaHudView;
        Host.GetField<MultipleImageButton>(hud, "SettingsButton").onClick.AddListener(hud.OpenSettings);
        Host.GetField<Button>(hud, "_closeButton").onClick.AddListener(hud.CloseButtonClicked);

        // One settings panel, saved hidden, holds the greens and fairways panels (each saved hidden, each
        // going back to it); the UI holder's greens panel is the one inside it.
        var area = ui.PracticeAreaSettingsView;
        var greens = Host.GetField<PracticeGreensSettingsView>(area, "_pgSettings");
        var fairways = Host.GetField<FairwaysSettingsView>(area, "_fairwaySettings");
        Object.DestroyImmediate(ui.PracticeGreensSettingsView.gameObject);
        ui.PracticeGreensSettingsView = greens;
        area.gameObject.SetActive(false);
        PracticeAreaPanel(greens, greens.SettingsClicked, greens.PerformanceClicked);
        PracticeAreaPanel(fairways, fairways.SettingsClicked, fairways.PerformanceClicked);
        foreach (var group in new[] { "_easyTargetSizeToggle _mediumTargetSizeToggle _hardTargetSizeToggle", "_easy1Toggle _easy2Toggle _easy3Toggle",
            "_med1Toggle _med2Toggle _med3Toggle", "_hard1Toggle _hard2Toggle _hard3Toggle" })
            PracticeAreaGroup(System.Array.ConvertAll(group.Split(' '), f => Host.GetField<Toggle>(greens, f)));
        PracticeAreaGroup(Host.GetField<Toggle>(fairways, "_easyWidthToggle"), Host.GetField<Toggle>(fairways, "_mediumWidthToggle"), Host.GetField<Toggle>(fairways, "_hardWidthToggle"));
        var variants = System.Array.ConvertAll(new[] { "_variant1Toggle", "_variant2Toggle", "_variant3Toggle" }, f => Host.GetField<Toggle>(fairways, f));
        PracticeAreaGroup(variants);
        foreach (var variant in variants)
            variant.onValueChanged.AddListener(on => fairways.VariantClicked());

        // The distance slider runs from 10 to 300; its buttons' triggers hold pointer down, then pointer up.
        var slider = Host.GetField<DistanceSlider>(greens, "distanceSlider");
        slider.minValue = 10f;
        slider.maxValue = 300f;
        foreach (var field in new[] { "_decreaseEventTrigger", "_increaseEventTrigger" })
        {
            var trigger = Host.GetField<EventTrigger>(slider, field);
            Host.SetCount(trigger, "_triggers", 2);
            trigger.triggers[0].eventID = EventTriggerType.PointerDown;
            trigger.triggers[1].eventID = EventTriggerType.PointerUp;
        }

        // The landing judge: 1 m above the ground it looks down on the target greens, and it holds the
        // fairway target, drawn only while fairways are on.
        var detect = Host.Add<GreensDetectService>(Host.Root("GreensDetectService"));
        Host.SetField(detect, "_detectHeight", 1f);
        Host.Add<MeshRenderer>(Host.GetField<DogTargetHelper>(detect, "_dogTargetHelper").gameObject).enabled = false;

        // Each target green: a quad on the range's layer whose texture is opaque inside its circle.
        var green = new Texture2D(64, 64);
        for (int y = 0; y < 64; y++)
            for (int x = 0; x < 64; x++)
                green.SetPixel(x, y, new Vector2(x - 31.5f, y - 31.5f).magnitude <= 32f ? new Color(0.3f, 0.6f, 0.2f, 1f) : Color.clear);
        foreach (var name in TargetGreens)
        {
            var prefab = Resources.Load<GameObject>("TargetGreen/" + name);
            prefab.layer = LayerMask.NameToLayer("Driving Range Environment");
            Host.Add<MeshCollider>(prefab);
            Host.Add<MeshRenderer>(prefab).material.mainTexture = green;
        }
    }

    /// <summary>
    /// A settings panel, saved hidden, whose top toggles switch between its settings and its performance
    /// table; the table is saved hidden, and so is its row template with its icons off.
    /// </summary>
    static void PracticeAreaPanel(MonoBehaviour view, UnityEngine.Events.UnityAction settingsClicked, UnityEngine.Events.UnityAction performanceClicked)
    {
        view.gameObject.SetActive(false);
        var settings = Host.GetField<Toggle>(view, "_settingsToggle");
        var performance = Host.GetField<Toggle>(view, "_performanceToggle");
        PracticeAreaGroup(settings, performance);
        settings.onValueChanged.AddListener(on => settingsClicked());
        performance.onValueChanged.AddListener(on => performanceClicked());
        var content = Host.GetField<GameObject>(view, "_performanceContent");
        content.SetActive(false);
        var row = Host.GetField<PracticeAreaPerformanceItemView>(Host.Add<PerformanceView>(content), "_rowPrefab");
        row.gameObject.SetActive(false);
        foreach (var field in new[] { "PGTargetIcons", "FairwaysTargetIcons" })
        {
            Host.SetCount(row, field, TargetGreens.Length);
            foreach (var icon in Host.GetField<GameObject[]>(row, field))
                icon.SetActive(false);
        }
        Host.GetField<GameObject>(row, "_dogTargetIcon").SetActive(false);
    }

    static void PracticeAreaGroup(params Toggle[] toggles)
    {
        var group = Host.Add<ToggleGroup>(Host.NewChild(toggles[0].transform.parent.gameObject, "ToggleGroup"));
        foreach (var toggle in toggles)
            toggle.group = group;
    }
}
