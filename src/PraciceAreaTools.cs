/*
 * Groups practice-area shots and turns each group into summary statistics. The controller drops
 * deleted shots and splits the rest by game-type data, then target field, then club, then
 * whole-number distance. It calls GetPerformance once per final group, and also uses it for the
 * live HUD figures of the latest activity. The split helpers keep input order within each group
 * and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

public static class PraciceAreaTools
{
    /// <summary>
    /// Counts a shot as a hit only when ChallengeScoreDetail equals 1; every other value is a miss.
    /// The list must hold at least one shot, because club and distance are read from its first
    /// element, so shots in one group are expected to share them. Example: 10 shots with 7 hits
    /// give Misses 3 and Accuracy 0.7.
    /// </summary>
    public static PerformanceData GetPerformance(List<Shot> shotList, int fieldTypeIdx, string activityAdditionalData)
    {
        var shotsCount = shotList.Count;
        var hitsCount = shotList.Count(shotData => shotData.ChallengeScoreDetail == 1);
        var missesCount = shotsCount - hitsCount;

        var additionalData = new JSONObject(activityAdditionalData);
        var gameType = string.Empty;
        additionalData.GetField(ref gameType, "GameType");

        // A missing or empty GameType field falls back to PracticeGreens; a present name that is
        // not a PracticeAreaGameType member makes Enum.Parse throw.
        var result = PracticeAreaGameType.PracticeGreens;
        if (!string.IsNullOrEmpty(gameType))
        {
            result = (PracticeAreaGameType)Enum.Parse(typeof(PracticeAreaGameType), gameType);
        }

        var practiceAreaPerfomance = new PerformanceData()
        {
            FieldType = fieldTypeIdx.FromIndexToPracticeAreaField(),
            ClubName = shotList[0].ClubName,
            Distance = shotList[0].Activity.DistanceToTarget,
            Shots = shotsCount,
            Hits = hitsCount,
            Misses = missesCount,
            Accuracy = (float)hitsCount/shotsCount,
            GameType = result,
        };

        return practiceAreaPerfomance;
    }

    public static List<Shot> RemoveDeletedShots(this IEnumerable<Shot> shotList)
    {
        return shotList.Where(shotData => !shotData.IsDeleted).ToList();
    }

    /// <summary>
    /// Keys are the activity's AdditionalData with escaped quotes turned back into plain quotes,
    /// reversing the escaping done when the controller creates a sub-activity, so the key can be
    /// read as JSON later; shots without data share the key "Empty".
    /// </summary>
    public static Dictionary<string, List<Shot>> SplitShotsByGameType(this List<Shot> shotList)
    {
        var resultList = new Dictionary<string, List<Shot>>();
        foreach (var shotData in shotList)
        {
            var key = "Empty";
            if (!string.IsNullOrEmpty(shotData.Activity.AdditionalData))
            {
                key = shotData.Activity.AdditionalData.Replace("\\\"", "\"");
            }

            if (!resultList.ContainsKey(key))
            {
                resultList.Add(key, new List<Shot>());
            }

            resultList[key].Add(shotData);
        }

        return resultList;
    }

    /// <summary>
    /// Returns one slot per map entry, addressed by the mapped index; slots whose field had no
    /// shots stay null, and callers must skip them. A SubTypeId missing from the map throws
    /// KeyNotFoundException.
    /// </summary>
    public static List<List<Shot>> SplitShotsByTargetField(this List<Shot> shotList, Dictionary<int,int> activitySubTypeToIndexMap)
    {
        var count = activitySubTypeToIndexMap.Count;
        var resultList = new List<List<Shot>>(count); 
        for (int i = 0; i < count; i++)
        {
            resultList.Add(null);
        }

        foreach (var shotData in shotList)
        {
            var fieldIdx = activitySubTypeToIndexMap[shotData.Activity.SubTypeId];
            if (resultList[fieldIdx] != null)
            {
                resultList[fieldIdx].Add(shotData);
            }
            else
            {
                resultList[fieldIdx] = new List<Shot> {shotData};
            }
        }

        return resultList;
    }

    public static Dictionary<string, List<Shot>> SplitShotsByClubName(this List<Shot> shotList)
    {
        var resultList = new Dictionary<string, List<Shot>>();
        foreach (var shotData in shotList)
        {
            if (resultList.ContainsKey(shotData.ClubName))
            {
                resultList[shotData.ClubName].Add(shotData);
            }
            else
            {
                resultList.Add(shotData.ClubName, new List<Shot> {shotData});
            }
        }

        return resultList;
    }

    public static Dictionary<int, List<Shot>> SplitShotsByDistance(this List<Shot> shotList)
    {
        var resultList = new Dictionary<int, List<Shot>>();
        foreach (var shotData in shotList)
        {
            // The cast truncates, so 149.7 and 149.2 both fall into bucket 149.
            var distance = (int)shotData.Activity.DistanceToTarget;
            if (resultList.ContainsKey(distance))
            {
                resultList[distance].Add(shotData);
            }
            else
            {
                resultList.Add(distance, new List<Shot> {shotData});
            }
        }

        return resultList;
    }
}
