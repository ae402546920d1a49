using System;

public static class PracticeAreaFieldTypeExtensions
{
    private static readonly PracticeAreaFieldType[] Fields = (PracticeAreaFieldType[])Enum.GetValues(typeof(PracticeAreaFieldType));

    /// <summary>
    /// Position of the field in the enum, 0 for Easy1 up to 8 for Hard3.
    /// </summary>
    public static int ToIndex(this PracticeAreaFieldType field)
    {
        return Array.IndexOf(Fields, field);
    }

    /// <summary>
    /// The inverse of ToIndex; an index out of range throws.
    /// </summary>
    public static PracticeAreaFieldType FromIndexToPracticeAreaField(this int index)
    {
        return Fields[index];
    }
}
