/// <summary>
/// Practice area results of one target, club and distance.
/// </summary>
public class PerformanceData
{
    public PracticeAreaFieldType FieldType { get; set; }
    public string ClubName { get; set; }

    /// <summary>
    /// Distance to the target in yards.
    /// </summary>
    public float Distance { get; set; }

    public int Shots { get; set; }
    public int Hits { get; set; }
    public int Misses { get; set; }

    /// <summary>
    /// Hits divided by shots, from 0 to 1.
    /// </summary>
    public float Accuracy { get; set; }

    public PracticeAreaGameType GameType { get; set; }

    public override string ToString()
    {
        return string.Format("GameType: {0}, FieldType: {1}, ClubName: {2}, Distance: {3}, Shots: {4}, Hits: {5}, Misses: {6}, Accuracy: {7}",
            GameType, FieldType, ClubName, Distance, Shots, Hits, Misses, Accuracy);
    }
}
