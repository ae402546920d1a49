using iTextSharp.text;

/// <summary>
/// One filled bar of a PDF graph: its corners in PDF points (origin bottom-left) and its colour.
/// </summary>
public class GraphBarInfo
{
    public float llx;
    public float lly;
    public float urx;
    public float ury;
    public BaseColor color;

    public GraphBarInfo(float llx, float lly, float urx, float ury, BaseColor color)
    {
        this.llx = llx;
        this.lly = lly;
        this.urx = urx;
        this.ury = ury;
        this.color = color;
    }
}
