using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

/// <summary>
/// The practice area (practice greens and fairways) as the game and its settings views see it.
/// </summary>
public interface IPracticeAreaController
{
    PracticeAreaFieldType FieldType { get; }

    /// <summary>
    /// Distance to the target in yards.
    /// </summary>
    float Distance { get; }

    event Action OnNewSubActivityStartedEvent;
    event Action OnSubActivityFinishedEvent;

    void Setup();

    void BallEndedFlight(Transform ballTrans);

    void SaveShotData(Shot shotdata);

    bool IsTurnedOn { get; }
    bool IsPracticeGreensTurnedOn { get; }
    bool IsFairwaysTurnedOn { get; }

    void OnHideSettings();

    void ApplyPracticeGreensSettings(PracticeGreenSettings settings);

    void ApplyFairwaysSettings(FairwaysSettings settings);

    List<PerformanceData> GetPerfomanceList();

    void ShutDown();
}
