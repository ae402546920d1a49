using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairing instructions for the SkyPro club sensor. Confirming reports true through the registered
/// callback (the club data view then starts the sensor service); closing just hides the view.
/// </summary>
public class SkyProInstructionsView : MonoBehaviour
{
    [SerializeField] private Button _enableButton;
    [SerializeField] private Button _closeButton;
    [SerializeField] private GameObject _readyStatus;

    private Action<bool> _onEnableChanged;

    private void Awake()
    {
        _enableButton.onClick.AddListener(OnEnableButtonClick);
        _closeButton.onClick.AddListener(OnCloseButtonClick);
    }

    public void RegisterDalviRelEnablingCallback(Action<bool> onEnableChanged)
    {
        _onEnableChanged = onEnableChanged;
    }

    /// <summary>
    /// Shows whether the sensor is connected and ready to read swings.
    /// </summary>
    public void SetReadyStatus(bool ready)
    {
        _readyStatus.SetActive(ready);
    }

    private void OnEnableButtonClick()
    {
        gameObject.SetActive(false);
        _onEnableChanged?.Invoke(true);
    }

    private void OnCloseButtonClick()
    {
        gameObject.SetActive(false);
    }
}
