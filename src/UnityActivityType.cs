/// <summary>
/// Kind of a stored activity (Activity.TypeId). A main activity is one game session, and its
/// SubTypeId (UnityActivitySubType) names the game. A sub-activity is one target, club or swing
/// inside a session, stored under its main activity.
/// </summary>
public enum UnityActivityType
{
    // Main activities.
    Practice = 1,
    Challenge = 2,
    GameImprovement = 3,

    // Sub-activities.
    /// <summary>A practice greens or fairways target; SubTypeId holds its PracticeAreaFieldType.</summary>
    PracticeArea = 101,
    /// <summary>One club of a Bag Mapping session.</summary>
    BagMapping = 102,
    /// <summary>One swing length of one club of a Wedge Matrix session.</summary>
    WedgeMatrix = 103,
    /// <summary>One target of a Skills Assessment session.</summary>
    SkillsAssessment = 104,
}
