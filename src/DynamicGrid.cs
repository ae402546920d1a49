/*
 * Resizes the cells of a GridLayoutGroup so they split the RectTransform's area evenly whenever
 * its children change. A positive col or row fixes that dimension, and the other is derived from
 * the child count, rounded up.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
[RequireComponent(typeof(RectTransform))]
public class DynamicGrid : MonoBehaviour
{
    public int col = 1;
    public int row = 0;

    private GridLayoutGroup _gridLayout;
    private RectTransform _transform;
    private int _rows;
    private int _cols;

    private void UpdateGrid()
    {
        if (_gridLayout == null)
        {
            _gridLayout = GetComponent<GridLayoutGroup>();
        }

        if (_transform == null)
        {
            _transform = GetComponent<RectTransform>();
        }

        // One child is left out of the count. With col = 3 and 7 children, childCount is 6, giving
        // 2 rows; each cell is a third of the width and half the height.
        int childCount = _transform.childCount - 1;
        
        _rows = row > 0 ? row : childCount / col + (childCount % col > 0 ? 1 : 0);
        _cols = col > 0 ? col : childCount / row + (childCount % row > 0 ? 1 : 0);

        _gridLayout.cellSize = new Vector2(_transform.rect.width / _cols, _transform.rect.height / _rows);
    }

    void OnTransformChildrenChanged()
    {
        UpdateGrid();
    }
}
