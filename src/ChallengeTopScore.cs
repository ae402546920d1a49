/// <summary>
/// One stored challenge result of the top scores list; Date is a string that DateTime.Parse reads.
/// </summary>
public class ChallengeTopScore
{
    public string Date { get; set; }
    public float Score { get; set; }
}
