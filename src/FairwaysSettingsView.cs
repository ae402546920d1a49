using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fairways settings and performance panel: fairway width (easy, medium, hard), variant (bent
/// left, straight, bent right) and, for a bent fairway, the corner distance. It keeps the last
/// chosen field and distance in PlayerPrefs.
/// </summary>
public class FairwaysSettingsView : MonoBehaviour
{
    private const string SelectedFieldKey = "FairwaysSelectedFieldSettings";
    private const string DistanceKey = "FairwaysLastUsedDistanceSettings";

    /// <summary>
    /// Corner distance of a bent fairway, in yards.
    /// </summary>
    private const int DefaultDistance = 200;
    private const int MinDistance = 150;
    private const int MaxDistance = 250;

    [SerializeField]
    private PracticeAreaSettingsView _practiceArea;

    [Header("Top Toggles")]
    [SerializeField]
    private Toggle _settingsToggle;
    [SerializeField]
    private Toggle _performanceToggle;

    [Header("Width Toggles")]
    [SerializeField]
    private Toggle _easyWidthToggle;
    [SerializeField]
    private Toggle _mediumWidthToggle;
    [SerializeField]
    private Toggle _hardWidthToggle;

    [Header("Variant Toggles")]
    [SerializeField]
    private Toggle _variant1Toggle;
    [SerializeField]
    private Toggle _variant2Toggle;
    [SerializeField]
    private Toggle _variant3Toggle;

    [Header("Corner Distance")]
    [SerializeField]
    private DistanceSelectionDropdown _distanceDropdown;

    [Header("Performance View")]
    [SerializeField]
    private GameObject _performanceContent;
    [SerializeField]
    private GameObject _settingsContent;

    private IPracticeAreaController _controller;

    public void Setup(IPracticeAreaController controller)
    {
        _controller = controller;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _settingsToggle.isOn = true;
        _settingsContent.SetActive(true);
        LoadLastUsedField();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        _settingsContent.SetActive(false);
        _performanceContent.SetActive(false);
    }

    /// <summary>
    /// A missing key gives the easy, left-bending fairway at 200 yards.
    /// </summary>
    private void LoadLastUsedField()
    {
        var fieldType = (PracticeAreaFieldType)Enum.Parse(typeof(PracticeAreaFieldType), PlayerPrefs.GetString(SelectedFieldKey, PracticeAreaFieldType.Easy1.ToString()));
        var fieldIdx = fieldType.ToIndex();

        // Three fields per width, in the order easy, medium, hard, each as variants 1 to 3.
        switch (fieldIdx / 3)
        {
            case 0:
                _easyWidthToggle.isOn = true;
                break;
            case 1:
                _mediumWidthToggle.isOn = true;
                break;
            default:
                _hardWidthToggle.isOn = true;
                break;
        }
        switch (fieldIdx % 3)
        {
            case 0:
                _variant1Toggle.isOn = true;
                break;
            case 1:
                _variant2Toggle.isOn = true;
                break;
            default:
                _variant3Toggle.isOn = true;
                break;
        }

        var distance = PlayerPrefs.GetFloat(DistanceKey, DefaultDistance);
        _distanceDropdown.Setup(ToDisplayUnits(distance), ToDisplayUnits(MinDistance), ToDisplayUnits(MaxDistance));
        _distanceDropdown.OnDistanceValueChanged();
        VariantClicked();
    }

    private static int ToDisplayUnits(float yards)
    {
        return Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(yards));
    }

    /// <summary>
    /// A straight fairway has no corner, so its distance can't be chosen.
    /// </summary>
    public void VariantClicked()
    {
        _distanceDropdown.SetInteractable(!_variant2Toggle.isOn);
    }

    /// <summary>
    /// The dropdown reads in the unit shown; the distance is saved and passed on in yards. A
    /// straight fairway is passed with distance 0.
    /// </summary>
    public void Apply()
    {
        PracticeAreaFieldType currentFieldType = GetCurrentFieldType();
        float value = _distanceDropdown.Value;
        float yards = UnitsConverter.Instance.IsMetricsEnabled ? UnitsConverter.Instance.ConvertToYards(value) : value;
        PlayerPrefs.SetString(SelectedFieldKey, currentFieldType.ToString());
        PlayerPrefs.SetFloat(DistanceKey, yards);
        FairwaysSettings settings = new FairwaysSettings
        {
            FieldType = currentFieldType
        };
        settings.Distance = settings.Angle == 0f ? 0f : yards;
        _controller.ApplyFairwaysSettings(settings);
    }

    public void BackClicked()
    {
        _practiceArea.BackButtonClick();
    }

    /// <summary>
    /// The width toggles are checked easy, medium, hard and the variant toggles 1, 2, 3; the first
    /// one on wins, and with none on the last one is taken.
    /// </summary>
    private PracticeAreaFieldType GetCurrentFieldType()
    {
        int widthIdx = _easyWidthToggle.isOn ? 0 : _mediumWidthToggle.isOn ? 1 : 2;
        int variantIdx = _variant1Toggle.isOn ? 0 : _variant2Toggle.isOn ? 1 : 2;
        return (widthIdx * 3 + variantIdx).FromIndexToPracticeAreaField();
    }

    /// <summary>
    /// Toggle callbacks also fire when a toggle turns off, so only the toggle turning on switches
    /// the panel.
    /// </summary>
    public void SettingsClicked()
    {
        if (_settingsToggle.isOn)
        {
            SetSettingsActive(true);
        }
    }

    public void PerformanceClicked()
    {
        if (_performanceToggle.isOn)
        {
            // The performance table is kept for logged-in users only.
            if (!LoginManager.IsUserLoggedIn)
            {
                return;
            }
            UpdatePerformance();
            SetSettingsActive(false);
        }
    }

    private void SetSettingsActive(bool status)
    {
        _settingsContent.SetActive(status);
        _performanceContent.SetActive(!status);
    }

    private void UpdatePerformance()
    {
        List<PerformanceData> perfomanceList = _controller.GetPerfomanceList();
        PerformanceView performanceView = _performanceContent.GetComponent<PerformanceView>();
        // The en-US culture keeps the weekday and month names in English, whatever the device
        // locale is.
        performanceView.UpdatePerformance(perfomanceList, string.Format("PRACTICE: {0}", DateTime.Now.ToString("dddd, MMM dd", CultureInfo.CreateSpecificCulture("en-US"))));
    }
}
