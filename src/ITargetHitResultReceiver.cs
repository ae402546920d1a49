/// <summary>
/// Receives the judgement of each ball a target checks.
/// </summary>
public interface ITargetHitResultReceiver
{
    void SetBallHitResult(bool isHit);
}
