using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of the evaluation-period window; EvaluationPeriodWindowData drives it.
/// </summary>
[Serializable]
public class EvaluationPeriodWindowUI : MonoBehaviour
{
	public GameObject Root { get; set; }

	public Text Header;

	public Text WarningText;

	public Button RegisterDeviceButton;

	public Button BackgroundButton;
}
