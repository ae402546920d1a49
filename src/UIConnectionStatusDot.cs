/*
 * Shows connection status as a text label with a spinner beside it, overriding the four state
 * hooks of UIConnectionStatusBase. Discovering and license checking show the spinner in a state
 * color and move it to a fixed offset. Not connected hides the spinner and colors the label red.
 * Connected hides the spinner, shows its label, and starts a five-second coroutine that then
 * clears the view. Disabling the object clears the label and stops all coroutines.
 */
using System.Collections;
using Security;
using UnityEngine;
using UnityEngine.UI;

public class UIConnectionStatusDot : UIConnectionStatusBase
{
    private const string connectedLabel = "CONNECTED";
    private const string disConnectedLabel = "NOT CONNECTED";
    private const string searchingLabel = "LOOKING FOR CONNECTION...";
    private const string checkingLicenseLabel = "CHECKING LICENSE FILES...";
    private const int LookingOffset = -220;
    private const int CheckingLicenseOffset = -200;
    public GameObject spinSprite;
    public Text connectionLabel;
    public RectTransform spinParentTransform;
    /// <summary>
    /// Cached once, so entering the connected state does not allocate a new wait each time.
    /// </summary>
    private readonly WaitForSeconds _disappearWait = new WaitForSeconds(5f);
    private Coroutine _disappearCoroutine;
    private Color _darkGreyColor = new Color(0.1f, 0.1f, 0.1f);
    private Color _darkRedColor = new Color(218 / 255f, 54 / 255f, 39 / 255f);

    private void Start()
    {
        SetActiveSpine(false);
        connectionLabel.text = disConnectedLabel;
    }

    private void OnDisable()
    {
        SetActiveSpine(false);
        connectionLabel.text = string.Empty;
        StopAllCoroutines();
        // Clearing the handle after StopAllCoroutines lets the state hooks skip StopCoroutine when
        // nothing is pending.
        _disappearCoroutine = null;
    }

    private void SetActiveSpine(bool active)
    {
        // Shifts the label 25 units right while the spinner shows, making room for it, and back to
        // 0 when hidden. The spinner's rotation is reset either way.
        connectionLabel.rectTransform.anchoredPosition = new Vector2(active ? 25 : 0, 0);
        spinSprite.transform.localEulerAngles = Vector3.zero;
        spinSprite.SetActive(active);
    }

    protected override void UpdateNotConnectedState()
    {
        // Cancels a pending clear from an earlier connected state, so it cannot blank this label
        // five seconds later.
        if (_disappearCoroutine != null)
            StopCoroutine(_disappearCoroutine);

        SetActiveSpine(false);
        spinSprite.GetComponent<Image>().color = _darkRedColor;
        connectionLabel.color = _darkRedColor;
        connectionLabel.text = disConnectedLabel;
    }

    protected override void UpdateDiscoveringState()
    {
        if (_disappearCoroutine != null)
            StopCoroutine(_disappearCoroutine);

        SetActiveSpine(true);
        spinSprite.GetComponent<Image>().color = new Color(168 / 255f, 1, 30 / 255f);
        spinParentTransform.anchoredPosition = new Vector2(LookingOffset, 0);
        connectionLabel.color = _darkGreyColor;
        connectionLabel.text = searchingLabel;
    }

    protected override void UpdateLicenseCheckingState()
    {
        if (_disappearCoroutine != null)
            StopCoroutine(_disappearCoroutine);

        SetActiveSpine(true);
        spinSprite.GetComponent<Image>().color = Color.yellow;
        spinParentTransform.anchoredPosition = new Vector2(CheckingLicenseOffset, 0);
        connectionLabel.color = _darkGreyColor;
        connectionLabel.text = checkingLicenseLabel;
    }

    protected override void UpdateConnectedState()
    {
        SetActiveSpine(false);
        connectionLabel.color = _darkGreyColor;
        connectionLabel.text = connectedLabel;
        // After five seconds DisappearView blanks the label and hides the spinner, while the
        // object itself stays active.
        _disappearCoroutine = StartCoroutine(DisappearView());
    }

    private IEnumerator DisappearView()
    {
        yield return _disappearWait;
        // Calls OnDisable directly to reuse its clearing steps. Those steps also stop all
        // coroutines on this component, this one included.
        OnDisable();
    }
}
