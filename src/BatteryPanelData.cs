/*
 * Keeps a battery indicator in step with the security service each frame. Update fills a level bar
 * and percentage text, switches between low and good styling, raises a one-time low-battery popup
 * and picks a light or dark style. The panel hides while the service is disconnected or its
 * license is unchecked. ShowHide and IncreaseWaitTimeFor only change fields that the next Update
 * reads.
 */
using System;
using Security;
using UnityEngine;

[System.Serializable]
public class BatteryPanelData
{
    public BatteryPanelUI Ui;

    private bool _isWarningShowed = false;
    /// <summary>
    /// Seconds counted while connected. It resets to zero only when the service drops, so the grace
    /// period restarts on each reconnect.
    /// </summary>
    private float _waitTime;
    private bool _showPanel = true;

    private NumericDisplayStatic _numericDisplayStatic;
    private float _timeToCheckBattery = 5f;

    public BatteryPanelData() { }


    public void IncreaseWaitTimeFor(float addTime)
    {
        _timeToCheckBattery += addTime;
    }

    public void Update()
    {
        if (Ui == null) { return; }
        if (!SecurityWrapperService.Instance.IsConnected || !SecurityWrapperService.Instance.IsLicenseChecked)
        {
            Ui.Root.SetActive(false);
            Ui.gameObject.SetActive(false);
            _waitTime = 0f;
            return;
        }

        var batterryLevel = SecurityWrapperService.Instance.BoxBatteryPercent;

        Ui.BatteryLevel.value = batterryLevel / 100f;
        // The text is clamped for display only: 104.6 shows as "100%" and -3 as "0%", while the
        // bar gets the unclamped fraction.
        Ui.BatteryPercentage.text = Math.Max(0f, Math.Min(batterryLevel, 100f)).ToString("F0") + "%";

        _waitTime += Time.deltaTime;
        // show low battery warning
        if (_waitTime > _timeToCheckBattery && batterryLevel <= 10f)
        {
            Ui.SetLowLevelBattery();
            if (!_isWarningShowed && !SecurityWrapperService.Instance.BatteryIsCharging)
            {
                MonoSingleton<UIData>.Singleton.MenuPopupData.Show("LOW BATTERY", "The battery in your device is critically low. It is recommended you charge your device now to prevent any loss of shot data.", 0f, false);
                _isWarningShowed = true;
            }
        }
        else if (batterryLevel > 10f)
        {
            Ui.SetGoodLevelBattery();
        }

        // Rearming only above 20 rather than 10 keeps the popup from repeating while the level
        // hovers around 10. At 15 the good style returns but the flag stays set.
        if (batterryLevel > 20f)
        {
            _isWarningShowed = false;
        }

        SetTextColor();

        Ui.Charging.gameObject.SetActive(SecurityWrapperService.Instance.BatteryIsCharging);
        Ui.Root.SetActive(_showPanel);
        Ui.gameObject.SetActive(_showPanel);
    }

    public void ShowHide(bool show)
    {
        _showPanel = show;
    }

    private void SetTextColor()
    {
        // check if need to change text color
        var light = false;
        var onTop = false;

        // Outside this scene, or without a game manager, the panel always gets the dark style and
        // is not on top.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("OLD_DrivingRange_Mountain_new") && CGameManager.instance != null)
        {
            light = !CGameManager.instance.UiHolder.PauseMenuObj.activeInHierarchy ||
                CGameManager.instance.UiHolder.NumericDisplaysStatic.IsActive ||
                    (CGameManager.instance.UiHolder.ClubDataView.ContentGO.activeSelf && !CGameManager.instance.UiHolder.ClubDataView.IsSkyProInstructionsActive);

            onTop = CGameManager.instance.UiHolder.NumericDisplaysStatic.IsActive ||
                (CGameManager.instance.UiHolder.ClubDataView.ContentGO.activeSelf && !CGameManager.instance.UiHolder.ClubDataView.IsSkyProInstructionsActive);
        }

        if (light) { Ui.SetLightStyle(); } else { Ui.SetDarkStyle(); }
        Ui.MakeOnTop(onTop);
    }
}
