/// <summary>
/// The names are stored in PlayerPrefs, so they must not change.
/// </summary>
public enum FieldComplexity
{
    Easy,
    Medium,
    Hard
}
