/*
 * Panel that shows the current club, swing and shot count, with replay and delete buttons whose
 * click events are exposed for the game to subscribe to. Create instantiates the prefab under the
 * MainCanvas object.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WedgeMatrixPointInfoView : MonoBehaviour
{
	private const string PathToPrefab = "Prefabs/WedgeMatrix/WMTargetInfo";

	[SerializeField] private Text _pointInfoLine;
	[SerializeField] private Text _swinginfoLine;
	[SerializeField] private Text _shotNumberLine;
	[SerializeField] private Image _swingTypeFill;
	[SerializeField] private Button _replayButton;
	[SerializeField] private Button  _deleteButton;

	public static WedgeMatrixPointInfoView Create() {
		GameObject pathPrefab = Resources.Load<GameObject>(PathToPrefab);
		if (pathPrefab == null) {
			throw new System.Exception($"Error during loading {PathToPrefab}");
		}

		Transform mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas").transform;
		WedgeMatrixPointInfoView bagMappingPointInfoView = Instantiate(pathPrefab, mainCanvas).GetComponent<WedgeMatrixPointInfoView>();
		return bagMappingPointInfoView;
	}

	/// <summary>
	/// Exposes the buttons' own events, so listeners added here fire on click.
	/// </summary>
	public UnityEvent OnReplayButtonClick => _replayButton.onClick;
	public UnityEvent OnDeleteButtonClick => _deleteButton.onClick;

	/// <summary>
	/// Replay and delete always appear or hide together.
	/// </summary>
	public void ShowButtons(bool show) {
		_replayButton.gameObject.SetActive(show);
		_deleteButton.gameObject.SetActive(show);
	}

	/// <summary>
	/// For example, the second of five clubs on swing index 2, shot 4 of 10, shows CLUB 2 OF 5,
	/// SWING 3 OF 4: with a three-quarter fill, and SHOT 4 OF 10.
	/// </summary>
	public void UpdateInfo(int currentPointNumber, int maxPointsNumber, SwingTypes curSwing, int shotNumber, int maxShots, string clubName) {
		_pointInfoLine.text = $"CLUB {currentPointNumber} OF {maxPointsNumber}: {clubName}";
		_swinginfoLine.text = $"SWING {((int)curSwing) + 1} OF 4:";
		_swingTypeFill.fillAmount = ((int)curSwing + 1) / 4F;
		_swingTypeFill.color = curSwing.GetSwingTypeColor();
		_shotNumberLine.text = $"SHOT {shotNumber} OF {maxShots}";
	}
}
