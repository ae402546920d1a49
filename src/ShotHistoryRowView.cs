using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a club group in the shot-history table: a shot's figures, or the group's average.
/// Clicking the row selects or deselects it, and each change is reported to the graph tab.
/// </summary>
public class ShotHistoryRowView : MonoBehaviour
{
    public const string AvgShotNumber = "AVG";

    [SerializeField] private Button _selectButton;
    [SerializeField] private Image _selectionImage;
    [SerializeField] private Color _selectedColor = new Color32(138, 196, 0, 255);
    [SerializeField] private Color _deselectedColor = Color.clear;

    [Header("Distance")]
    [SerializeField] private Text _carry;
    [SerializeField] private Text _roll;
    [SerializeField] private Text _total;
    [SerializeField] private Text _offline;

    [Header("Ball")]
    [SerializeField] private Text _ballSpeed;
    [SerializeField] private Text _launchAngle;
    [SerializeField] private Text _sideAngle;
    [SerializeField] private Text _backSpin;
    [SerializeField] private Text _sideSpin;
    [SerializeField] private Text _spinAxis;
    [SerializeField] private Text _totalSpin;
    [SerializeField] private Text _height;
    [SerializeField] private Text _descentAngle;
    [SerializeField] private Text _flightTime;

    [Header("Club")]
    [SerializeField] private Text _clubSpeed;
    [SerializeField] private Text _smashFactor;
    [SerializeField] private Text _attackAngle;
    [SerializeField] private Text _dynamicLoft;
    [SerializeField] private Text _swingPath;
    [SerializeField] private Text _faceToPath;

    private IShotHistoryTableView _tableView;

    /// <summary>
    /// The row's shot; for the average row, the group's first shot (it carries the group's club,
    /// swing and colour).
    /// </summary>
    public TFlightData FlightData { get; private set; }

    public bool IsAvg { get; private set; }

    /// <summary>
    /// The 1-based shot number within the group, or "AVG".
    /// </summary>
    public string ShotNumber { get; private set; }

    public bool IsSelected { get; private set; }

    private void Awake()
    {
        _selectButton.onClick.AddListener(OnRowClick);
    }

    public void InitItem(IShotHistoryTableView tableView, TFlightData flightData, int shotNumber)
    {
        _tableView = tableView;
        FlightData = flightData;
        IsAvg = false;
        ShotNumber = shotNumber.ToString();
        gameObject.name = "Shot" + ShotNumber;
        SetValues(AvgShotsData.Get(new List<TFlightData> { flightData }));
        UpdateSelectionView();
    }

    public void InitAvgItem(IShotHistoryTableView tableView, List<TFlightData> flights)
    {
        _tableView = tableView;
        FlightData = flights.Count > 0 ? flights[0] : null;
        IsAvg = true;
        ShotNumber = AvgShotNumber;
        SetValues(AvgShotsData.Get(flights));
        UpdateSelectionView();
    }

    public void SelectRow()
    {
        if (IsSelected)
        {
            return;
        }

        IsSelected = true;
        UpdateSelectionView();
        _tableView.GraphView.OnShotSelected(true, this);
    }

    public void DeselectRow()
    {
        if (!IsSelected)
        {
            return;
        }

        IsSelected = false;
        UpdateSelectionView();
        _tableView.GraphView.OnShotSelected(false, this);
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    /// <summary>
    /// Takes the row out of the table. The shot itself has already been removed through the
    /// table, which rebuilds the history (graph included) from what is left.
    /// </summary>
    public void DeleteShot()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The cell texts in column order (distance, ball, club), as the table and the PDF export show
    /// them. Offline, side angle and side spin read "L" or "R" for their side.
    /// </summary>
    public static string[] GetCellValues(AvgShotsData data)
    {
        return new[]
        {
            data.carryAvg.ToString(),
            data.rollAvg.ToString(),
            (data.carryAvg + data.rollAvg).ToString(),
            GetSideString(data.offlineAvg, "F0"),
            data.ballSpdAvg.ToString(),
            data.launchAngleAvg.ToString("F1"),
            GetSideString(data.sideAngleAvg, "F1"),
            data.backSpinAvg.ToString(),
            GetSideString(data.sideSpinAvg, "F0"),
            data.spinAxisAvg.ToString(),
            data.totalSpinAvg.ToString(),
            data.heightAvg.ToString(),
            data.descentAvg.ToString(),
            data.flightAvg.ToString("F1"),
            data.clubSpdAvg.ToString(),
            data.ptiAvg.ToString("F2"),
            data.attackAngleAvg.ToString("F1"),
            data.dynamicLoftAvg.ToString("F1"),
            data.swingPathAvg.ToString("F1"),
            data.faceToPathAvg.ToString("F1"),
        };
    }

    /// <summary>
    /// The magnitude followed by "L" (negative) or "R" (positive); zero has no side.
    /// </summary>
    private static string GetSideString(float value, string format)
    {
        string magnitude = Mathf.Abs(value).ToString(format);
        if (value < 0)
        {
            return magnitude + " L";
        }

        return value > 0 ? magnitude + " R" : magnitude;
    }

    private void SetValues(AvgShotsData data)
    {
        var texts = new[]
        {
            _carry, _roll, _total, _offline,
            _ballSpeed, _launchAngle, _sideAngle, _backSpin, _sideSpin, _spinAxis, _totalSpin, _height, _descentAngle, _flightTime,
            _clubSpeed, _smashFactor, _attackAngle, _dynamicLoft, _swingPath, _faceToPath,
        };

        var values = GetCellValues(data);
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = values[i];
        }
    }

    private void OnRowClick()
    {
        if (IsSelected)
        {
            DeselectRow();
        }
        else
        {
            SelectRow();
        }
    }

    private void UpdateSelectionView()
    {
        _selectionImage.color = IsSelected ? _selectedColor : _deselectedColor;
    }
}
