/*
 * Shows a timed "upgrade required" or "hardware required" window placed at a calling UI element,
 * and hides it when its countdown runs out. When no header or message is passed, the text depends
 * on whether SecurityWrapperService reports a connected unit. Update must be called every frame to
 * count down, and Hide sets _isHidden so that Update stops hiding the window again.
 */
using System;
using Security;
using UnityEngine;

[Serializable]
public class UpgradeRequiredWindowData
{
    public UpgradeRequiredWindowUI Ui;

    private float _delayTime;
    private bool _isHidden;

    private const string DefaultDisconnectedHeader = "HARDWARE REQUIRED";
    private const string DefaultDisconnectedMessage = "Please Connect Your DalviRel Unit";
    private const string DefaultConnectedHeader = "UPGRADE REQUIRED";
    private const string DefaultConnectedMessage = "You must upgrade to the Premium Package in order to access this area of the software.";

    public void Show(GameObject callerObject, string header = null, string message = null, float delay = 3f)
    {
        _isHidden = false;

        if (header != null)
        {
            Ui.Header.text = header;
        }
        else if(SecurityWrapperService.Instance.IsConnected)
        {
            Ui.Header.text = DefaultConnectedHeader;
        }
        else
        {
            Ui.Header.text = DefaultDisconnectedHeader;
        }

        if (message != null)
        {
            Ui.WarningText.text = message;
        }
        else if (SecurityWrapperService.Instance.IsConnected)
        {
            Ui.WarningText.text = DefaultConnectedMessage;
        }
        else
        {
            Ui.WarningText.text = DefaultDisconnectedMessage;
        }


        // Only a non-null caller makes the window visible; without one the text changes, but the
        // window stays in whatever state it was.
        if (callerObject != null)
        {
            var toolTipWindowOrigin = callerObject.transform.position;
            RectTransform rectTransform = callerObject.transform as RectTransform;
            if (rectTransform != null)
            {
                // For a RectTransform, the centre of its rect is converted to world space, so the
                // window lines up with the element's middle instead of its pivot.
                toolTipWindowOrigin = rectTransform.TransformPoint(rectTransform.rect.center);
            }

            Ui.Root.SetActive(true);
            Ui.Origin.position = toolTipWindowOrigin;
        }

        // A delay of zero or less keeps the previous countdown, which after a Hide is already
        // negative.
        if (delay > 0f)
        {
            _delayTime = delay;
        }
    }

    public void Hide()
    {
        _isHidden = true;
        Ui.Root.SetActive(false);
        // While hidden, the origin is reset to the world origin.
        Ui.Origin.position = Vector3.zero;
        _delayTime = -0.1f;
    }

    public void Update()
    {
        _delayTime -= Time.deltaTime;
        if (_delayTime < 0 && !_isHidden )
        {
            Hide();
        }
    }
}
