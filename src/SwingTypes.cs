/// <summary>
/// Swing lengths of the wedge matrix, shortest first. The values run from 0 without gaps: code
/// casts indexes to this type and steps to the next swing with +1.
/// </summary>
public enum SwingTypes
{
    OneQuarter = 0,
    Half = 1,
    ThreeQuarters = 2,
    Full = 3
}
