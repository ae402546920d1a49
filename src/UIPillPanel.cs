using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pill of the challenge HUD. Before the shot it shows the tee to pin distance, after it the
/// shot's result: the distance to the pin (given in inches), the long drive distance (0 is out of
/// bounds) or the points scored.
/// </summary>
public class UIPillPanel : MonoBehaviour
{
    private const string DistanceToPinHeader = "DISTANCE TO PIN";
    private const string DistanceToTargetHeader = "DISTANCE TO TARGET";
    private const string TotalDistanceHeader = "TOTAL DISTANCE";
    private const string PointsHeader = "POINTS";

    [SerializeField] private Text _headerTxt;
    [SerializeField] private Text _valueTxt;

    private CGameManager.GAME_RULES_TYPE _gameRulesType;

    public void Setup(CGameManager.GAME_RULES_TYPE gameRulesType)
    {
        _gameRulesType = gameRulesType;
    }

    /// <summary>
    /// Before the shot value is the tee to pin distance in the current units; after it, the shot's
    /// result as its game gives it.
    /// </summary>
    public void Display(bool preShot, int value)
    {
        if (preShot)
        {
            _headerTxt.text = _gameRulesType == CGameManager.GAME_RULES_TYPE.Bullseye ? DistanceToTargetHeader : DistanceToPinHeader;
            _valueTxt.text = string.Format("{0} {1}", value, UnitsConverter.CurrentDistanceUnitsShort);
        }
        else
        {
            switch (_gameRulesType)
            {
                case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                    _headerTxt.text = DistanceToPinHeader;
                    // 36 inches to the yard.
                    _valueTxt.text = CGameScoreCard.GetFormattedScoreWithUnits(value / 36f, CGameScoreCard.POINTS_TYPE.INCHES);
                    break;
                case CGameManager.GAME_RULES_TYPE.LongDrive:
                    _headerTxt.text = TotalDistanceHeader;
                    _valueTxt.text = CGameScoreCard.GetFormattedScoreWithUnits(value, CGameScoreCard.POINTS_TYPE.YARDS);
                    break;
                case CGameManager.GAME_RULES_TYPE.Bullseye:
                    _headerTxt.text = PointsHeader;
                    _valueTxt.text = CGameScoreCard.GetFormattedScoreWithUnits(value, CGameScoreCard.POINTS_TYPE.POINTS);
                    break;
            }
        }

        gameObject.SetActive(true);
    }
}
