/*
 * Builds one club's block in the shot table. It clones the left and right scroll templates, makes
 * a row per shot plus an average row kept last, and wires the header's collapse and select-all
 * callbacks. The shot rows, the left shot-number items and the right delete buttons are parallel,
 * matched by zero-based index. Deleting a shot removes that index from all of them. InitItem must
 * run first, because every other step uses the cloned scroll items.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MonoBehaviour for one club group, holding its shot rows and its copies of the left and right
/// scroll items.
/// </summary>
public class ShotHistoryClubView : MonoBehaviour
{
    [SerializeField] private ShotHistoryRowView _avgRowView;
    [SerializeField] private GameObject _shotHistoryRowPrefab;
    [SerializeField] private GameObject _shotHistoryLeftRowItem;
    [SerializeField] private GameObject _shotHistoryRightRowItem;
    [SerializeField] private ShotHistoryItemLayoutGroup _layoutGroup;

    private ShotHistoryLeftScroll _leftScrollItem;
    private ShotHistoryRightScroll _rightScrollItem;
    private IShotHistoryTableView _parentView;

    /// <summary>
    /// Shot rows in creation order; index i matches shot number i + 1 and item i on both scroll
    /// sides.
    /// </summary>
    private readonly List<ShotHistoryRowView> _shotRows = new List<ShotHistoryRowView>();

    /// <summary>
    /// The cloned scroll items sit under the templates' parents and not under this object, so they
    /// are destroyed here along with it.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(_leftScrollItem.gameObject);
        Destroy(_rightScrollItem.gameObject);
    }

    /// <summary>
    /// The order matters: the scroll clones must exist before the header and rows use them, and the
    /// layout group is updated last, after every row has been added.
    /// </summary>
    public void InitItem(IShotHistoryTableView parentView, SessionDataSort data)
    {
        _parentView = parentView;

        CreateLeftAndRightItems();
        UpdateHeader(data);
        BuildShotRows(data);
        UpdateAvgShotRow(data);
        _layoutGroup.UpdateGroup();
    }

    private void CreateLeftAndRightItems()
    {
        GameObject leftItem = Instantiate(_shotHistoryLeftRowItem, _shotHistoryLeftRowItem.transform.parent);
        _leftScrollItem = leftItem.GetComponent<ShotHistoryLeftScroll>();
        leftItem.SetActive(true);

        GameObject rightItem = Instantiate(_shotHistoryRightRowItem, _shotHistoryRightRowItem.transform.parent);
        _rightScrollItem = rightItem.GetComponent<ShotHistoryRightScroll>();
        rightItem.SetActive(true);
    }

    private void UpdateHeader(SessionDataSort data)
    {
        _leftScrollItem.UpdateHeader(data);
        _leftScrollItem.OnCollapseClickEvent = OnCollapseButtonClick;
        _leftScrollItem.OnSelectAllClickEvent = OnSelectAllButtonClick;
    }

    /// <summary>
    /// When collapsed only the average row is visible, so only it changes; otherwise every shot row
    /// is selected or deselected, and the average row is left alone.
    /// </summary>
    private void OnSelectAllButtonClick(bool selectedAll)
    {
        if (_leftScrollItem.IsShotsCollapsed)
        {
            if (selectedAll && !_avgRowView.IsSelected)
            {
                _avgRowView.SelectRow();
            }

            if (!selectedAll && _avgRowView.IsSelected)
            {
                _avgRowView.DeselectRow();
            }
        }
        else
        {
            foreach (var shotRow in _shotRows)
            {
                if (selectedAll && !shotRow.IsSelected)
                {
                    shotRow.SelectRow();
                }

                if (!selectedAll && shotRow.IsSelected)
                {
                    shotRow.DeselectRow();
                }
            }
        }
    }

    /// <summary>
    /// Expanding deselects the average row, and collapsing deselects every shot row, so hidden rows
    /// never stay selected; each row and its left and right items are then shown or hidden
    /// together.
    /// </summary>
    private void OnCollapseButtonClick(bool collapsed)
    {
        if (!collapsed)
        {
            if (_avgRowView.IsSelected)
            {
                _avgRowView.DeselectRow();
            }
        }

        for (int i = 0; i < _shotRows.Count; i++)
        {
            if (collapsed)
            {
                _shotRows[i].DeselectRow();
            }

            _shotRows[i].Show(!collapsed);
            _leftScrollItem.ShowItem(i, !collapsed);
            _rightScrollItem.ShowItem(i, !collapsed);
        }
    }

    /// <summary>
    /// Shot numbers start at 1, and the left item is marked "L" for left-handed shots and "R"
    /// otherwise.
    /// </summary>
    private void BuildShotRows(SessionDataSort data)
    {
        for (int i = 0; i < data.dataListTFlightData.Count; i++)
        {
            TFlightData flightData = data.dataListTFlightData[i];

            GameObject go = Instantiate(_shotHistoryRowPrefab, _shotHistoryRowPrefab.transform.parent);
            ShotHistoryRowView rowView = go.GetComponent<ShotHistoryRowView>();
            rowView.InitItem(_parentView, flightData, i + 1);
            go.SetActive(true);
            _shotRows.Add(rowView);
            _layoutGroup.AddItem(go.GetComponent<LayoutElementsGroup>());

            _leftScrollItem.CreateShotNumberItem(i + 1, !flightData.isLefty ? "R" : "L");
            _rightScrollItem.CreateDeleteButton(i + 1);
            _rightScrollItem.OnDeleteShotAction = OnDeleteShotClick;
        }
    }

    /// <summary>
    /// num is the 1-based shot number, so index num - 1 is used in every list; the parent is told
    /// of the deletion before the row deletes itself, and the row leaves _shotRows last, after its
    /// layout element has been looked up.
    /// </summary>
    private void OnDeleteShotClick(int num)
    {
        var rowView = _shotRows[num - 1];
        _parentView.OnShotDeleted(rowView.FlightData);
        rowView.DeleteShot();
        _leftScrollItem.DeleteItem(num - 1);
        _rightScrollItem.DeleteItem(num - 1);
        _layoutGroup.RemoveItem(_shotRows[num - 1].GetComponent<LayoutElementsGroup>());
        _shotRows.RemoveAt(num - 1);
    }

    private void UpdateAvgShotRow(SessionDataSort data)
    {
        // Moves the average row below the shot rows created before it.
        _avgRowView.transform.SetAsLastSibling();
        _leftScrollItem.UpdateAvgItem();
        _rightScrollItem.UpdateAvgItem();
        _avgRowView.InitAvgItem(_parentView, data.dataListTFlightData);
    }
}
