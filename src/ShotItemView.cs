/*
 * Shows one cell of the shot strip: a SHOT n or TOTAL label, a score with its unit text, a
 * best-shot highlight and an optional right divider. SetScore picks layout and units from the
 * points type and bolds the total cell; Reset clears the score and highlight for reuse.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShotItemView : MonoBehaviour
{
    private const string ShotHeaderFormat = "SHOT {0}";
    private const string TotalHeader = "TOTAL";
    private const string ShotScoreFormat = "{0}";
    private const float PivotXWhenUnitsAreShown = 0.8f;
    private const float DefaultUnitsPivot = 0.5f;

    [SerializeField] private GameObject _bestShotHighlightGo;
    [SerializeField] private Text _shotNumberTxt;
    [SerializeField] private Text _shotScoreTxt;
    [SerializeField] private Text _shotScoreUnitsTxt;
    [SerializeField] private Font _thinFont;
    [SerializeField] private Font _boldFont;
    [SerializeField] private GameObject _rightDividerGo;

    public void MarkBestShot(bool status)
    {
        _bestShotHighlightGo.SetActive(status);
    }

    public void SetShotNumber(int shotNumber, bool total = false)
    {
        _shotNumberTxt.text = total ? TotalHeader : string.Format(ShotHeaderFormat, shotNumber);
    }

    /// <summary>
    /// For YARDS a score string of exactly "0" shows OB, centred with no unit; other yard scores
    /// shift the pivot right to 0.8 to leave room for the short distance unit. POINTS uses the same
    /// shifted pivot with PTS. INCHES is centred with no unit text. The bold font goes to total
    /// cells, the thin font to all others.
    /// </summary>
    public void SetScore(string scoreString, CGameScoreCard.POINTS_TYPE pointsType, bool isTotal = false)
    {
        switch (pointsType)
        {
            case CGameScoreCard.POINTS_TYPE.YARDS:
                if (scoreString.Equals("0"))
                {
                    _shotScoreTxt.GetComponent<RectTransform>().pivot = new Vector2(DefaultUnitsPivot, DefaultUnitsPivot);
                    _shotScoreTxt.text = "OB";
                    _shotScoreUnitsTxt.text = string.Empty;
                }
                else
                {
                    _shotScoreTxt.GetComponent<RectTransform>().pivot = new Vector2(PivotXWhenUnitsAreShown, DefaultUnitsPivot);
                    _shotScoreTxt.text = string.Format(ShotScoreFormat, scoreString);
                    _shotScoreUnitsTxt.text = UnitsConverter.CurrentDistanceUnitsShort;
                }
                break;
            case CGameScoreCard.POINTS_TYPE.POINTS:
                _shotScoreTxt.GetComponent<RectTransform>().pivot = new Vector2(PivotXWhenUnitsAreShown, DefaultUnitsPivot);
                _shotScoreTxt.text = string.Format(ShotScoreFormat, scoreString);
                _shotScoreUnitsTxt.text = "PTS";
                break;
            case CGameScoreCard.POINTS_TYPE.INCHES:
                _shotScoreTxt.GetComponent<RectTransform>().pivot = new Vector2(DefaultUnitsPivot, DefaultUnitsPivot);
                _shotScoreTxt.text = string.Format(ShotScoreFormat, scoreString);
                _shotScoreUnitsTxt.text = string.Empty;
                break;
        }

        var font = isTotal ? _boldFont : _thinFont;
        _shotScoreUnitsTxt.font = font;
        _shotScoreTxt.font = font;
    }

    /// <summary>
    /// The divider reference is optional, and Reset does not hide it again.
    /// </summary>
    public void EnableRightDivider()
    {
        if (_rightDividerGo != null)
        {
            _rightDividerGo.SetActive(true);
        }
    }

    /// <summary>
    /// Instantiates a copy of this cell's object under the same parent, activates it and returns
    /// its ShotItemView.
    /// </summary>
    public ShotItemView CloneItself(bool reset)
    {
        var clone = Instantiate(gameObject, transform.parent);
        clone.SetActive(true);
        ShotItemView shotClone = clone.GetComponent<ShotItemView>();
        if (reset)
        {
            Reset();
        }

        return shotClone;
    }

    /// <summary>
    /// Leaves the shot label, fonts and pivot as they were set.
    /// </summary>
    public void Reset()
    {
        _shotScoreTxt.text = string.Empty;
        _shotScoreUnitsTxt.text = string.Empty;
        MarkBestShot(false);
    }
}
