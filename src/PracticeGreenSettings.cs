public struct PracticeGreenSettings
{
    public PracticeAreaFieldType FieldType;

    /// <summary>
    /// Distance to the target green in yards.
    /// </summary>
    public float Distance;
}
