/// <summary>
/// Carries two club-data results of different types together in one object.
/// </summary>
public class ClubDatas
{
    public SkyProClubData SkyproClubData;
    public smartsg.PredsgResult IgorsClubData;
}
