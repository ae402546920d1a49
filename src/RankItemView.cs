/*
 * Shows one row of a rank table, either a header row with column titles or a data row with rank,
 * date, distances and player name. Init picks which columns are visible and which title the
 * pin-distance column gets from the scorecard's points type and the single-player flag, then
 * colours all texts. The setters then fill cells, and Reset clears them for reuse.
 */
using UnityEngine.UI;
using UnityEngine;

public class RankItemView : MonoBehaviour
{
    private const string RankHeaderTxt = "RANK";
    private const string DateHeaderTxt = "DATE";
    private const string DistanceHeaderTxt = "DISTANCE";
    private const string PinDistanceHeaderTxt = "PIN DISTANCE";
    private const string PointsHeaderTxt = "POINTS";
    private const string ScoreHeaderTxt = "SCORE";
    private const string PlayerNameHeaderTxt = "PLAYER NAME";

    [SerializeField] private Text _rankTxt;
    [SerializeField] private Text _dateTxt;
    [SerializeField] private Text _distanceTxt;
    [SerializeField] private Text _pinDistanceTxt;
    [SerializeField] private Text _playerNameTxt;
    [SerializeField] private GameObject _bestScoreHighlightGo;

    /// <summary>
    /// Colour channels are given as 0 to 255 values divided by 255.
    /// </summary>
    private readonly Color HeaderTextColor = new Color(140f / 255f, 198f / 255f, 2f / 255f, 1f);
    private readonly Color ItemTextColor = new Color(234f / 255f, 238f / 255f, 241f / 255f, 1f);
    public bool IsHeader { get; private set; }

    public void Init(bool isHeader, bool isSinglePlayerGameMode)
    {
        IsHeader = isHeader;
        SetUpLabels(isSinglePlayerGameMode, isHeader);

        if (isHeader)
        {
            SetAppropriateTxtColor(HeaderTextColor);
        }
        else
        {
            SetAppropriateTxtColor(ItemTextColor);
        }
    }

    private void SetAppropriateTxtColor(Color color)
    {
        _rankTxt.color = color;
        _dateTxt.color = color;
        _distanceTxt.color = color;
        _pinDistanceTxt.color = color;
        _playerNameTxt.color = color;
    }

    private void SetHeaderTexts(bool overridePTDTxt = false, string overridePTDWith = "")
    {
        _rankTxt.text = RankHeaderTxt;
        _dateTxt.text = DateHeaderTxt;
        _distanceTxt.text = DistanceHeaderTxt;
        _playerNameTxt.text = PlayerNameHeaderTxt;
        _pinDistanceTxt.text = overridePTDTxt ? overridePTDWith : PinDistanceHeaderTxt;
    }

    /// <summary>
    /// Single player shows rank, date and pin-distance columns, plus the distance column except for
    /// YARDS; its pin-distance title reads POINTS, PIN DISTANCE or DISTANCE. Multiplayer shows
    /// rank, pin distance and player name, titled SCORE, PIN DISTANCE or DISTANCE. A points type
    /// outside these cases leaves the labels as they were.
    /// </summary>
    private void SetUpLabels(bool isSinglePlayerGameMode, bool isHeader)
    {
        if (isSinglePlayerGameMode)
        {
#pragma warning disable 618
            switch (CGameScoreCard.instance.pointsType)
            {
                case CGameScoreCard.POINTS_TYPE.POINTS:
                    SetLabelsAvailability(true, true, true, true, false);
                    if (isHeader)
                        SetHeaderTexts(true, PointsHeaderTxt);
                    break;
                case CGameScoreCard.POINTS_TYPE.INCHES:
                    SetLabelsAvailability(true, true, true, true, false);
                    if (isHeader)
                        SetHeaderTexts();
                    break;
                case CGameScoreCard.POINTS_TYPE.YARDS:
                    SetLabelsAvailability(true, true, false, true, false);
                    if (isHeader)
                        SetHeaderTexts(true, DistanceHeaderTxt);
                    break;
            }
#pragma warning disable 618
        }
        else
        {
            SetLabelsAvailability(true, false, false, true, true);
            if (isHeader)
            {
#pragma warning disable 618
                switch (CGameScoreCard.instance.pointsType)
                {
                    case CGameScoreCard.POINTS_TYPE.POINTS:
                        SetHeaderTexts(true, ScoreHeaderTxt);
                        break;
                    case CGameScoreCard.POINTS_TYPE.INCHES:
                        SetHeaderTexts();
                        break;
                    case CGameScoreCard.POINTS_TYPE.YARDS:
                        SetHeaderTexts(true, DistanceHeaderTxt);
                        break;
                }
#pragma warning restore 618
            }
        }
    }

    private void SetLabelsAvailability(bool rankActive, bool dateActive, bool distanceActive, bool pinDistanceActive, bool playerNameActive)
    {
        _rankTxt.gameObject.SetActive(rankActive);
        _dateTxt.gameObject.SetActive(dateActive);
        _distanceTxt.gameObject.SetActive(distanceActive);
        _pinDistanceTxt.gameObject.SetActive(pinDistanceActive);
        _playerNameTxt.gameObject.SetActive(playerNameActive);
    }

    /// <summary>
    /// Clears every cell except the rank and leaves the highlight as it is; the rank tables rely on
    /// SetRank keeping the number on emptied rows.
    /// </summary>
    public void Reset()
    {
        _dateTxt.text = string.Empty;
        _distanceTxt.text = string.Empty;
        _pinDistanceTxt.text = string.Empty;
        _playerNameTxt.text = string.Empty;
    }

    public void SetRank(int id)
    {
        _rankTxt.text = id.ToString();
    }

    public void SetDate(string date)
    {
        _dateTxt.text = date;
    }

    public void SetDistance(string distance)
    {
        _distanceTxt.text = distance;
    }

    public void SetPinDistance(string pinDistance)
    {
        _pinDistanceTxt.text = pinDistance;
    }

    /// <summary>
    /// Points share the pin-distance cell, so a row shows either points or a pin distance, never
    /// both.
    /// </summary>
    public void SetPoints(string points)
    {
        SetPinDistance(points);
    }

    public void SetPlayerName(string playerName)
    {
        _playerNameTxt.text = playerName;
    }

    public void HighlightAsBest(bool highlight)
    {
        _bestScoreHighlightGo.SetActive(highlight);
    }

    /// <summary>
    /// Instantiates a copy of this row's object under the same parent, activates it and returns its
    /// RankItemView. The copy keeps the labels and colours of the row it was cloned from until Init
    /// runs on it.
    /// </summary>
    public RankItemView CloneItself(bool reset)
    {
        var clone = Instantiate(gameObject, transform.parent);
        clone.SetActive(true);
        RankItemView rankForLeaderboardClone = clone.GetComponent<RankItemView>();
        if (reset)
        {
            Reset();
        }

        return rankForLeaderboardClone;
    }
}
