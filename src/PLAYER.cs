/// <summary>
/// One player of a challenge; the scorecard keys scores by playerName.
/// </summary>
public class PLAYER
{
    public string playerName;
    public bool isLHanded;

    public PLAYER(string id, string name, bool isLeftHanded)
    {
        playerName = name;
        isLHanded = isLeftHanded;
    }
}
