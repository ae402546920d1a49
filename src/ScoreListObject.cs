using System;

/// <summary>
/// One stored challenge result: when it was played, the distance to the pin in yards (0 when the
/// challenge has none) and its score.
/// </summary>
public class ScoreListObject
{
    public DateTime date;
    public float distanceToPin;
    public float highScore;
}
