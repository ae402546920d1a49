/*
 * Shows the club number and current swing on the HUD and switches between a short and an extended
 * layout by playing animator states. Setup must run first, because it fetches the Animator and the
 * controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WedgeMatrixHudView : MonoBehaviour
{
	private string ShortViewState = "WMShortView";
	private string ExtendedViewState = "WMView";

	[SerializeField] private Text _pointNumberLabel;
	[SerializeField] private Text _currentSwingLabel;
	[SerializeField] private MultipleImageButton _settingsButton;

	private IWedgeMatrixGameType _controller;
	private Animator _animator;

	public void Setup(IWedgeMatrixGameType controller) {
		_controller = controller;
		_animator = GetComponent<Animator>();
	}

	public void ShowLite() {
		_animator.Play(ShortViewState);
	}

	public void ShowExtended() {
		_animator.Play(ExtendedViewState);
	}

	public void UpdatePanel(int pointNumber, int maxPoints, SwingTypes swingType) {
		_pointNumberLabel.text = String.Format("CLUB {0} OF {1}", pointNumber, maxPoints);
		// Quarter swings show the swing name alone; every other swing gets " SWING" appended.
		_currentSwingLabel.text = String.Format("{0}{1}", swingType.GetSwingTypeString(), swingType != SwingTypes.OneQuarter ? " SWING" : String.Empty);
	}

	public void BlockSettingsButton(bool block) {
		bool showButton = !block;

		_settingsButton.SetDisabled(!showButton);
	}

	/// <summary>
	/// Reopens the setup view through the controller.
	/// </summary>
	public void SetupClicked()
	{
		_controller.ShowSettings();
	}
}
