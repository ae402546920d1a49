using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI graphic that fills rotated ellipses, each in its own colour, in the local pixels of its rect
/// (origin in the middle, y up). An ellipse drawn by index keeps its slot, so one of them can be
/// changed or hidden without touching the others.
/// </summary>
public class EllipseImage : MaskableGraphic
{
    /// <summary>
    /// Points on the outline of each ellipse.
    /// </summary>
    private const int Segments = 64;

    /// <summary>
    /// Slots by index; a hidden slot holds null.
    /// </summary>
    private readonly List<EllipseData> _ellipses = new List<EllipseData>();

    public float Width => rectTransform.rect.width;

    public float Height => rectTransform.rect.height;

    /// <summary>
    /// Shows this ellipse alone.
    /// </summary>
    public void DrawEllipse(EllipseData ellipse)
    {
        _ellipses.Clear();
        _ellipses.Add(ellipse);
        SetVerticesDirty();
    }

    /// <summary>
    /// Shows these ellipses alone, the later ones over the earlier.
    /// </summary>
    public void DrawEllipses(IEnumerable<EllipseData> ellipses)
    {
        _ellipses.Clear();
        _ellipses.AddRange(ellipses);
        SetVerticesDirty();
    }

    public void DrawEllipseWithIndex(int index, EllipseData ellipse)
    {
        while (_ellipses.Count <= index)
        {
            _ellipses.Add(null);
        }

        _ellipses[index] = ellipse;
        SetVerticesDirty();
    }

    public void HideEllipseWithIndex(int index)
    {
        if (index < _ellipses.Count)
        {
            _ellipses[index] = null;
            SetVerticesDirty();
        }
    }

    public void Clear()
    {
        _ellipses.Clear();
        SetVerticesDirty();
    }

    /// <summary>
    /// Angle of the vector in degrees, counter-clockwise from the x axis: (0, 1) gives 90, (-1, 0)
    /// gives 180.
    /// </summary>
    public static float CalculateAngle(Vector2 vector)
    {
        return Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The semi-axis B for which the point (px, py) lies on the ellipse centred at (cx, cy) with
    /// semi-axis A along the angle (degrees). A point at or beyond A along the axis has no such B:
    /// the result is then infinite or NaN.
    /// </summary>
    public static float CalcEllipseB(float px, float py, float cx, float cy, float angle, float a)
    {
        float radians = angle * Mathf.Deg2Rad;
        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);
        float dx = px - cx;
        float dy = py - cy;

        // The point in the ellipse's own axes: u along A, v along B.
        float u = dx * cos + dy * sin;
        float v = -dx * sin + dy * cos;

        return Mathf.Abs(v) / Mathf.Sqrt(1f - u * u / (a * a));
    }

    /// <summary>
    /// Each ellipse is a fan of triangles around its centre.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        foreach (var ellipse in _ellipses)
        {
            if (ellipse == null)
            {
                continue;
            }

            float radians = ellipse.Angle * Mathf.Deg2Rad;
            float cos = Mathf.Cos(radians);
            float sin = Mathf.Sin(radians);
            Color32 fillColor = ellipse.Color;

            int centerIndex = vh.currentVertCount;
            vh.AddVert(ellipse.Center, fillColor, Vector2.zero);
            for (int i = 0; i < Segments; i++)
            {
                float t = 2f * Mathf.PI * i / Segments;
                float x = ellipse.A * Mathf.Cos(t);
                float y = ellipse.B * Mathf.Sin(t);
                var point = ellipse.Center + new Vector2(x * cos - y * sin, x * sin + y * cos);
                vh.AddVert(point, fillColor, Vector2.zero);
                vh.AddTriangle(centerIndex, centerIndex + 1 + i, centerIndex + 1 + (i + 1) % Segments);
            }
        }
    }
}
