/// <summary>
/// The table tab of the shot history, as its club groups and rows see it.
/// </summary>
public interface IShotHistoryTableView
{
    /// <summary>
    /// The graph tab; rows report their selection to it.
    /// </summary>
    IShotHistoryGraphView GraphView { get; }

    /// <summary>
    /// Removes the shot from where the history was read, then has the history rebuilt.
    /// </summary>
    void OnShotDeleted(TFlightData flightData);
}
