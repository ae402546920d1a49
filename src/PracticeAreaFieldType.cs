/// <summary>
/// The nine practice area targets, numbered as the UI labels them ("1 EASY" … "9 HARD"). The values
/// are stored as the sub-activity's SubTypeId and the names in PlayerPrefs, so neither may change;
/// ToIndex gives the declaration position used to index the target images.
/// </summary>
public enum PracticeAreaFieldType
{
    Easy1 = 1,
    Easy2 = 2,
    Easy3 = 3,
    Med1 = 4,
    Med2 = 5,
    Med3 = 6,
    Hard1 = 7,
    Hard2 = 8,
    Hard3 = 9
}
