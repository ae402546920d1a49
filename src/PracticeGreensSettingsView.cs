/*
 * Drives the practice greens settings panel. Show opens the settings tab and restores the last
 * complexity and field toggles from PlayerPrefs. Apply reads the toggles and distance slider,
 * stores them back, and sends a PracticeGreenSettings to the controller given in Setup. The top
 * toggles switch between the settings content and a performance view, which fills from the
 * controller only for a logged-in user. Setup must run before Apply or the performance tab is
 * used, since both call the controller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PracticeGreensSettingsView : MonoBehaviour
{
	private IPracticeAreaController _controller;

	/// <summary>
	/// Apply writes all three keys, and LoadLastUsedField reads back the last two.
	/// </summary>
	private const string DistanceKey = "TargetGreensLastUsedDistanceSettings";

	private const string FieldComplexityKey = "TargetGreensFieldComplexitySettings";

	private const string SelectedFieldKey = "TargetGreensSelectedFieldSettings";

	[SerializeField]
	private PracticeAreaSettingsView _practiceArea;

	[Header("Top Toggles")]
	[SerializeField]
	private Toggle _settingsToggle;

	[SerializeField]
	private Toggle _performanceToggle;

	[Header("Field Complexity Toggles")]
	[SerializeField]
	private Toggle _easyTargetSizeToggle;

	[SerializeField]
	private Toggle _mediumTargetSizeToggle;

	[SerializeField]
	private Toggle _hardTargetSizeToggle;

	[Header("Easy Toggles")]
	[SerializeField]
	private Toggle _easy1Toggle;

	[SerializeField]
	private Toggle _easy2Toggle;

	[SerializeField]
	private Toggle _easy3Toggle;

	[Header("Medium Toggles")]
	[SerializeField]
	private Toggle _med1Toggle;

	[SerializeField]
	private Toggle _med2Toggle;

	[SerializeField]
	private Toggle _med3Toggle;

	[Header("Hard Toggles")]
	[SerializeField]
	private Toggle _hard1Toggle;

	[SerializeField]
	private Toggle _hard2Toggle;

	[SerializeField]
	private Toggle _hard3Toggle;

	[Header("Distance Slider")]
	[SerializeField]
	private DistanceSlider distanceSlider;

	[Header("Performance View")]
	[SerializeField]
	private GameObject _performanceContent;

	[SerializeField]
	private GameObject _settingsContent;

	[Header("Dialog")]
	[SerializeField]
	private GameObject _dialog;

	public void Setup(IPracticeAreaController controller)
	{
		_controller = controller;
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
		_settingsToggle.isOn = true;
		_settingsContent.SetActive(value: true);
		LoadLastUsedField();
	}

	/// <summary>
	/// Missing keys fall back to Easy1 and Easy. Complexity and field are stored and restored
	/// separately, each on its own toggle, so the saved field need not belong to the saved
	/// complexity.
	/// </summary>
	private void LoadLastUsedField()
	{
		FieldComplexity fieldComplexity = FieldComplexity.Easy;
		PracticeAreaFieldType practiceAreaFieldType = PracticeAreaFieldType.Easy1;
		try
		{
			practiceAreaFieldType = (PracticeAreaFieldType)Enum.Parse(typeof(PracticeAreaFieldType), PlayerPrefs.GetString("TargetGreensSelectedFieldSettings", PracticeAreaFieldType.Easy1.ToString()));
			fieldComplexity = (FieldComplexity)Enum.Parse(typeof(FieldComplexity), PlayerPrefs.GetString("TargetGreensFieldComplexitySettings", FieldComplexity.Easy.ToString()));
		}
		catch (ArgumentException)
		{
			// Enum.Parse throws ArgumentException for a stored string that is neither a member
			// name nor a number. Complexity is parsed last, so it is still Easy here whichever
			// parse failed. The Easy toggle is set, the field toggle is not restored, and the
			// exception leaves Show.
			ChangeComplexityTooglesState(fieldComplexity);
			throw new Exception("Target Greens, field loaded incorrectly from PlayerPrefs");
		}
		ChangeComplexityTooglesState(fieldComplexity);
		switch (practiceAreaFieldType)
		{
		case PracticeAreaFieldType.Easy1:
			_easy1Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Easy2:
			_easy2Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Easy3:
			_easy3Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Med1:
			_med1Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Med2:
			_med2Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Med3:
			_med3Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Hard1:
			_hard1Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Hard2:
			_hard2Toggle.isOn = true;
			break;
		case PracticeAreaFieldType.Hard3:
			_hard3Toggle.isOn = true;
			break;
		}
	}

	private void ChangeComplexityTooglesState(FieldComplexity compexity)
	{
		switch (compexity)
		{
		case FieldComplexity.Easy:
			_easyTargetSizeToggle.isOn = true;
			break;
		case FieldComplexity.Medium:
			_mediumTargetSizeToggle.isOn = true;
			break;
		case FieldComplexity.Hard:
			_hardTargetSizeToggle.isOn = true;
			break;
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
		_settingsContent.SetActive(value: false);
		_performanceContent.SetActive(value: false);
	}

	public void Apply()
	{
		FieldComplexity currentComplexity = GetCurrentComplexity();
		PracticeAreaFieldType currentFieldType = GetCurrentFieldType();
		// The slider value is saved in the units the user sees. The settings, however, get yards:
		// with metric units on the value goes through ConvertToYards, and otherwise it is used
		// unchanged.
		float value = distanceSlider.value;
		PlayerPrefs.SetFloat("TargetGreensLastUsedDistanceSettings", value);
		PlayerPrefs.SetString("TargetGreensFieldComplexitySettings", currentComplexity.ToString());
		PlayerPrefs.SetString("TargetGreensSelectedFieldSettings", currentFieldType.ToString());
		PracticeGreenSettings practiceGreenSettings = new PracticeGreenSettings
		{
			FieldType = currentFieldType
		};
		practiceGreenSettings.Distance = (UnitsConverter.Instance.IsMetricsEnabled ? UnitsConverter.Instance.ConvertToYards(value) : value);
		PracticeGreenSettings settings = practiceGreenSettings;
		_controller.ApplyPracticeGreensSettings(settings);
	}

	public void BackClicked()
	{
		_practiceArea.BackButtonClick();
	}

	/// <summary>
	/// Within the selected complexity, the first and second toggles are checked in turn. The third
	/// is returned otherwise, even if it is off. With no complexity toggle on, the result is Easy1.
	/// </summary>
	private PracticeAreaFieldType GetCurrentFieldType()
	{
		if (_easyTargetSizeToggle.isOn)
		{
			return (!_easy1Toggle.isOn) ? ((!_easy2Toggle.isOn) ? PracticeAreaFieldType.Easy3 : PracticeAreaFieldType.Easy2) : PracticeAreaFieldType.Easy1;
		}
		if (_mediumTargetSizeToggle.isOn)
		{
			return (!_med1Toggle.isOn) ? ((!_med2Toggle.isOn) ? PracticeAreaFieldType.Med3 : PracticeAreaFieldType.Med2) : PracticeAreaFieldType.Med1;
		}
		if (_hardTargetSizeToggle.isOn)
		{
			return (!_hard1Toggle.isOn) ? ((!_hard2Toggle.isOn) ? PracticeAreaFieldType.Hard3 : PracticeAreaFieldType.Hard2) : PracticeAreaFieldType.Hard1;
		}
		return PracticeAreaFieldType.Easy1;
	}

	private FieldComplexity GetCurrentComplexity()
	{
		// Hard is returned whenever neither Easy nor Medium is on.
		return (!_easyTargetSizeToggle.isOn) ? ((!_mediumTargetSizeToggle.isOn) ? FieldComplexity.Hard : FieldComplexity.Medium) : FieldComplexity.Easy;
	}

	public void SettingsClicked()
	{
		// A call while the toggle is off changes nothing.
		if (_settingsToggle.isOn)
		{
			SetSettingsActive(status: true);
		}
	}

	public void PerformanceClicked()
	{
		if (_performanceToggle.isOn)
		{
			// For a user who is not logged in, the performance toggle can be on while the settings
			// content stays visible.
			if (!LoginManager.IsUserLoggedIn)
			{
				return;
			}
			UpdatePerformance();
			SetSettingsActive(status: false);
		}
	}

	private void SetSettingsActive(bool status)
	{
		_settingsContent.SetActive(status);
		_performanceContent.gameObject.SetActive(!status);
	}

	private void UpdatePerformance()
	{
		List<PerformanceData> perfomanceList = _controller.GetPerfomanceList();
		PerformanceView component = _performanceContent.GetComponent<PerformanceView>();
		// The title date shows the weekday name, the abbreviated month and a two-digit day in
		// en-US form, whatever the device culture.
		component.UpdatePerformance(perfomanceList, string.Format("PRACTICE: {0}", DateTime.Now.ToString("dddd, MMM dd", CultureInfo.CreateSpecificCulture("en-US"))));
	}
}
