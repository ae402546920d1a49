using UnityEngine;

/// <summary>
/// One ellipse for an EllipseImage, in the image's pixels: semi-axis A along the angle (degrees,
/// counter-clockwise from the x axis), semi-axis B across it, and the centre measured from the
/// middle of the image.
/// </summary>
public class EllipseData
{
    public float A { get; private set; }

    public float B { get; private set; }

    public float Angle { get; private set; }

    public Vector2 Center { get; private set; }

    public Color Color { get; private set; }

    public EllipseData(float a, float b, float angle, Vector2 center)
    {
        A = a;
        B = b;
        Angle = angle;
        Center = center;
        Color = Color.white;
    }

    public void SetEliipseColor(Color color)
    {
        Color = color;
    }
}
