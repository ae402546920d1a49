/// <summary>
/// One rated shot of a skill-assessment target. Distances are in yards from the pin: left/right is
/// + right, short/long is + long. The dynamic handicap is rated by the target the shot is added to
/// (SkillAssessmentTargetSetup.AddShot), since it depends on the target distance.
/// </summary>
public class SkillAssessmentShotData
{
    /// <summary>
    /// The launch monitor's flight; may be null for a stored shot without one.
    /// </summary>
    public TFlightData ShotFlightData { get; set; }
    public float DistanceToPin { get; set; }
    public float LeftRightDistance { get; set; }
    public float ShortLongDistance { get; set; }
    /// <summary>
    /// The ball came to rest on the target green.
    /// </summary>
    public bool IsHit { get; set; }
    public float DynamicHandicap { get; set; }
}
