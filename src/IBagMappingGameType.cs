/*
 * The bag-mapping mode as its views use it: points, game data and completion to read, and setup,
 * settings and exit actions beside the inherited next and redo ones.
 */
using System.Collections.Generic;

/// <summary>
/// What the bag-mapping views ask of the game mode.
/// </summary>
public interface IBagMappingGameType : IGameImprovementGameType
{
    IList<BagMappingPointSetup> PointSetups { get; }
    BagMappingGameData GameData { get; }
    bool IsGameCompleted { get; }

    void ShowSettings();
    void SetupUpdated(List<BagMappingPointSetup> pointSetups, bool isLefty);
    void SetupCompleted(int maxShotsPerPoint, int maxBestShotsSelected, float intendedGap, float gapTolerance, bool isLefty, List<BagMappingPointSetup> pointSetups);
    void ClearSavedSetup();
    void ShowExitPopup();
}
