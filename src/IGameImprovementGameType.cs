/// <summary>
/// Actions the next-target popups call on a game-improvement mode.
/// </summary>
public interface IGameImprovementGameType
{
    void NextPoint();
    void RedoPoint();
    void RedoShot();
}
