/*
 * UpdatePerformance sets the header, destroys the rows it made on the previous call and empties
 * the list, then clones the row prefab under the rows parent for each entry, turns the clone on
 * and fills it. An empty list leaves only the header.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The practice area performance table: a header and one row per performance entry, built anew on
/// every update.
/// </summary>
public class PerformanceView : MonoBehaviour
{
    [SerializeField]
    private Text _header;
    [SerializeField]
    private Transform _rowsParent;
    [SerializeField]
    private PracticeAreaPerformanceItemView _rowPrefab;

    private readonly List<IPerformaceItem> _rows = new List<IPerformaceItem>();

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void UpdatePerformance(List<PerformanceData> perfomanceList, string header)
    {
        _header.text = header;

        foreach (var row in _rows)
        {
            Destroy(row.GameObject);
        }
        _rows.Clear();

        foreach (var perfomanceData in perfomanceList)
        {
            IPerformaceItem row = Instantiate(_rowPrefab, _rowsParent);
            // The clone is turned on explicitly, so a row shows even when the prefab itself is
            // kept inactive.
            row.GameObject.SetActive(true);
            row.FillData(perfomanceData);
            _rows.Add(row);
        }
    }
}
