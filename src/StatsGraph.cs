using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stats bar graph: one bar per period, side by side in the order of the period labels.
/// </summary>
public class StatsGraph : MonoBehaviour
{
    [SerializeField]
    private RectTransform _barsParent;
    [SerializeField]
    private Image _barPrefab;

    private readonly List<Image> _bars = new List<Image>();

    /// <summary>
    /// Replaces the bars: point.x is the period's slot (1 = the current period, in the first
    /// slot) and point.y its session count, drawn as a share of maxY, the top of the Y axis. The
    /// slots share the width evenly, so span, the time the graph covers, needs no scaling.
    /// </summary>
    public void CreateGraph(List<Vector2> points, TimeSpan span, int maxY)
    {
        foreach (var bar in _bars)
        {
            Destroy(bar.gameObject);
        }
        _bars.Clear();

        float slotWidth = 1f / points.Count;
        foreach (var point in points)
        {
            Image bar = Instantiate(_barPrefab, _barsParent);
            bar.gameObject.SetActive(true);

            float left = (point.x - 1) * slotWidth;
            bar.rectTransform.anchorMin = new Vector2(left, 0f);
            bar.rectTransform.anchorMax = new Vector2(left + slotWidth, Mathf.Clamp01(point.y / maxY));
            bar.rectTransform.sizeDelta = Vector2.zero;
            bar.rectTransform.anchoredPosition = Vector2.zero;

            _bars.Add(bar);
        }
    }
}
