/*
 * Create loads the prefab and places it under the canvas tagged MainCanvas, Init stores a data set
 * and resets to the overview, and UpdateView draws whichever page _currentPage names. Page buttons
 * move _currentPage within 1 to GetMaxPageNumber. Export runs as a coroutine: it serializes the
 * targets, steps through every page, waits for each graph, captures it, then hands the ordered
 * captures to the PDF export controller while a progress bar advances. _gameData, _currentPage and
 * the two page views are shared by browsing and export, so export leaves the view back on page 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill-assessment results: page 1 is the overview of all targets, pages 2 onward one target
/// each. Export screenshots every page's graph, writes the chart data files and the PDF.
/// </summary>
public class SkillAssessmentPerformanceView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/SkillsAssessment/SkillAssessmentPerformanceView";

    [SerializeField] private Button _prevPageButton;
    [SerializeField] private Button _nextPageButton;
    [SerializeField] private Button _exportButton;
    [SerializeField] private Text _dateLabel;
    [SerializeField] private Text _pageNumberLabel;

    [SerializeField] private SAPerformanceOverview _overview;
    [SerializeField] private SAPerformanceIndividualView _individualView;

    [SerializeField] private Slider _pdfExportProgressBar;
    [SerializeField] private GameObject _blockPanel;

    /// <summary>
    /// One cached wait is reused for every page of the export loop.
    /// </summary>
    private WaitForSeconds _waitOneSecond = new WaitForSeconds(1);

    /// <summary>
    /// One-based page index: 1 is the overview, 2 onward map to targets 1 onward.
    /// </summary>
    private int _currentPage = 1;
    private SAGameData _gameData;
    /// <summary>
    /// Set only for a game in progress; closing the results of a finished game then asks what to
    /// do next.
    /// </summary>
    private GameImprovementBehaviour _controller;

    private IList<SkillAssessmentTargetSetup> Targets => _gameData != null ? _gameData.Targets : null;

    public static SkillAssessmentPerformanceView Create()
    {
        var prefab = Resources.Load<GameObject>(PathToPrefab);
        if (prefab == null)
        {
            throw new Exception($"There is no prefab for path: {PathToPrefab}");
        }

        // An object tagged MainCanvas must exist in the scene, and the view is parented to it.
        var parent = GameObject.FindGameObjectWithTag("MainCanvas");
        var obj = Instantiate(prefab, parent.transform);
        var result = obj.GetComponent<SkillAssessmentPerformanceView>();
        if (result == null)
        {
            throw new Exception("SkillAssessmentPerformanceView not attached to created GameObject");
        }

        return result;
    }

    public void DestroyView()
    {
        Destroy(gameObject);
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);

        if (show)
        {
            UpdateView();
        }
    }

    /// <summary>
    /// A new data set always starts on the overview page.
    /// </summary>
    public void Init(SAGameData gameData)
    {
        Init(gameData, null);
    }

    public void Init(SAGameData gameData, GameImprovementBehaviour controller)
    {
        _gameData = gameData;
        _controller = controller;
        _currentPage = 1;
        // The overview skips an Init with the data it already shows, which may have changed since.
        _overview.Deinit();

        // While inactive, drawing is left to Show(true), which calls UpdateView.
        if (gameObject.activeInHierarchy)
        {
            UpdateView();
        }
    }

    private void Start()
    {
        _prevPageButton.onClick.AddListener(OnPrevPageClick);
        _nextPageButton.onClick.AddListener(OnNextPageClick);
        _exportButton.onClick.AddListener(OnExportButtonClick);
    }

    private int GetMaxPageNumber()
    {
        // The overview plus one page per target, e.g. 3 targets give 4 pages; with no data there
        // are none.
        return Targets == null ? 0 : Targets.Count + 1;
    }

    private void OnNextPageClick()
    {
        if (_currentPage < GetMaxPageNumber())
        {
            _currentPage++;
            UpdateView();
        }
    }

    private void OnPrevPageClick()
    {
        if (_currentPage > 1)
        {
            _currentPage--;
            UpdateView();
        }
    }

    private void UpdateView()
    {
        // With no targets, both pages and the export button are hidden and the labels are emptied,
        // so an empty data set cannot start an export.
        if (Targets == null || Targets.Count == 0)
        {
            _overview.gameObject.SetActive(false);
            _individualView.gameObject.SetActive(false);
            _exportButton.gameObject.SetActive(false);
            _prevPageButton.interactable = false;
            _nextPageButton.interactable = false;

            _dateLabel.text = string.Empty;
            _pageNumberLabel.text = string.Empty;
            return;
        }

        var maxPageNumber = GetMaxPageNumber();

        _exportButton.gameObject.SetActive(true);
        _prevPageButton.interactable = _currentPage > 1;
        _nextPageButton.interactable = _currentPage < maxPageNumber;

        // "D" is the current culture's long date pattern, upper-cased for the label.
        _dateLabel.text = _gameData.GameStartTime.ToString("D").ToUpper();
        _pageNumberLabel.text = $"PAGE {_currentPage} OF {maxPageNumber}";

        if (_currentPage == 1)
        {
            _individualView.gameObject.SetActive(false);
            _overview.gameObject.SetActive(true);
            _overview.Init(_gameData);
        }
        else
        {
            // Page 2 maps to Targets[0], which is shown as target 1.
            var targetIndex = _currentPage - 2;
            _overview.gameObject.SetActive(false);
            _individualView.gameObject.SetActive(true);
            _individualView.Init(Targets[targetIndex], targetIndex + 1);
        }
    }

    public void OnCloseButtonClicked()
    {
        // Only a finished game with a controller goes to the exit popup; otherwise the view just
        // hides.
        if (_controller != null && _controller.IsGameCompleted)
        {
            _controller.ShowExitPopup();
        }
        else
        {
            Show(false);
        }
    }

    private void OnExportButtonClick()
    {
        // The bar is hidden again only by FinishExport, the PDF controller's callback.
        _pdfExportProgressBar.gameObject.SetActive(true);
        StartCoroutine(PdfExportProcess());
    }

    /// <summary>
    /// Steps are the overview, one per target and the PDF itself. The images handed to the PDF are
    /// in page order: the overview graph, then each target's graph.
    /// </summary>
    private IEnumerator PdfExportProcess()
    {
        // E.g. 3 targets give 5 steps; the page loop covers 4 of them, so the bar reaches 4/5
        // before the PDF step and FinishExport sets it full.
        var stepsCount = Targets.Count + 2;

        // The panel stays on for the whole export and is turned off only after the PDF coroutine
        // ends.
        _blockPanel.SetActive(true);

        new SAGameSerializer().Serialize(Targets);

        var canvasObj = GameObject.FindGameObjectWithTag("MainCanvas");
        var canvas = canvasObj.GetComponent<Canvas>();
        // The capture component must sit on the main canvas's world camera.
        var screenshotTool = canvas.worldCamera.GetComponent<WidgetScreenshotUGUI>();

        var screenshots = new List<Texture2D>();

        // Setting _currentPage and calling UpdateView brings each page's graph into view before it
        // is captured.
        for (int page = 1; page <= GetMaxPageNumber(); page++)
        {
            _currentPage = page;
            UpdateView();
            // Waits for the page's graph to be drawn before it is captured.
            yield return _waitOneSecond;

            var graphTransform = page == 1 ? _overview.GraphTransform : _individualView.GraphTransform;
            // The nested coroutine finishes only once the capture has been delivered, so the
            // textures are added in page order.
            yield return StartCoroutine(MakeScreenshotOf(screenshotTool, graphTransform, tex => { screenshots.Add(tex); }));

            UpdateExportProgress((float)page / stepsCount);
        }

        // Browsing resumes on the overview after the last capture.
        _currentPage = 1;
        UpdateView();

        var exportController = new SaPdfExportController();
        yield return StartCoroutine(exportController.ExportSAGame(_gameData, screenshots.ToArray(), FinishExport));

        _blockPanel.SetActive(false);
    }

    private IEnumerator MakeScreenshotOf(WidgetScreenshotUGUI screenshotComponent, RectTransform sourceTransform, Action<Texture2D> resultAction)
    {
        bool isComplete = false;
        Texture2D texture = null;

        screenshotComponent.MakeScreenshotOf(sourceTransform, (tex => {
            texture = tex;
            isComplete = true;
        }));

        // Polls once per frame end, for as long as the capture callback takes to fire.
        while (!isComplete)
        {
            yield return new WaitForEndOfFrame();
        }

        resultAction(texture);
    }

    private void UpdateExportProgress(float progress)
    {
        _pdfExportProgressBar.value = progress;
    }

    private void FinishExport()
    {
        // Sets the bar full before hiding it.
        UpdateExportProgress(1f);
        _pdfExportProgressBar.gameObject.SetActive(false);
    }
}
