/// <summary>
/// The names are stored in the sub-activity's AdditionalData ("GameType") and read back with
/// Enum.Parse, so they must not change.
/// </summary>
public enum PracticeAreaGameType
{
    PracticeGreens,
    Fairways
}
