/*
 * Results screen for a wedge matrix session: a bar chart with one row per club and four swing
 * lengths each, plus axis labels and PDF export. Data comes from a live controller or from stored
 * game data, and the controller wins when both are set. Show(true) rebuilds the axes first, which
 * fixes the chart's full-scale distance, then fills bars and labels against it. The carry toggle
 * triggers a redraw, and disabling the view resets the toggles to carry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class WedgeMatrixResultsView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/WedgeMatrix/WedgeMatrixResultsView";

    [SerializeField] private Toggle _carryToggle;
    [SerializeField] private Toggle _totalToggle;
    [SerializeField] private Button _exportButton;
    [SerializeField] private Slider _exportProgress;

    [SerializeField] private List<Text> _clubs;
    [SerializeField] private List<WMClubSwingData> _clubSwings;
    [SerializeField] private List<WMClubGraph> _clubGraphs;
    [SerializeField] private Text[] _axises;

    private IWedgeMatrixGameType _controller;
    private WedgeMatrixGameData _gameData;

    private float _maxDistance;
    private bool _inited;

    WedgeMatrixGameData GameData
    {
        get
        {
            if (_controller != null)
            {
                return _controller.GameData;
            }

            return _gameData;
        }
    }

    private readonly List<Dictionary<SwingTypes, Text>> _clubSwingsDic = new List<Dictionary<SwingTypes, Text>>();

    /// <summary>
    /// Loads the prefab from Resources and instantiates it under the object tagged MainCanvas,
    /// throwing if either the prefab or the component is missing.
    /// </summary>
    public static WedgeMatrixResultsView Create()
    {
        var prefab = Resources.Load<GameObject>(PathToPrefab);
        if (prefab == null)
        {
            throw new Exception("There is no prefab for path: " + PathToPrefab);
        }

        var canvas = GameObject.FindGameObjectWithTag("MainCanvas");

        var screen = Instantiate(prefab, canvas.transform).GetComponent<WedgeMatrixResultsView>();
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

    private void OnEnable()
    {
        _carryToggle.onValueChanged.AddListener(OnCarryChanged);
        _exportButton.onClick.AddListener(OnPdfExportClicked);
    }

    private void OnDisable()
    {
        _carryToggle.onValueChanged.RemoveListener(OnCarryChanged);
        _exportButton.onClick.RemoveListener(OnPdfExportClicked);

        Deinit();
    }

    public void Show(bool show)
    {
        if (show)
        {
            UpdateView();
        }

        gameObject.SetActive(show);
    }

    /// <summary>
    /// Unlike the game-data overload, this leaves _inited false, so a later Init runs
    /// ConvertClubSwings again and appends more rows after the first ones.
    /// </summary>
    public void Init(IWedgeMatrixGameType controller)
    {
        _controller = controller;

        ConvertClubSwings();
    }

    public void Init(WedgeMatrixGameData gameData)
    {
        _gameData = gameData;

        ConvertClubSwings();

        _inited = true;
    }

    private void OnCarryChanged(bool val)
    {
        UpdateView();
    }

    void Deinit()
    {
        _totalToggle.isOn = false; 
        _carryToggle.isOn = true;
    }

    /// <summary>
    /// Builds one map from swing type to Text per row out of the serialized swing lists, so
    /// FillMatrix can index by row and swing type. A repeated type in one row makes Dictionary.Add
    /// throw.
    /// </summary>
    private void ConvertClubSwings()
    {
        if (_inited)
        {
            return;
        }

        for (var i = 0; i < _clubSwings.Count; i++)
        {
            _clubSwingsDic.Add(new Dictionary<SwingTypes, Text>());

            for (var j = 0; j < _clubSwings[i].Swings.Count; j++)
            {
                _clubSwingsDic[i].Add(_clubSwings[i].Swings[j].Type, _clubSwings[i].Swings[j].Value);
            }
        }
    }

    private void UpdateView()
    {
        FillAxises();

        FillMatrix();
    }

    private void FillAxises()
    {
        // Picks a step, a multiple of 5, so that one more step than there are labels covers the
        // longest average. With 4 labels and a maximum of 130, 25×5=125 falls short and 30×5=150
        // fits. The labels then read 30, 60, 90 and 120, and the full scale is 150.
        var maxDistance = GameData.Points.Max(setup => setup.MaxAvgDistance(_totalToggle.isOn));

        var step = 5;

        while (step * (_axises.Length + 1) < maxDistance)
        {
            step += 5;
        }

        _maxDistance = step * (_axises.Length + 1);

        for (var i = 0; i < _axises.Length; i++)
        {
            _axises[i].text = (step * (i + 1)).ToString();
        }
    }

    private void FillMatrix()
    {
        // Row i drives _clubGraphs[i], _clubSwingsDic[i] and _clubs[i], so there must be no more
        // sorted points than entries in those lists. Relies on _maxDistance from FillAxises.
        var sortedPoints = GameData.GetSortedPoints(_totalToggle.isOn);

        for (var i = 0; i < sortedPoints.Count; i++)
        {
            var data = sortedPoints[i].GetAvgData(SwingTypes.OneQuarter);
            // A carry of 62.4 with roll 5.3 and total on gives 67.7, shown as 68, with the bar at
            // 67.7/150 ≈ 0.45.
            var dist = _totalToggle.isOn ? data.carryAvg + data.rollAvg : data.carryAvg;
            _clubGraphs[i].OneQuarterSwingSlider.value = dist / _maxDistance;
            _clubSwingsDic[i][SwingTypes.OneQuarter].text = dist.ToString("F0");

            data = sortedPoints[i].GetAvgData(SwingTypes.Half);
            dist = _totalToggle.isOn ? data.carryAvg + data.rollAvg : data.carryAvg;
            _clubGraphs[i].HalfSwingSlider.value = dist / _maxDistance;
            _clubSwingsDic[i][SwingTypes.Half].text = dist.ToString("F0");

            data = sortedPoints[i].GetAvgData(SwingTypes.ThreeQuarters);
            dist = _totalToggle.isOn ? data.carryAvg + data.rollAvg : data.carryAvg;
            _clubGraphs[i].ThreeQuartersSwingSlider.value = dist / _maxDistance;
            _clubSwingsDic[i][SwingTypes.ThreeQuarters].text = dist.ToString("F0");

            data = sortedPoints[i].GetAvgData(SwingTypes.Full);
            dist = _totalToggle.isOn ? data.carryAvg + data.rollAvg : data.carryAvg;
            _clubGraphs[i].FullSwingSlider.value = dist / _maxDistance;
            _clubSwingsDic[i][SwingTypes.Full].text = dist.ToString("F0");

            var club = _clubs[i];
            var clubName = sortedPoints[i].ClubName;
            _clubGraphs[i].ClubName.text = clubName;
            club.text = clubName;
        }
    }

    public void OnCloseButtonClicked()
    {
        // A finished game with a controller leaves through the controller's exit popup instead of
        // just hiding.
        if (_controller != null && _controller.IsGameCompleted)
        {
            _controller.ShowExitPopup();
            return;
        }

        Show(false);
    }

    private void OnPdfExportClicked()
    {
        _exportProgress.gameObject.SetActive(true);
        StartCoroutine(PdfExportProcess());
    }

    /// <summary>
    /// Progress jumps to half, waits for the export coroutine, saves the document, then shows full
    /// and hides the bar. No steps are reported in between.
    /// </summary>
    private IEnumerator PdfExportProcess()
    {
        UpdateExportProgress(0.5f);

        var exportController = new WmPdfExportController();
        yield return StartCoroutine(exportController.ExportGameData(GameData, _totalToggle.isOn));
        exportController.SaveFinalDocument();

        UpdateExportProgress(1f);

        FinishExport();
    }

    private void UpdateExportProgress(float progress)
    {
        _exportProgress.value = progress;
    }

    private void FinishExport()
    {
        _exportProgress.gameObject.SetActive(false);
    }
}
