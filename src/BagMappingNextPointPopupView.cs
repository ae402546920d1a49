/*
 * Shows the "next club" popup between clubs in a bag-mapping session and counts down before moving
 * on by itself. Create loads the prefab from Resources and places it under the object tagged
 * MainCanvas. Show stores the controller, fills the labels and club image, activates the popup and
 * starts a ten-second countdown coroutine. Each of the three buttons, and the end of the
 * countdown, hides the popup and then calls NextPoint, RedoPoint or RedoShot on the controller, so
 * Show must run before any of them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BagMappingNextPointPopupView : MonoBehaviour
{
    [SerializeField]
    private Text _numberOfPointLabel;
    [SerializeField]
    private Text _clubHeader;
    [SerializeField]
    private Text _clubNameLabel;
    [SerializeField]
    private Text _timerLabel;
    [SerializeField]
    private Image _clubImage;

    [SerializeField]
    private Button _proceedButton;
    [SerializeField]
    private Button _redoPrevPointButton;
    [SerializeField]
    private Button _returnToPrevShotButton;

    public const string PathToPrefab = "Prefabs/BagMapping/BagMappingNextClubPopup";
    private const int DefaultTimeInterval = 10;

    private IGameImprovementGameType _controller;

    void Start ()
	{
	    // Listeners are added once, when Unity first runs Start, so a popup shown and hidden many
	    // times keeps one listener per button.
	    _proceedButton.onClick.AddListener(OnProceedButtonClick);
	    _redoPrevPointButton.onClick.AddListener(OnRedoPrevTargetButtonClick);
	    _returnToPrevShotButton.onClick.AddListener(OnReturnToPrevShotButtonClick);
    }

    /// <summary>
    /// Throws if the prefab is missing or lacks this component; it also relies on an object tagged
    /// MainCanvas being present in the scene.
    /// </summary>
    public static BagMappingNextPointPopupView Create()
    {
        GameObject go = Resources.Load<GameObject>(PathToPrefab);

        if (go == null)
        {
            throw new Exception("There is no prefab for path: " + PathToPrefab);
        }

        GameObject parent = GameObject.FindGameObjectWithTag("MainCanvas");
        GameObject inst = Instantiate(go, parent.transform);
        var view = inst.GetComponent<BagMappingNextPointPopupView>();
        if (view == null)
        {
            throw new Exception("BagMappingNextPointPopupView not attached to created GameObject");
        }

        return view;
    }

    public void Show(IGameImprovementGameType controller, BagMappingPointSetup setup, int pointNumber, int maxPoints)
    {
        _controller = controller;

        // A repeated Show while the popup is still visible stops the running countdown, so only
        // one timer updates the label and triggers the automatic proceed.
        if (gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
        }

        // For point 3 of 14 the header reads "NEXT UP: CLUB 3 OF 14".
        _clubHeader.text = $"NEXT UP: CLUB {pointNumber.ToString()} OF {maxPoints.ToString()}";
        _numberOfPointLabel.text = $"CLUB #{pointNumber.ToString()}";
        _clubNameLabel.text = setup.ClubName;
        // The sprite path is "_Textures/clubs/" plus the name from Club.GetClubHighresSpriteName;
        // if no sprite is found, Resources.Load returns null and the image is left without a
        // sprite.
        _clubImage.sprite = Resources.Load<Sprite>("_Textures/clubs/" + Club.GetClubHighresSpriteName(setup.ClubName));

        // The object must be active before StartCoroutine, because Unity cannot start a coroutine
        // on an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(StartTimer());
    }

    public void Hide()
    {
        // Stopping the countdown first keeps a hidden popup from later firing the automatic
        // proceed.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private void OnProceedButtonClick()
    {
        // Hiding runs before the controller call, so a Show triggered from inside NextPoint is not
        // undone straight away; the same order is used by the other two handlers.
        Hide();
        _controller.NextPoint();
    }

    private void OnRedoPrevTargetButtonClick()
    {
        Hide();
        _controller.RedoPoint();
    }

    private void OnReturnToPrevShotButtonClick()
    {
        Hide();
        _controller.RedoShot();
    }

    /// <summary>
    /// Counts down using Time.time, which follows Time.timeScale, so a paused time scale also
    /// freezes the countdown. The label shows the seconds left, rounded with F0: after 2.4 s it
    /// shows ":8", and the first frame shows ":10".
    /// </summary>
    private IEnumerator StartTimer()
    {
        float startTime = Time.time;
        float timePassed = 0.0f;
        while (timePassed < DefaultTimeInterval)
        {
            timePassed = Time.time - startTime;
            _timerLabel.text = $":{(DefaultTimeInterval - timePassed).ToString("F0")}";
            yield return null;
        }

        // The countdown ends once at least ten seconds have passed, and then it acts exactly like
        // a click on the proceed button.
        if (gameObject.activeInHierarchy)
        {
            OnProceedButtonClick();
        }
    }
}
