/// <summary>
/// The graph tab of the shot history; every table row reports each select and deselect to it.
/// </summary>
public interface IShotHistoryGraphView
{
    void OnShotSelected(bool isSelected, ShotHistoryRowView rowView);
}
