/*
 * Header of one club group in the shot table. It shows the club name, the swing label, the
 * dispersion text and the club color. It also has two toggle buttons, collapse and select all,
 * whose labels follow their flags and whose events pass the new state to listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour whose flags start false, so at first the buttons read "SELECT ALL" and "SHOW
/// AVERAGE ONLY".
/// </summary>
public class ShotHistoryHeaderView : MonoBehaviour
{
    private const string SelectAllButtonName = "SELECT ALL";
    private const string DeselectAllButtonName = "DESELECT ALL";
    private const string CollapsedButtonLabel = "SHOW DETAILS";
    private const string NotCollapsedButtonLabel = "SHOW AVERAGE ONLY";

    [SerializeField] private Text _clubNameLabel;
    [SerializeField] private Text _swingTypeLabel;
    [SerializeField] private Text _dispersionLabel;
    [SerializeField] private Text _selectAllButtonLabel;
    [SerializeField] private Text _collapseButtonLabel;
    [SerializeField] private Image _clubColorImage;

    public bool IsShotsCollapsed => _isShotsCollapsed;

    /// <summary>
    /// Listeners get the new state after the labels have been updated.
    /// </summary>
    public Action<bool> OnCollapseButtonClickEvent;
    public Action<bool> OnSelectAllButtonClickEvent;

    private bool _isShotsCollapsed;
    private bool _isSelectedAll;

    public void UpdateItem(string clubName, string dispersionString, Color clubColor, SwingTypes swingType)
    {
        _clubNameLabel.text = clubName;
        _swingTypeLabel.text = swingType != SwingTypes.Full ? $"({swingType.GetSwingTypeString()}{((int)swingType == 0 ? string.Empty : " SWING")})" : string.Empty;
        _dispersionLabel.text = dispersionString;
        _clubColorImage.color = clubColor;
        UpdateSelectAllButtonLabel();
        UpdateCollapseButtonLabel();
    }

    /// <summary>
    /// Collapsing or expanding resets select-all to false, so the next select-all click always
    /// selects; the collapse flag is then flipped and passed on.
    /// </summary>
    public void OnCollapseButtonClick()
    {
        _isSelectedAll = false;
        UpdateSelectAllButtonLabel();

        _isShotsCollapsed = !_isShotsCollapsed;
        UpdateCollapseButtonLabel();

        OnCollapseButtonClickEvent?.Invoke(_isShotsCollapsed);
    }

    /// <summary>
    /// Flips the flag and passes on the new value: true selects every visible row, and false
    /// deselects them.
    /// </summary>
    public void OnSelectAllButtonClick()
    {
        _isSelectedAll = !_isSelectedAll;
        UpdateSelectAllButtonLabel();

        OnSelectAllButtonClickEvent?.Invoke(_isSelectedAll);
    }

    private void UpdateCollapseButtonLabel()
    {
        _collapseButtonLabel.text = !_isShotsCollapsed ? NotCollapsedButtonLabel : CollapsedButtonLabel;
    }

    private void UpdateSelectAllButtonLabel()
    {
        _selectAllButtonLabel.text = !_isSelectedAll ? SelectAllButtonName : DeselectAllButtonName;
    }
}
