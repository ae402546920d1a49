/*
 * Popup that announces the next club and swing and counts down ten seconds before proceeding on
 * its own. Create loads the prefab from Resources under the MainCanvas object, and Show fills the
 * labels and restarts the timer. Each button first hides the popup, which stops the timer, and
 * then asks the controller to go to the next point, redo the point or redo the shot.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WedgeMatrixNextPointPopupView : MonoBehaviour {
	public const string PathToPrefab = "Prefabs/WedgeMatrix/WedgeMatrixNextClubPopup";

	private const int DefaultTimeInterval = 10;

	[SerializeField] private Text _numberOfPointLabel;

	[SerializeField] private Text _clubHeader;
	[SerializeField] private Text _clubNameLabel;
	[SerializeField] private Text _timerLabel;
	[SerializeField] private Image _clubImage;

	[SerializeField] private Text _swingTypeHeader;
	[SerializeField] private Text _pitchType;
	[SerializeField] private Image _swingTypeFill;

	[SerializeField] private Button _proceedButton;
	[SerializeField] private Button _redoPrevPointButton;
	[SerializeField] private Button _returnToPrevShotButton;

	private IGameImprovementGameType _controller;
	
	/// <summary>
	/// Listeners are added once here, so repeated Show calls don't stack them.
	/// </summary>
	private void Start() {
		_proceedButton.onClick.AddListener(OnProceedButtonClick);
		_redoPrevPointButton.onClick.AddListener(OnRedoPrevTargetButtonClick);
		_returnToPrevShotButton.onClick.AddListener(OnReturnToPrevShotButtonClick);
	}

	/// <summary>
	/// Throws if the prefab is missing from Resources or lacks this component.
	/// </summary>
	public static WedgeMatrixNextPointPopupView Create() {
		GameObject pathPrefab = Resources.Load<GameObject>(PathToPrefab);
		if (pathPrefab == null) {
			throw new System.Exception($"There is no prefab for path: {PathToPrefab}");
		}

		GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
		WedgeMatrixNextPointPopupView bagMappingGamePopupView = Instantiate(pathPrefab, mainCanvas.transform).GetComponent<WedgeMatrixNextPointPopupView>();

		if (bagMappingGamePopupView == null) {
			throw new System.Exception("BagMappingNextPointPopupView not attached to created GameObject");
		}

		return bagMappingGamePopupView;
	}

	public void Show(IGameImprovementGameType controller, WedgeMatrixPointSetup setup, int pointNumber, int maxPoints, SwingTypes swingType) {	
		_controller = controller;
		// Stops an earlier countdown so that it doesn't run alongside the new one.
		if (gameObject.activeInHierarchy) {
			StopAllCoroutines();
		}
		// The swing number is the enum index plus one, so index 2 shows SWING 3.
		_clubHeader.text = $"NEXT UP: CLUB {pointNumber.ToString()} - SWING {(int)swingType + 1}";
		
		_numberOfPointLabel.text = $"CLUB #{pointNumber.ToString()}";

		_clubNameLabel.text = setup.ClubName;
		_clubImage.sprite = Resources.Load<Sprite>("_Textures/clubs/" + Club.GetClubHighresSpriteName(setup.ClubName));

		// Quarter swings show the pitch label in place of the swing-type header.
		_swingTypeHeader.gameObject.SetActive(swingType != SwingTypes.OneQuarter);
		_pitchType.gameObject.SetActive(swingType == SwingTypes.OneQuarter);
		_swingTypeHeader.text = swingType.GetSwingTypeString();
		// The fill grows in quarters: index 0 gives 0.25 and index 3 gives 1.
		_swingTypeFill.fillAmount = ((int)swingType + 1) / 4F;
		_swingTypeFill.color = swingType.GetSwingTypeColor();

		gameObject.SetActive(true);
		StartCoroutine(StartTimer());
	}

	public void Hide() {
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	public void ShowButtons(bool showRedoShotButton, bool showRedoPointButton, bool showProceedButton) {
		_returnToPrevShotButton.gameObject.SetActive(showRedoShotButton);
		_redoPrevPointButton.gameObject.SetActive(showRedoPointButton);
		_proceedButton.gameObject.SetActive(showProceedButton);
	}

	private void OnProceedButtonClick() {
		Hide();
		_controller.NextPoint();
	}

	private void OnRedoPrevTargetButtonClick() {
		Hide();
		_controller.RedoPoint();
	}

	private void OnReturnToPrevShotButtonClick() {
		Hide();
		_controller.RedoShot();
	}

	/// <summary>
	/// Counts down from 10 each frame. F0 rounds, so after 0.4 s the label shows :10 and after 9.6
	/// s it shows :0. When time runs out and the popup is still shown, it proceeds as if the button
	/// had been pressed.
	/// </summary>
	private IEnumerator StartTimer() {
		float startTime = Time.time;
		float timePassed = 0;
		while (timePassed < DefaultTimeInterval) {
			timePassed = (Time.time - startTime);
			_timerLabel.text = $":{DefaultTimeInterval - timePassed:F0}";
			yield return null;
		}

		if (gameObject.activeInHierarchy) {
			OnProceedButtonClick();
		}
	}
}
