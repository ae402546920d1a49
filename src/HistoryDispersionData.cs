/// <summary>
/// Dispersion of one shot-history group: over all its shots, over the rows selected in the table,
/// and whether the group's average row is selected (the graph then shows the full dispersion).
/// </summary>
public class HistoryDispersionData
{
    public ShotsDispersionData FullDispersionData { get; set; }

    public ShotsDispersionData SelectedShotsDispData { get; set; }

    public bool IsAvgSelected { get; set; }
}
