/*
 * Setup screen for a wedge matrix session: one club dropdown per target, shots per target, how
 * many best shots count, handedness, and carry or total distance. Init fills both count dropdowns,
 * applies defaults, then overlays a saved JSON setup if one is given. Apply reads the controls
 * back and hands them to the controller. Changing shots per target rebuilds the best-shots list so
 * it never offers more than the shots taken.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;

public class WedgeMatrixSetupView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/WedgeMatrix/WedgeMatrixSetupView";
    bool IsLeftyDefault = false;
    private List<string> ShotsPerTargetItems = new List<string> { "3", "4", "5", "6", "7", "8", "9", "10" };
    private List<string> BestShotsSelectedItems = new List<string> { "3", "4", "5", "6", "7", "8", "9", "10" };
    /// <summary>
    /// These defaults are indices into the lists above, so 2 selects "5" in both dropdowns.
    /// </summary>
    private int ShotsPerPointDefault = 2;
    private int BestShotsSelectedDefault = 2;

    bool IsTotalDefault = true;

    /// <summary>
    /// Assigned by popup index, so there must be no more club popups than these four names.
    /// </summary>
    private readonly List<string> ClubsItemsDefault = new List<string> { "LW", "SW", "GW", "PW" };

    [SerializeField] private ClubSelectionDropdown[] _clubsPopups;
    [SerializeField] private Dropdown _shotsPerPointPopup;
    [SerializeField] private Dropdown _bestShotsSelectedPopup;
    [SerializeField] private Slider _handnessSlider;
    [SerializeField] private Slider _distanceSlider;

    private IWedgeMatrixGameType _controller;
    private bool _inited;

    public static WedgeMatrixSetupView Create()
    {
        var prefab = Resources.Load<GameObject>(PathToPrefab);
        if (prefab == null)
        {
            throw new Exception("There is no prefab for path: " + PathToPrefab);
        }

        var canvasTransform = GameObject.FindGameObjectWithTag("MainCanvas").transform;

        var screen = Instantiate(prefab, canvasTransform).GetComponent<WedgeMatrixSetupView>();
        if (screen == null)
        {
            throw new Exception(nameof(BagMappingSetupView) + " not attached to created GameObject");
        }

        return screen;
    }

    public void DestroyView()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs once until Deinit clears _inited.
    /// </summary>
    public void Init(IWedgeMatrixGameType controller, JSONObject savedSetup)
    {
        if (_inited)
        {
            return;
        }

        _controller = controller;

        _bestShotsSelectedPopup.ClearOptions();
        _bestShotsSelectedPopup.AddOptions(BestShotsSelectedItems);

        _shotsPerPointPopup.ClearOptions();
        _shotsPerPointPopup.AddOptions(ShotsPerTargetItems);

        ResetDefaults();
        if (savedSetup != null)
        {
            LoadSavedSetup(savedSetup);
        }
        _inited = true;
    }

    /// <summary>
    /// Makes every club popup interactable again and lets the next Init reload defaults and saved
    /// data.
    /// </summary>
    public void Deinit()
    {
        for (var i = 0; i < _clubsPopups.Length; i++)
        {
            BlockTarget(i, false);
        }

        _inited = false;
    }

    public void BlockTarget(int index, bool blockStatus)
    {
        _clubsPopups[index].SetInteractable(!blockStatus);
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private void OnEnable()
    {
        SignOnPopupEvents();
    }

    private void OnDisable()
    {
        UnsignOnPopupEvents();
    }

    private void ResetDefaults()
    {
        _shotsPerPointPopup.value = ShotsPerPointDefault;
        _bestShotsSelectedPopup.value = BestShotsSelectedDefault;

        for (var i = 0; i < _clubsPopups.Length; i++)
        {
            _clubsPopups[i].OnClubSelected(ClubsItemsDefault[i]);
        }
        //Lefty/righty
        _handnessSlider.value = IsLeftyDefault ? 0 : 1;

        // Slider ends: for handedness 0 means lefty and 1 righty; for distance 1 means total and 0
        // carry, matching how OnApplyButtonClicked reads them.
        _distanceSlider.value = IsTotalDefault ? 1 : 0;
    }

    private void LoadSavedSetup(JSONObject savedSetup)
    {
        // Any exception, such as a missing field yielding null, clears the stored setup through
        // the controller and restores defaults over whatever was applied before the failure.
        try
        {
            List<string> savedClubs = savedSetup.GetField("WMClubsList").list.Select(o => o.str).ToList();
            var shotsPerTarget = savedSetup.GetField("WMShotsPerTarget");
            // A count may arrive as either a float or an integer field, so IsNumber decides which
            // one to read.
            int shotsNum = shotsPerTarget.IsNumber ? (int)shotsPerTarget.n : shotsPerTarget.intgr;       //Either way
            var shotsBest = savedSetup.GetField("WMBestShotsSelected");
            int bestShotsNum = shotsBest.IsNumber ? (int)shotsBest.n : shotsBest.intgr;                 //Either way

            for (var i = 0; i < savedClubs.Count; i++)
            {
                // Saved "NONE" entries are shown as "UNDEFINED", and each saved club's popup is
                // made interactable.
                _clubsPopups[i].OnClubSelected(savedClubs[i].Replace("NONE", "UNDEFINED"));
                _clubsPopups[i].SetInteractable(true);
            }

            // Shots must be set before best shots. With the listener registered, the first
            // assignment rebuilds the best-shots list and selects its last item, and the next line
            // then overrides that choice.
            _shotsPerPointPopup.value = ShotsPerTargetItems.IndexOf(shotsNum.ToString());
            _bestShotsSelectedPopup.value = BestShotsSelectedItems.IndexOf(bestShotsNum.ToString());


            _handnessSlider.value = savedSetup.GetField("WMIsLefty").b ? 0 : 1;
            _distanceSlider.value = savedSetup.GetField("WMIsTotal").b ? 1 : 0;
        }
        catch
        {
            _controller.ClearSavedSetup();
            ResetDefaults();
        }
    }

    private void SignOnPopupEvents()
    {
        _shotsPerPointPopup.onValueChanged.AddListener(OnShotsPerTargetChanged);
    }

    private void UnsignOnPopupEvents()
    {
        _shotsPerPointPopup.onValueChanged.RemoveListener(OnShotsPerTargetChanged);
    }

    private void OnShotsPerTargetChanged(int idx)
    {
        // Reads the dropdown's current value rather than idx. Choosing "6" leaves the options 3,
        // 4, 5 and 6 and selects index 3, which is "6".
        var selectedTargetSize = int.Parse(_shotsPerPointPopup.options[_shotsPerPointPopup.value].text);
        var itemsToStayOnPopup = new List<string>();

        for (var i = 3; i <= selectedTargetSize; i++)
        {
            itemsToStayOnPopup.Add(i.ToString());
        }

        _bestShotsSelectedPopup.ClearOptions();
        _bestShotsSelectedPopup.AddOptions(itemsToStayOnPopup);
        _bestShotsSelectedPopup.value = _bestShotsSelectedPopup.options.Count - 1;
    }

    public void OnCloseButtonClicked()
    {
        Show(false);
    }

    public void OnApplyButtonClicked()
    {
        int shotsPerPoint = int.Parse(_shotsPerPointPopup.options[_shotsPerPointPopup.value].text);
        int bestShotsSelected = int.Parse(_bestShotsSelectedPopup.options[_bestShotsSelectedPopup.value].text);

        int clubsVal = _clubsPopups.Length;

        List<WedgeMatrixPointSetup> setups = new List<WedgeMatrixPointSetup>(clubsVal);

        for (int i = 0; i < clubsVal; i++)
        {
            string clubName = _clubsPopups[i].ClubName;
            WedgeMatrixPointSetup setup = new WedgeMatrixPointSetup(clubName);
            setups.Add(setup);
        }

        var isLefty = _handnessSlider.value <= 0;
        var isTotal = _distanceSlider.value >= 1;

        // A controller that already has point setups receives only the clubs and toggles;
        // otherwise the shot counts are sent too. With no controller nothing is sent, but the
        // count dropdowns still lock below.
        if (_controller != null && _controller.PointSetups != null)
        {
            _controller.SetupUpdated(setups, isLefty, isTotal);
        }
        else if (_controller != null)
        {
            _controller.SetupCompleted(shotsPerPoint, bestShotsSelected, isLefty, isTotal, setups);
        }

        // Locks the counts after the first apply; Deinit does not unlock them.
        _shotsPerPointPopup.interactable =
            _bestShotsSelectedPopup.interactable = false;
    }

    public void OnResetButtonClicked()
    {
        ResetDefaults();
    }
}
