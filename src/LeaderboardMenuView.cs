/*
 * Manages a menu bar holding a logo button, a leaderboard button and two distance readouts. Init
 * links the bar to a ChallengeLeaderboard so the button shows that screen, and the remaining
 * methods toggle or inspect the bar's parts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LeaderboardMenuView : MonoBehaviour
{
    [SerializeField] private GameObject _logoBtnGo;
    [SerializeField] private Button _leaderboardBtn;
    [SerializeField] private NumericData _challengeOfflineDistance;
    [SerializeField] private NumericData _challengeTotalDistance;

    private ChallengeLeaderboard _challengeLeaderboard;

    public void Init(ChallengeLeaderboard challengeLeaderboard)
    {
        // Moves the bar to child position 13 under its parent; in Unity UI later siblings draw on
        // top of earlier ones.
        transform.SetSiblingIndex(13);
        _challengeLeaderboard = challengeLeaderboard;
        _leaderboardBtn.onClick.AddListener(OnLeaderboardButtonClicked);
    }

    /// <summary>
    /// Does nothing if Init received null.
    /// </summary>
    private void OnLeaderboardButtonClicked()
    {
        if (_challengeLeaderboard != null)
        {
            _challengeLeaderboard.DisplayScreen(true);
        }
    }

    public void SetAllActive(bool active)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Each readout is toggled through its parent object, the panel that holds the NumericData.
    /// </summary>
    public void SetDistancePanelsActive(bool active)
    {
        _challengeOfflineDistance.transform.parent.gameObject.SetActive(active);
        _challengeTotalDistance.transform.parent.gameObject.SetActive(active);
    }

    public void SetButtonsActive(bool active)
    {
        _logoBtnGo.SetActive(active);
        _leaderboardBtn.gameObject.SetActive(active);   
    }

    /// <summary>
    /// True only when every direct child is active in the hierarchy, and true when there are no
    /// children. Because activeInHierarchy also checks parents, an inactive bar yields false.
    /// </summary>
    public bool AreAllActive()
    {
        bool activated = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy) continue;
            activated = false;
            break;
        }

        return activated;
    }

    public bool AreButtonsActive()
    {
        return _logoBtnGo.activeInHierarchy && _leaderboardBtn.gameObject.activeInHierarchy;
    }

    public bool AreDistancePanelsActive()
    {
        return _challengeTotalDistance.transform.parent.gameObject.activeInHierarchy && _challengeOfflineDistance.transform.parent.gameObject.activeInHierarchy;
    }

    public NumericData GetOfflineDistanceNumericData()
    {
        return _challengeOfflineDistance;
    }

    public NumericData GetTotalDistanceNumericData()
    {
        return _challengeTotalDistance;
    }
}
