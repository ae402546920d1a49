/*
 * Holds one challenge's shot scores, pin distance and start time, and reduces the scores to one
 * best value whose meaning depends on the challenge kind.
 */
using System.Collections.Generic;
using System.Linq;

public class ChallengeHistoryData
{
    public List<float> AllShotScores;
    public float DistanceToPin;
    public string ChallengeStartTime;

    public ChallengeHistoryData()
    {
        AllShotScores = new List<float>();
    }
    
    /// <summary>
    /// Closest-to-pin takes the lowest score, longest drive the highest, and target practice sums
    /// the non-negative scores; any other kind gives 0. Min and Max throw on an empty list, while
    /// the sum gives 0.
    /// </summary>
    public float GetBestScore(Data.Activity.ChallengesSubType challengeType)
    {
        switch (challengeType)
        {
            case Data.Activity.ChallengesSubType.ClosestToPin:
                return AllShotScores.Min();
            case Data.Activity.ChallengesSubType.LongestDrive:
                return AllShotScores.Max();
            case Data.Activity.ChallengesSubType.TargetPractice:
                return AllShotScores.Where(score => score >= 0).Sum();
        }

        return 0f;
    }
}
