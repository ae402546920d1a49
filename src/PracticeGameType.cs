/// <summary>
/// Free practice on the range: the plain game flow, shot after shot with no end, plus the practice
/// area (practice greens and fairways) that judges each landing while it is turned on.
/// </summary>
public class PracticeGameType : BaseGameBehaviour
{
    private readonly IPracticeAreaController _practiceAreaController;
    private bool _isBallEndedFlightReported;

    public PracticeGameType(float timeWatchBall)
    {
        this.timeWatchBall = timeWatchBall;
        ktWatchBall.OverideTimerToWaitValue(timeWatchBall);
        uiDialsHUD.SetActive(true);
        uiClubSelect.SetActive(true);

        _practiceAreaController = new PracticeAreaController();
    }

    public override void SetUp()
    {
        base.SetUp();
        _practiceAreaController.Setup();
    }

    /// <summary>
    /// The practice area hears once per shot that the ball has come to rest.
    /// </summary>
    public override bool WatchShot()
    {
        if (CSimulationManager.instance.isSimulationComplete && !_isBallEndedFlightReported)
        {
            _practiceAreaController.BallEndedFlight(currentBall.transform);
            _isBallEndedFlightReported = true;
        }

        return base.WatchShot();
    }

    public override bool PostShot()
    {
        _isBallEndedFlightReported = false;
        return base.PostShot();
    }

    public override void ShutDownCleanUp()
    {
        _practiceAreaController.ShutDown();
        base.ShutDownCleanUp();
    }
}
