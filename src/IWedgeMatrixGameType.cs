/*
 * The wedge-matrix mode as its views use it: points, game data and completion to read, and setup,
 * settings and exit actions; setup calls carry handedness and an isTotal flag.
 */
using System.Collections.Generic;

/// <summary>
/// What the wedge-matrix views ask of the game mode.
/// </summary>
public interface IWedgeMatrixGameType : IGameImprovementGameType
{
    IList<WedgeMatrixPointSetup> PointSetups { get; }
    WedgeMatrixGameData GameData { get; }
    bool IsGameCompleted { get; }

    void ShowSettings();
    void SetupUpdated(List<WedgeMatrixPointSetup> pointSetups, bool isLefty, bool isTotal);
    void SetupCompleted(int maxShotsPerPoint, int maxBestShotsSelected, bool isLefty, bool isTotal, List<WedgeMatrixPointSetup> pointSetups);
    void ClearSavedSetup();
    void ShowExitPopup();
}
