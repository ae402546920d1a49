using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fixed left column of one club group in the shot-history table: the group header (club,
/// swing, dispersion, select-all and collapse buttons), then one shot-number item per row and the
/// average item, kept index-aligned with the group's rows.
/// </summary>
public class ShotHistoryLeftScroll : MonoBehaviour
{
    public const string AvgItemLabel = "AVG";

    [SerializeField] private ShotHistoryHeaderView _headerView;
    [SerializeField] private Text _shotNumberItemPrefab;
    [SerializeField] private Text _avgItem;

    public Action<bool> OnCollapseClickEvent;
    public Action<bool> OnSelectAllClickEvent;

    private readonly List<Text> _shotNumberItems = new List<Text>();

    public bool IsShotsCollapsed => _headerView.IsShotsCollapsed;

    /// <summary>
    /// Fills the header and passes its button events on under this column's event names.
    /// </summary>
    public void UpdateHeader(SessionDataSort data)
    {
        _headerView.UpdateItem(data.clubLabel, GetDispersionString(data), data.swatchColor, data.swingType);
        _headerView.OnCollapseButtonClickEvent = collapsed => OnCollapseClickEvent?.Invoke(collapsed);
        _headerView.OnSelectAllButtonClickEvent = selectedAll => OnSelectAllClickEvent?.Invoke(selectedAll);
    }

    /// <summary>
    /// The shot number and the hand the shot was played with ("R" or "L").
    /// </summary>
    public void CreateShotNumberItem(int number, string hand)
    {
        Text item = Instantiate(_shotNumberItemPrefab, _shotNumberItemPrefab.transform.parent);
        item.name = "ShotNumber" + number;
        item.text = $"{number} {hand}";
        item.gameObject.SetActive(true);
        _shotNumberItems.Add(item);
    }

    public void ShowItem(int index, bool show)
    {
        _shotNumberItems[index].gameObject.SetActive(show);
    }

    public void DeleteItem(int index)
    {
        Destroy(_shotNumberItems[index].gameObject);
        _shotNumberItems.RemoveAt(index);
    }

    /// <summary>
    /// Puts the average item after the shot numbers.
    /// </summary>
    public void UpdateAvgItem()
    {
        _avgItem.text = AvgItemLabel;
        _avgItem.transform.SetAsLastSibling();
    }

    /// <summary>
    /// The group's dispersion over all its shots: the width of its total (resting) ellipse, in
    /// the current units, or a dash while the group has too few shots for one.
    /// </summary>
    public static string GetDispersionString(SessionDataSort data)
    {
        var dispersion = data.HistoryDispersionData.FullDispersionData;
        if (dispersion == null || !dispersion.IsDispersionAvailable)
        {
            return "DISPERSION: -";
        }

        float yards = Mathf.Max(dispersion.EllipseTotalAYards, dispersion.EllipseTotalBYards) * 2f;
        return $"DISPERSION: {UnitsConverter.Instance.GetDistance(yards):F0} {UnitsConverter.CurrentDistanceUnitsShort}";
    }
}
