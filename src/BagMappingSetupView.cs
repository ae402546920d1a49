/*
 * Setup form for a bag-mapping game, with dropdowns for point count, shots per point, best shots,
 * intended gap and gap tolerance, one club dropdown per point, and a handedness slider. Init fills
 * the dropdowns, applies the defaults and then any saved setup, and does nothing again until
 * Deinit clears the inited flag. Changing the point count enables only that many club dropdowns,
 * and changing shots per point rebuilds the best-shots choices. Apply reads the selections,
 * converts metric gaps to yards, and passes them to the controller as either an update or a new
 * setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BagMappingSetupView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/BagMapping/BagMappingSetupView";

    [Header("Setting up")]
    [SerializeField] private ClubSelectionDropdown[] _clubsPopups;
    [SerializeField] private Dropdown _numberOfPointsPopup;
    [SerializeField] private Dropdown _shotsPerPointPopup;
    [SerializeField] private Dropdown _bestShotsSelectedPopup;
    [SerializeField] private Dropdown _intendedGapPopup;
    [SerializeField] private Dropdown _gapTolerancePopup;
    [SerializeField] private Slider _handnessSlider;

    private IBagMappingGameType _controller;
    private bool _inited;

    /// <summary>
    /// Option lists for the dropdowns. A dropdown value is an index into its list, so defaults and
    /// saved values are stored as indices.
    /// </summary>
    private List<string> NumberOfPointsItems = new List<string>
    {
        "2", "3", "4","5", "6", "7","8", "9", "10","11", "12", "13"
    };

    private List<string> ShotsPerTargetItems = new List<string>
    {
        "3", "4", "5", "6", "7", "8", "9", "10"
    };

    private List<string> BestShotsSelectedItems = new List<string>
    {
        "3", "4", "5", "6", "7", "8", "9", "10"
    };

    private List<string> IntendedGapItems = new List<string>
    {
        "5", "6", "7", "8", "9", "10","11", "12", "13", "14","15", "16", "17", "18", "19", "20"
    };

    private List<string> GapToleranceItems = new List<string>
    {
        "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" 
    };

    private int NumberOfPointsDefault = 11; // actual value 13
    private int ShotsPerPointDefault = 2; // actual value 5
    /// <summary>
    /// Like the two fields above, these are indices: best shots 2 is "5", intended gap 7 is "12"
    /// and tolerance 2 is "2".
    /// </summary>
    private int BestShotsSelectedDefault = 2;
    private int IntendedGapDefault = 7;
    private int GapToleranceDefault = 2;
    /// <summary>
    /// One default club name per club dropdown. ResetDefaults indexes this list by dropdown, so it
    /// needs at least as many entries as _clubsPopups.
    /// </summary>
    private List<string> ClubsItemsDefault = new List<string>
    {
        "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED", "UNDEFINED"
    };

    #region Public and private methods

    public static BagMappingSetupView Create()
    {
        var prefabs = Resources.Load<GameObject>(PathToPrefab);
        if (prefabs == null)
        {
            throw new Exception($"There is no prefab for path: {PathToPrefab}");
        }

        var parent = GameObject.FindGameObjectWithTag("MainCanvas").transform;
        var obj = Instantiate(prefabs, parent);
        var result = obj.GetComponent<BagMappingSetupView>();
        if (result == null)
        {
            throw new Exception("BagMappingSetupView not attached to created GameObject");
        }

        return result;
    }

    public void DestroyView()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs only once per Deinit, so repeated calls keep the current selections. Defaults are
    /// applied first, so any club not covered by the saved list keeps a default name.
    /// </summary>
    public void Init(IBagMappingGameType controller, JSONObject savedSetup)
    {
        if (_inited)
        {
            return;
        }

        _controller = controller;

        _numberOfPointsPopup.ClearOptions();
        _numberOfPointsPopup.AddOptions(NumberOfPointsItems);

        _bestShotsSelectedPopup.ClearOptions();
        _bestShotsSelectedPopup.AddOptions(BestShotsSelectedItems);

        _shotsPerPointPopup.ClearOptions();
        _shotsPerPointPopup.AddOptions(ShotsPerTargetItems);
        
        _intendedGapPopup.ClearOptions();
        _intendedGapPopup.AddOptions(IntendedGapItems);

        _gapTolerancePopup.ClearOptions();
        _gapTolerancePopup.AddOptions(GapToleranceItems);

        ResetDefaults();

        if (savedSetup != null)
        {
            LoadSavedSetup(savedSetup);
        }
        
        _inited = true;
    }

    /// <summary>
    /// Unblocks every club dropdown, then applies the option at index 0 ("2"), which leaves only
    /// the first two club dropdowns interactable.
    /// </summary>
    public void Deinit()
    {
        for (int i = 0; i < _clubsPopups.Length; i++)
        {
            BlockTarget(i, false);
        }

        OnNumberOfTargetsChanged(0);

        _inited = false;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    /// <summary>
    /// Dropdown listeners are attached only while the view is enabled.
    /// </summary>
    private void OnEnable()
    {
        SignOnPopupEvents();
    }
    
    private void OnDisable()
    {
        UnsignOnPopupEvents();
    }

    public void BlockTarget(int index, bool blockStatus)
    {
        _clubsPopups[index].SetInteractable(!blockStatus);
    }

    /// <summary>
    /// Setting a Dropdown value raises onValueChanged when the value changes. Shots index 2 ("5")
    /// rebuilds best-shots as 3, 4, 5 before index 2 ("5") is chosen for it.
    /// </summary>
    private void ResetDefaults()
    {
        _numberOfPointsPopup.value = NumberOfPointsDefault;
        _shotsPerPointPopup.value = ShotsPerPointDefault;
        _bestShotsSelectedPopup.value = BestShotsSelectedDefault;
        _intendedGapPopup.value = IntendedGapDefault;
        _gapTolerancePopup.value = GapToleranceDefault;

        for (int i = 0; i < _clubsPopups.Length; i++)
        {
            _clubsPopups[i].OnClubSelected(ClubsItemsDefault[i]);
        }

        // Slider at 0 means left-handed and 1 means right-handed, taken from the player's stored
        // preference.
        bool isHandLefty = ApplicationDataManager.instance.GetPlayerHandednessIsLefty();
        _handnessSlider.value = isHandLefty ? 0f : 1f;
    }

    /// <summary>
    /// Any exception while reading the saved JSON clears the saved setup on the controller and
    /// falls back to the defaults.
    /// </summary>
    private void LoadSavedSetup(JSONObject savedSetup)
    {
        try
        {
            var savedClubs = savedSetup.GetField("BMClubsList");

            List<string> clubNames = savedClubs.list.Select(o => o.str).ToList();

            var luckyIntField = savedSetup.GetField("BMShotsPerTarget");
            // A number may be stored as a float or an integer field, so the value is read from
            // whichever the field holds.
            var shotsPerTarget = luckyIntField.IsNumber ? (int)luckyIntField.n : luckyIntField.intgr;

            luckyIntField = savedSetup.GetField("BMBestShotsSelected");
            var bestShotsSelected = luckyIntField.IsNumber ? (int)luckyIntField.n : luckyIntField.intgr;

            luckyIntField = savedSetup.GetField("BMIntendedGap");
            // Saved gaps pass through UnitsConverter.GetDistance and are rounded to whole units
            // before they are matched to dropdown text.
            var intendedGap = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(luckyIntField.IsNumber ? luckyIntField.n : luckyIntField.intgr));

            luckyIntField = savedSetup.GetField("BMGapTolerance");
            var gapTolerance = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(luckyIntField.IsNumber ? luckyIntField.n : luckyIntField.intgr));

            var isLefty = savedSetup.GetField("BMIsLefty").b;

            for (int i = 0; i < clubNames.Count; i++)
            {
                // Clubs are applied in saved order, and a saved "NONE" is shown as "UNDEFINED".
                _clubsPopups[i].OnClubSelected(clubNames[i].Replace("NONE", "UNDEFINED"));
                _clubsPopups[i].SetInteractable(true);
            }

            // The point count is the number of saved clubs. Each saved value is matched back to an
            // option index by its text.
            _numberOfPointsPopup.value = NumberOfPointsItems.IndexOf(clubNames.Count.ToString());
            _shotsPerPointPopup.value = ShotsPerTargetItems.IndexOf(shotsPerTarget.ToString());
            _bestShotsSelectedPopup.value = BestShotsSelectedItems.IndexOf(bestShotsSelected.ToString());
            _intendedGapPopup.value = IntendedGapItems.IndexOf(intendedGap.ToString());
            _gapTolerancePopup.value = GapToleranceItems.IndexOf(gapTolerance.ToString());

            _handnessSlider.value = isLefty ? 0 : 1;
        }
        catch
        {
            _controller.ClearSavedSetup();
            ResetDefaults();
        }
    }

    #region Events handling
    private void SignOnPopupEvents()
    {
        _numberOfPointsPopup.onValueChanged.AddListener(OnNumberOfTargetsChanged);
        _shotsPerPointPopup.onValueChanged.AddListener(OnShotsPerTargetChanged);
    }

    private void UnsignOnPopupEvents()
    {
        _numberOfPointsPopup.onValueChanged.RemoveListener(OnNumberOfTargetsChanged);
        _shotsPerPointPopup.onValueChanged.RemoveListener(OnShotsPerTargetChanged);
    }

    private void OnNumberOfTargetsChanged(int idx)
    {
        // The selected text is the point count, and club dropdowns below that index become
        // interactable. Example: "4" enables dropdowns 0 to 3.
        var strSize = _numberOfPointsPopup.options[idx].text;
        if (int.TryParse(strSize, out var size))
        {
            for (var i = 0; i < _clubsPopups.Length; i++)
            {
                _clubsPopups[i].SetInteractable(size > i);
            }
        }
    }

    /// <summary>
    /// Best-shots choices run from 3 up to the selected shots per point, and the largest is chosen.
    /// Example: 6 shots give options 3 to 6 with 6 selected.
    /// </summary>
    private void OnShotsPerTargetChanged(int idx)
    {
        var options = new List<string>();

        int count = int.Parse(_shotsPerPointPopup.options[_shotsPerPointPopup.value].text);
        for (int i = 3; i <= count; i++)
        {
            options.Add(i.ToString());
        }
        _bestShotsSelectedPopup.ClearOptions();
        _bestShotsSelectedPopup.AddOptions(options);
        _bestShotsSelectedPopup.value = _bestShotsSelectedPopup.options.Count - 1;
    }
    #endregion

    #region Button events
    public void OnCloseButtonClicked()
    {
        Show(false);
    }

    public void OnApplyButtonClicked()
    {
        // Only the first numberOfPoints club dropdowns become points, in dropdown order.
        var numberOfPoints = int.Parse(_numberOfPointsPopup.options[_numberOfPointsPopup.value].text);

        var listPoint = new List<BagMappingPointSetup>(numberOfPoints);
        for (int i = 0; i < numberOfPoints; i++)
        {
            var clubName = _clubsPopups[i].ClubName;
            var point = new BagMappingPointSetup(clubName);
            listPoint.Add(point);
        }

        int shotsPerPoint = int.Parse(_shotsPerPointPopup.options[_shotsPerPointPopup.value].text);
        int bestShots = int.Parse(_bestShotsSelectedPopup.options[_bestShotsSelectedPopup.value].text);
        int intendedGap = int.Parse(_intendedGapPopup.options[_intendedGapPopup.value].text);
        // Uses 1.09361 yards per meter; for example, 10 m becomes about 10.94.
        var gap = UnitsConverter.Instance.IsMetricsEnabled ? intendedGap * 1.09361f : intendedGap; // convert meters to yards

        int gapTolerance = int.Parse(_gapTolerancePopup.options[_gapTolerancePopup.value].text);
        var tolerance = UnitsConverter.Instance.IsMetricsEnabled ? gapTolerance * 1.09361f : gapTolerance; // convert meters to yards

        // A slider value of 0 or below means left-handed.
        bool isLefty = _handnessSlider.value <= 0;

        // If the controller already has point setups, only the points and handedness are sent;
        // otherwise the full setup is passed.
        if (_controller != null && _controller.PointSetups != null)
        {
            _controller.SetupUpdated(listPoint, isLefty);
        }
        else if (_controller != null)
        {
            _controller.SetupCompleted(shotsPerPoint, bestShots, gap, tolerance, isLefty, listPoint);
        }
        
        // After applying, the point-count, shots and best-shots dropdowns are locked; the gap,
        // tolerance and club dropdowns keep their state.
        _numberOfPointsPopup.interactable = false;
        _shotsPerPointPopup.interactable = false;
        _bestShotsSelectedPopup.interactable = false;
    }

    public void OnResetButtonClicked()
    {
        ResetDefaults();
    }
    #endregion
    #endregion
}
