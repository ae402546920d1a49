/// <summary>
/// The game mode chosen in the main menu, handed over to the game scene, which reads it when it starts.
/// </summary>
public static class CGameSelectManager
{
    public static CGameManager.GAME_RULES_TYPE GameSelected { get; set; }
}
