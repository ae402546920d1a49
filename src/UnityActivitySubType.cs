/// <summary>
/// Activity.SubTypeId of a stored activity. For a main activity it names the game (Practice under
/// UnityActivityType.Practice, the challenges under Challenge, the rest under GameImprovement);
/// the 2xx values go with the matching 1xx sub-activity types.
/// </summary>
public enum UnityActivitySubType
{
    // Main activities.
    Practice = 1,
    ClosestToPin = 2,
    LongestDrive = 3,
    TargetPractice = 4,
    SkillsAssessment = 5,
    BagMapping = 6,
    WedgeMatrix = 7,

    // Sub-activities.
    BagMappingBM1 = 202,
    SkillsAssessmentSA1 = 204,
}
