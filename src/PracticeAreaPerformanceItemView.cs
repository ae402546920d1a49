/*
 * Fills one row of the performance summary from a PerformanceData. The row shows target and club
 * text, a field icon chosen by game type, the distance in display units, and the shot, hit, miss
 * and accuracy figures.
 */
using UnityEngine;
using UnityEngine.UI;

public class PracticeAreaPerformanceItemView : MonoBehaviour, IPerformaceItem
{
    [SerializeField]
    Text TargetLabel;
    [SerializeField]
    Text ClubLabel;
    [SerializeField]
    Text DistanceLabel;
    [SerializeField]
    Text ShotsLabel;
    [SerializeField]
    Text HitsLabel;
    [SerializeField]
    Text MissesLabel;
    [SerializeField]
    Text AccuracyLabel;

    [SerializeField]
    private RectTransform _distanceHeaderTransform;

    [SerializeField]
    private GameObject _dogTargetIcon;
    [SerializeField]
    private GameObject[] PGTargetIcons;
    [SerializeField]
    private GameObject[] FairwaysTargetIcons;

    #region Implementation of IPerformaceItem

    public GameObject GameObject
    {
        get { return gameObject; }
    }

    public void FillData(PerformanceData perfomanceData)
    {
        TargetLabel.text = string.Format("TARGET: {0}", perfomanceData.FieldType);
        ClubLabel.text = string.Format("CLUB: {0}", perfomanceData.ClubName);

        var fieldType = perfomanceData.FieldType;
        SetCorrectImage(fieldType, perfomanceData.GameType);

        bool isFairwayGameType = perfomanceData.GameType == PracticeAreaGameType.Fairways;
        // Fairways rows shift the distance header 15 units left and show _dogTargetIcon; other
        // rows reset the header to 0 and hide it, keeping the existing y.
        _distanceHeaderTransform.anchoredPosition = new Vector2(isFairwayGameType ? -15f : 0f, _distanceHeaderTransform.anchoredPosition.y);
        _dogTargetIcon.SetActive(isFairwayGameType);

        // For fairways, the second field of each difficulty (Easy2, Med2, Hard2) shows N/A instead
        // of a distance.
        if (isFairwayGameType && (fieldType == PracticeAreaFieldType.Easy2 || fieldType == PracticeAreaFieldType.Med2 || fieldType == PracticeAreaFieldType.Hard2))
        {
            DistanceLabel.text = "N/A";
        }
        else
        {
            DistanceLabel.text = string.Format("{0} {1}", Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(perfomanceData.Distance)), UnitsConverter.CurrentDistanceUnitsShort);
        }

        ShotsLabel.text = string.Format("{0}", perfomanceData.Shots);
        HitsLabel.text = string.Format("{0}", perfomanceData.Hits);
        MissesLabel.text = string.Format("{0}", perfomanceData.Misses);
        // Accuracy 0.25 is shown as "25".
        AccuracyLabel.text = string.Format("{0}", Mathf.RoundToInt(perfomanceData.Accuracy * 100));
    }

    #endregion

    /// <summary>
    /// Turns on the icon at the field's index in the array for the game type. The bound check uses
    /// the practice-greens array length for both modes, so FairwaysTargetIcons must hold at least
    /// as many entries.
    /// </summary>
    private void SetCorrectImage(PracticeAreaFieldType fieldType, PracticeAreaGameType gameType)
    {
        var fieldIdx = fieldType.ToIndex();
        if (fieldIdx > PGTargetIcons.Length - 1) throw new System.Exception("Index of field is higher than count in field images");

        if (gameType == PracticeAreaGameType.PracticeGreens)
        {
            PGTargetIcons[fieldIdx].SetActive(true);
        }
        else
        {
            FairwaysTargetIcons[fieldIdx].SetActive(true);
        }
    }
}
