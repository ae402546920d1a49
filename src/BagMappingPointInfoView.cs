/*
 * Places an info panel under the object tagged MainCanvas that shows the current club and shot
 * progress, with replay and delete buttons whose click events callers subscribe to directly.
 * ShowButtons shows or hides both buttons together.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BagMappingPointInfoView : MonoBehaviour
{
    [SerializeField]
    private Text _pointInfoLine;
    [SerializeField]
    private Text _shotNumberLine;
    [SerializeField]
    private Button _replayButton;
    [SerializeField]
    private Button _deleteButton;

    private const string PathToPrefab = "Prefabs/BagMapping/BMTargetInfo";

    /// <summary>
    /// If the prefab loads but lacks this component, GetComponent returns null and that null is
    /// returned to the caller.
    /// </summary>
    public static BagMappingPointInfoView Create()
	{
	    GameObject go = Resources.Load<GameObject>(PathToPrefab);
        if (go == null)
	    {
	        throw new Exception($"Error during loading {PathToPrefab}");
	    }

	    Transform parent = GameObject.FindGameObjectWithTag("MainCanvas").transform;
	    GameObject inst = Instantiate(go, parent);
	    BagMappingPointInfoView view = inst.GetComponent<BagMappingPointInfoView>();
	    return view;
	}

    /// <summary>
    /// Returns the button's own onClick event, so listeners added through it stay on the button
    /// itself.
    /// </summary>
    public UnityEvent OnReplayButtonClick => _replayButton.onClick;

    public UnityEvent OnDeleteButtonClick => _deleteButton.onClick;
    
    public void ShowButtons(bool show)
    {
        _replayButton.gameObject.SetActive(show);
        _deleteButton.gameObject.SetActive(show);
    }

    public void UpdateInfo(int currentPointNumber, int maxPointsNumber, int shotNumber, int maxShots, string clubName)
    {
        // For example, "CLUB 2 OF 14: 7 Iron" and "SHOT 3 OF 5".
        _pointInfoLine.text = $"CLUB {currentPointNumber} OF {maxPointsNumber}: {clubName}";
        _shotNumberLine.text = $"SHOT {shotNumber} OF {maxShots}";
    }
}
