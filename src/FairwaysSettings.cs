/// <summary>
/// Describes a practice fairway by field type and distance. Width shrinks with difficulty: 65 for
/// Easy, 40 for Med, 20 for Hard, and 65 for any other type. The angle depends only on the variant:
/// -30 for variant 1, 30 for variant 3, and 0 otherwise. Angle is available statically by type or
/// from an instance.
/// </summary>
public struct FairwaysSettings
{
    public PracticeAreaFieldType FieldType;
    public float Distance;

    public float Width {
        get {
            switch (FieldType)
            {
                case PracticeAreaFieldType.Easy1:
                case PracticeAreaFieldType.Easy2:
                case PracticeAreaFieldType.Easy3:
                    return 65f;
                case PracticeAreaFieldType.Med1:
                case PracticeAreaFieldType.Med2:
                case PracticeAreaFieldType.Med3:
                    return 40f;
                case PracticeAreaFieldType.Hard1:
                case PracticeAreaFieldType.Hard2:
                case PracticeAreaFieldType.Hard3:
                    return 20f;
                default:
                    return 65f;
            }
        }
    }

    public static float GetAngle(PracticeAreaFieldType field)
    {
        switch (field)
        {
            case PracticeAreaFieldType.Easy1:
            case PracticeAreaFieldType.Med1:
            case PracticeAreaFieldType.Hard1:
                return -30f;
            case PracticeAreaFieldType.Easy3:
            case PracticeAreaFieldType.Med3:
            case PracticeAreaFieldType.Hard3:
                return 30f;
            default:
                return 0f;
        }
    }

    public float Angle => GetAngle(FieldType);
}
