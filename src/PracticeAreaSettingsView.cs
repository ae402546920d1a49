/*
 * Handles the practice-area settings panel: the main choice between Practice Greens and Fairways,
 * the two detailed settings views, and shutting the mode down. It reaches the game only through
 * the IPracticeAreaController given in Setup, which the controller passes as itself.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PracticeAreaSettingsView : MonoBehaviour
{
    #region Hardcoded in UI string

    private const string PracticeArea = "PRACTICE AREA";

    #endregion

    [SerializeField]
    private GameObject _mainContent;
    [SerializeField]
    private PracticeGreensSettingsView _pgSettings;
    [SerializeField]
    private FairwaysSettingsView _fairwaySettings;
    [SerializeField]
    Text _header;

    private PracticeAreaHudView _hudView;
    private IPracticeAreaController _controller;

    public bool IsFairwayEnabled
    {
        get
        {
            return _controller != null && _controller.IsFairwaysTurnedOn;
        }
    }

    public bool IsPracticeGreenEnabled
    {
        get
        {
            return _controller != null && _controller.IsPracticeGreensTurnedOn;
        }
    }

    public void Setup(IPracticeAreaController controller)
    {
        _hudView = CGameManager.instance.UiHolder.PracticeAreaHudView;
        _controller = controller;
    }

    /// <summary>
    /// Showing stamps the header with today's date in US English, as weekday, short month and
    /// two-digit day; hiding tells the controller, which recolours the HUD button if a mode is on.
    /// </summary>
    public void Show(bool show)
    {
        gameObject.SetActive(show);

        if (show)
        {
            _header.text = string.Format("PRACTICE: {0}", DateTime.Now.ToString("dddd, MMM dd", CultureInfo.CreateSpecificCulture("en-US")));
        }

        if (!show && _controller != null)
        {
            _controller.OnHideSettings();
        }
    }

    public void ShutDownGame()
    {
        if (_controller != null)
        {
            BackButtonClick();
        }
    }

    public void GreensClick()
    {
        _mainContent.SetActive(false);
        _pgSettings.Show();
    }

    public void FairwaysClick()
    {
        _mainContent.SetActive(false);
        _fairwaySettings.Show();
    }

    /// <summary>
    /// Hides both detail views, shuts the mode down and restores the header and main menu, leaving
    /// the panel ready for a new choice.
    /// </summary>
    public void BackButtonClick()
    {
        _pgSettings.Hide();
        _fairwaySettings.Hide();

        _controller.ShutDown();

        //Reset to back to active state
        _hudView.SetHeader(PracticeArea);
        _mainContent.SetActive(true);
    }
}
