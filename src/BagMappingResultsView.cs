/*
 * Shows bag-mapping results as numbered pages and exports them to PDF. Page 1 is the side
 * overview, page 2 the top overview, and each later page shows one sorted point; UpdateView draws
 * the page held in _currentPage, and the paging buttons move it within GetMaxPageNumber. Data
 * comes from the controller's GameData when a controller with data is set, and otherwise from the
 * game data passed to Init. The export coroutine pages through the results itself, screenshots
 * each graph once it is drawn, and hands the images to the PDF export controller in page order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BagMappingResultsView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/BagMapping/BagMappingResultsView";

    [Header("MainSection")]
    [SerializeField] private Button _prevPointButton;
    [SerializeField] private Button _nextPointButton;
    [SerializeField] private Button _exportButton;
    [SerializeField] private Text _pointDate;
    [SerializeField] private Text _pointNumberLabel;

    [Header("Content")]
    [SerializeField] private BagMappingIndividualResultsView _individualView;
    [SerializeField] private BagMappingSideFinalResultsView _sideFinalOverview;
    [SerializeField] private BagMappingTopFinalResultsView _topFinalOverview;

    [SerializeField] private Toggle _totalToggle;
    [SerializeField] private Toggle _carryToggle;

    [SerializeField] private Slider _pdfExportProgressBar;
    [SerializeField] private GameObject _blockPanel;

    /// <summary>
    /// Cached yield instructions reused by the export coroutines and the page-done poll, so the
    /// waits do not allocate each time.
    /// </summary>
    private WaitForSeconds _waitHalfOForSeconds = new WaitForSeconds(0.5f);
    private WaitForSeconds _waitOneSecond = new WaitForSeconds(1);
    /// <summary>
    /// Points and SortedPoints prefer the controller's data and fall back to _gameData, so one of
    /// the two Init calls must supply data before these are read.
    /// </summary>
    private IList<BagMappingPointSetup> Points => _controller != null && _controller.GameData != null ? _controller.GameData.Points : _gameData.Points;
    private IList<BagMappingPointSetup> SortedPoints => _controller != null && _controller.GameData != null ? _controller.GameData.SortedPoints : _gameData.SortedPoints;

    /// <summary>
    /// One-based page number: 1 is the side overview, 2 is the top overview, and 3 and up map to
    /// sorted points.
    /// </summary>
    private int _currentPage = 1;
    private IBagMappingGameType _controller;
    private BagMappingGameData _gameData;
    private BagMappingGameData GameData => _controller != null && _controller.GameData != null ? _controller.GameData : _gameData;
    /// <summary>
    /// With no controller the results are treated as a finished game, which adds the two overview
    /// pages to the page count.
    /// </summary>
    private bool IsGameCompleted => _controller == null || _controller.IsGameCompleted;
    /// <summary>
    /// Set once the current page has finished drawing; the export coroutine polls it before it
    /// captures a point page.
    /// </summary>
    private bool _pageIsDone = false;

    #region Public and private methods
    /// <summary>
    /// Loads the prefab from Resources and instantiates it under the object tagged MainCanvas; it
    /// throws if the prefab or the component is missing.
    /// </summary>
    public static BagMappingResultsView Create()
    {
        var prefabs = Resources.Load<GameObject>(PathToPrefab);
        if (prefabs == null)
        {
            throw new Exception($"There is no prefab for path: {PathToPrefab}");
        }

        var parent = GameObject.FindGameObjectWithTag("MainCanvas");
        var obj = Instantiate(prefabs, parent.transform);
        var result = obj.GetComponent<BagMappingResultsView>();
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
    /// The view listens for total/carry changes only while shown. Calls must pair, because each
    /// Show(true) adds another handler.
    /// </summary>
    public void Show(bool show)
    {
        if (show)
        {
            GameData.OnIsTotalChanged += OnIsTotalChanged;
            UpdateView();
        }
        else
        {
            GameData.OnIsTotalChanged -= OnIsTotalChanged;
        }

        gameObject.SetActive(show);
    }

    public void Init(IBagMappingGameType controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// Setting data directly also returns to page 1, so a new data set does not open on a page
    /// beyond its count.
    /// </summary>
    public void Init(BagMappingGameData gameData)
    {
        _gameData = gameData;

        ResetPageNumber();
    }

    /// <summary>
    /// Runs from OnDisable: the page goes back to 1, the toggles go back to carry, and all three
    /// content views are cleared.
    /// </summary>
    private void Deinit()
    {
        ResetPageNumber();
        _totalToggle.isOn = false;
        _carryToggle.isOn = true;

        _individualView.Deinit();
        _sideFinalOverview.Deinit();
        _topFinalOverview.Deinit();

        // The toggles' listener is already gone, so the data is set back to carry here.
        if (GameData != null)
        {
            GameData.IsTotalSelected = false;
        }
    }

    public void ResetPageNumber()
    {
        _currentPage = 1;
    }

    /// <summary>
    /// The carry listener exists only while the view is enabled, so the toggle changes in Deinit do
    /// not reach OnCarryChanged.
    /// </summary>
    private void OnEnable()
    {
        _carryToggle.onValueChanged.AddListener(OnCarryChanged);
    }

    private void Start()
    {
        _prevPointButton.onClick.AddListener(OnPrevPageClick);
        _nextPointButton.onClick.AddListener(OnNextPageClick);
        _exportButton.onClick.AddListener(OnExportButtonClick);

        // On first start, the total toggle is restored from the data.
        if (GameData != null)
        {
            _totalToggle.isOn = GameData.IsTotalSelected;
        }
    }

    private void OnDisable()
    {
        _carryToggle.onValueChanged.RemoveListener(OnCarryChanged);

        Deinit();
    }

    /// <summary>
    /// The value comes from the total toggle and not from val, so whichever toggle flips, the data
    /// follows the total toggle.
    /// </summary>
    private void OnCarryChanged(bool val)
    {
        if (GameData != null)
        {
            GameData.IsTotalSelected = _totalToggle.isOn;
        }
    }

    private void OnIsTotalChanged()
    {
        UpdateView();
    }

    private void OnNextPageClick()
    {
        // Paging stays within 1..GetMaxPageNumber(). Clearing _pageIsDone before the redraw lets
        // the export wait for the new page.
        if (Points != null && Points.Count > 0 && _currentPage < GetMaxPageNumber())
        {
            _currentPage++;

            _pageIsDone = false;

            UpdateView();
        }
    }

    private void OnPrevPageClick()
    {
        if (Points != null && Points.Count > 0 && _currentPage > 1)
        {
            _currentPage--;

            _pageIsDone = false;

            UpdateView();
        }
    }

    private void UpdateView()
    {
        // With no points, every content panel and the export button are hidden, and the individual
        // view is initialised empty with a zero index and count.
        if (Points == null)
        {
            _individualView.gameObject.SetActive(false);
            _sideFinalOverview.gameObject.SetActive(false);
            _topFinalOverview.gameObject.SetActive(false);
            _exportButton.gameObject.SetActive(false);

            _pointDate.text = string.Empty;
            _pointNumberLabel.text = string.Empty;

            _individualView.Init(null, 0, 0, false, GameData.IntendedGap, GameData.GapTolerance, null);

            return;
        }

        _exportButton.gameObject.SetActive(true);

        var maxPageNumber = GetMaxPageNumber();

        // A disabled paging button has its first child graphic greyed to 0.4; an enabled one is
        // white.
        var isValidNextPageButton = _currentPage < maxPageNumber;
        var isValidPreviousPageButton = _currentPage > 1;

        _nextPointButton.interactable = isValidNextPageButton;
        _nextPointButton.transform.GetChild(0).GetComponent<Graphic>().color = isValidNextPageButton ? Color.white : new Color(0.4f, 0.4f, 0.4f, 1);
        _prevPointButton.interactable = isValidPreviousPageButton;
        _prevPointButton.transform.GetChild(0).GetComponent<Graphic>().color = isValidPreviousPageButton ? Color.white : new Color(0.4f, 0.4f, 0.4f, 1);

        // Game start time in the current culture's long date format, upper-cased.
        _pointDate.text = GameData.GameStartTime.ToString("D").ToUpper();
        _pointNumberLabel.text = $"PAGE {_currentPage} OF {maxPageNumber}";

        // Example: 4 points in a completed game give a maximum of 6 pages. Pages 1 and 2 are the
        // overviews, and pages 3 to 6 show sorted points 0 to 3.
        switch (_currentPage)
        {
            case 1:
                ShowSideFinalOverview();
                break;
            case 2:
                ShowTopFinalOverview();
                break;
            default:
                ShowIndividualResults();
                break;
        }
    }

    private void ShowSideFinalOverview()
    {
        ShowHideTotalCarryToggles(true);

        // Overview pages mark themselves done right after Init, unlike point pages, which wait for
        // the view's callback.
        _sideFinalOverview.Init(GameData);

        _individualView.gameObject.SetActive(false);
        _topFinalOverview.gameObject.SetActive(false);
        _sideFinalOverview.gameObject.SetActive(true);

        _pageIsDone = true;
    }

    private void ShowTopFinalOverview()
    {
        ShowHideTotalCarryToggles(true);

        _topFinalOverview.Init(GameData);

        _individualView.gameObject.SetActive(false);
        _sideFinalOverview.gameObject.SetActive(false);
        _topFinalOverview.gameObject.SetActive(true);

        _pageIsDone = true;
    }

    private void ShowIndividualResults()
    {
        ShowHideTotalCarryToggles(false);

        // Page 3 gives pointIndex 1 and SortedPoints[0]. pointIndex is passed one-based along with
        // the total count, and the callback sets _pageIsDone when the view reports it has
        // finished.
        var pointIndex = _currentPage - 2;

        _individualView.Init(SortedPoints[pointIndex - 1], pointIndex, SortedPoints.Count, GameData.IsTotalSelected, GameData.IntendedGap, GameData.GapTolerance, () => { _pageIsDone = true; });

        _sideFinalOverview.gameObject.SetActive(false);
        _topFinalOverview.gameObject.SetActive(false);
        _individualView.gameObject.SetActive(true);
    }
    
    private int GetMaxPageNumber()
    {
        if (Points == null)
        {
            return 0;
        }
        // A completed game gets two extra overview pages; otherwise the page count equals the
        // point count. Example: 5 points give 7 or 5 pages.
        return IsGameCompleted ? Points.Count + 2 : Points.Count;
    }

    private void ShowHideTotalCarryToggles(bool show)
    {
        _carryToggle.gameObject.SetActive(show);
        _totalToggle.gameObject.SetActive(show);
    }

    public void OnCloseButtonClicked()
    {
        // Without a controller, or before the game is completed, closing just hides the view; a
        // completed game asks the controller for its exit popup instead.
        if (_controller == null || (_controller != null && !_controller.IsGameCompleted))
        {
            Show(false);
        }
        else
        {
            _controller.ShowExitPopup();
        }
    }

    private void OnExportButtonClick()
    {
        _pdfExportProgressBar.gameObject.SetActive(true);
        StartCoroutine(PdfExportProcess());
    }

    /// <summary>
    /// Export sequence: game data first, then one screenshot per page in page order, then the final
    /// document is saved.
    /// </summary>
    private IEnumerator PdfExportProcess()
    {
        // Steps are one for the data export, two for the overviews, one per point and one for
        // finishing. Example: 5 points give 9 steps, with progress 1/9 after the data, 2/9 and 3/9
        // for the overviews, 4/9 to 8/9 for the points, then 1.
        var stepsCount = GameData.Points.Count + 4;

        // Blocks input so the user cannot start another export or change pages while they are
        // being captured.
        _blockPanel.SetActive(true);

        var exportController = new BmPdfExportController();
        yield return StartCoroutine(exportController.ExportGameData(GameData));

        UpdateExportProgress(1f / stepsCount);

        // Rewinds to page 1 when needed and waits a second so the side overview is on screen
        // before it is captured.
        if (_currentPage != 1)
        {
            ResetPageNumber();
            UpdateView();
            yield return _waitOneSecond;
        }

        Texture2D screenshot = null;

        var canvasObj = GameObject.FindGameObjectWithTag("MainCanvas");
        var canvas = canvasObj.GetComponent<Canvas>();
        // The screenshot component is taken from the main canvas's world camera.
        var screenshotTool = canvas.worldCamera.GetComponent<WidgetScreenshotUGUI>();

        var pageNumber = 1;
        // Each image goes to the export controller with its page number. The completion callback
        // drops the texture references and unloads unused assets, and the progress bar moves to
        // the given fraction.
        Action<Texture2D, int, float> exportImageAction = (image, page, progress) =>
        {
            exportController.ExportPageImage(image, page, () =>
            {
                image = null;
                screenshot = null;
                Resources.UnloadUnusedAssets();
            });
            UpdateExportProgress(progress);
        };

        yield return StartCoroutine(MakeScreenshotOf(screenshotTool, _sideFinalOverview.GraphTransform, tex => { screenshot = tex;}));
        exportImageAction(screenshot, pageNumber++, 2f / stepsCount);

        // Page 2 is marked done as soon as it is drawn, so a fixed one-second wait is used here
        // instead of polling _pageIsDone.
        OnNextPageClick();
        yield return _waitOneSecond;

        yield return StartCoroutine(MakeScreenshotOf(screenshotTool, _topFinalOverview.GraphTransform, tex => { screenshot = tex; }));
        exportImageAction(screenshot, pageNumber++, 3f / stepsCount);

        // Point pages finish through the individual view's callback, so each capture waits for
        // _pageIsDone. One page is captured per point after the two overviews.
        for (int i = 0; i < GameData.Points.Count; i++)
        {
            OnNextPageClick();
            yield return StartCoroutine(WaitWhilePageIsDone());

            yield return StartCoroutine(MakeScreenshotOf(screenshotTool, _individualView.GraphTransform, tex => { screenshot = tex; }));
            exportImageAction(screenshot, pageNumber++, (i + 4f) / stepsCount);
        }

        // Returns the view to page 1 before the document is saved and the block panel is removed.
        ResetPageNumber();
        UpdateView();
        yield return _waitHalfOForSeconds;

        exportController.SaveFinalDocument();
        UpdateExportProgress(1f);
        FinishExport();

        _blockPanel.SetActive(false);
    }

    /// <summary>
    /// Loops until the current page's callback sets _pageIsDone, checking every half second.
    /// </summary>
    private IEnumerator WaitWhilePageIsDone()
    {
        while (!_pageIsDone)
        {
            yield return _waitHalfOForSeconds; 
        }
    }

    /// <summary>
    /// Hands the data and the gathered screenshots to the export controller's ExportGame, which
    /// hides the progress bar through FinishExport when it calls back.
    /// </summary>
    private void PdfExportProcessResultAction(BagMappingGameData gameData, Texture2D[] texture2Ds)
    {
        var controller = new BmPdfExportController();
        StartCoroutine(controller.ExportGame(gameData, texture2Ds, FinishExport));
    }

    /// <summary>
    /// Alternative export that collects every screenshot in a list and passes them with the data to
    /// processResultAction at the end, using fixed waits instead of the page-done flag.
    /// </summary>
    IEnumerator PdfExportProcess(Action<BagMappingGameData, Texture2D[]> processResultAction, Action<float> updateProgressAction)
    {
        if (_currentPage != 1)
        {
            ResetPageNumber();
            UpdateView();
            yield return new WaitForSeconds(1);
        }

        // Example: 4 points give 7 steps. The overviews report 1/7 and 2/7, the points 3/7 to 6/7,
        // then 1.
        var stepsCount = GameData.Points.Count + 3;

        Action<float> updateProgress = (f) => { updateProgressAction?.Invoke(f); };
        _blockPanel.SetActive(true);

        var graphScreenshots = new List<Texture2D>();
        // Here the screenshot component is found among the children of the first UIRoot.
        var screenshot = UIRoot.list[0].GetComponentInChildren<WidgetScreenshotUGUI>();
        yield return StartCoroutine(MakeScreenshotOf(screenshot, _sideFinalOverview.GraphTransform, tex => { graphScreenshots.Add(tex); }));
        updateProgress(1f/ stepsCount);

        OnNextPageClick();
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(MakeScreenshotOf(screenshot, _topFinalOverview.GraphTransform, tex => { graphScreenshots.Add(tex); }));
        updateProgress(2f / stepsCount);

        for (int i = 0; i < GameData.Points.Count; i++)
        {
            OnNextPageClick();
            yield return new WaitForSeconds(2);

            yield return StartCoroutine(MakeScreenshotOf(screenshot, _individualView.GraphTransform, tex => { graphScreenshots.Add(tex); }));
            updateProgress((i + 3f) / stepsCount);
        }

        ResetPageNumber();
        UpdateView();
        yield return new WaitForSeconds(0.5f);

        updateProgress(1);
        processResultAction(GameData, graphScreenshots.ToArray());

        _blockPanel.SetActive(false);
    }

    /// <summary>
    /// Turns the component's callback-based capture into a coroutine: it yields each end of frame
    /// until the callback fires, then passes on the texture.
    /// </summary>
    private IEnumerator MakeScreenshotOf(WidgetScreenshotUGUI screenshotComponent, RectTransform sourceTransform, Action<Texture2D> resultAction)
    {
        bool isComplete = false;
        Texture2D texture = null;

        screenshotComponent.MakeScreenshotOf(sourceTransform, (tex => {
            texture = tex;
            isComplete = true;
        }));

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
        _pdfExportProgressBar.gameObject.SetActive(false);
    }

    #endregion
}
