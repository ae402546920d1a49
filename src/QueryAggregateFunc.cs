/// <summary>
/// The SQL aggregate that ranks stored challenge results: the lowest distance to the pin, the
/// longest drive, or the sum of target points.
/// </summary>
public enum QueryAggregateFunc
{
    MIN,
    MAX,
    SUM
}
