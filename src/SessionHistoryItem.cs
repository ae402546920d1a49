/*
 * One row of session history: UpdateItem fills date, duration, shot and club counts and stores the
 * activity, which the click handlers then pass to their callbacks. Each icon setter first hides
 * every icon group and then shows only the one that fits, for play modes, challenges or game
 * improvement. Matching icons can be greyed and made non-interactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class SessionHistoryItem : MonoBehaviour
{
    [SerializeField] private Text _date;
    [SerializeField] private Text _duration;
    [SerializeField] private Text _shots;
    [SerializeField] private Text _clubs;
    [SerializeField] private GameObject _pgIcon;
    [SerializeField] private GameObject _fairwayIcon;
    [SerializeField] private GameObject _paHybridIcon;
    [SerializeField] private Image _ctpIcon;
    [SerializeField] private Image _ldIcon;
    [SerializeField] private Image _tpIcon;
    [SerializeField] private Image _saIcon;
    [SerializeField] private Image _bmIcon;
    [SerializeField] private Image _wmIcon;
    [SerializeField] private GameObject _pgIsNotAvailable;

    public System.Action<HistoryActivityData> OnActivityItemClick;
    public System.Action<int, System.DateTime> OnPGButtonClick;
    public System.Action<int, CGameManager.GAME_RULES_TYPE> OnChallengeButtonClick;
    public System.Action<int, System.DateTime> OnSAButtonClick;
    public System.Action<int, System.DateTime> OnBMButtonClick;
    public System.Action<int, System.DateTime> OnWmButtonClick;

    /// <summary>
    /// Tint for a disabled icon; enabled icons are white.
    /// </summary>
    private Color greyColor = new Color(0.1f, 0.1f, 0.1f, 0.3f);

    private HistoryActivityData _activityData;

    /// <summary>
    /// Must run before any button click, since every handler reads _activityData. "g" prints short
    /// date and time in the current culture.
    /// </summary>
    public void UpdateItem(HistoryActivityData activityData, int shotsCount)
    {
        _activityData = activityData;
        _date.text = _activityData.StartTime.ToString("g");
        _duration.text = CreateFormattedTimeEntry(_activityData.DurationInSeconds);
        _shots.text = shotsCount.ToString();
        _clubs.text = _activityData.ClubsUsed.Length.ToString();
    }

    /// <summary>
    /// Every icon setter calls this first, so icons from an earlier setter never stay visible.
    /// </summary>
    private void DisableAllIcons()
    {
        _pgIcon.transform.parent.gameObject.SetActive(false);
        _pgIcon.gameObject.SetActive(false);
        _fairwayIcon.gameObject.SetActive(false);
        _paHybridIcon.gameObject.SetActive(false);
        
        _ctpIcon.transform.parent.gameObject.SetActive(false);
        _ldIcon.transform.parent.gameObject.SetActive(false);
        _tpIcon.transform.parent.gameObject.SetActive(false);
        
        _saIcon.transform.parent.gameObject.SetActive(false);
        _bmIcon.transform.parent.gameObject.SetActive(false);
        _wmIcon.transform.parent.gameObject.SetActive(false);

        _pgIsNotAvailable.SetActive(false);
    }
    
    /// <summary>
    /// Both flags show the hybrid icon, one flag shows its own icon, neither hides the icon parent
    /// and shows the not-available marker.
    /// </summary>
    public void SetPGAvailable(bool pgAvailable, bool fairwayAvailable)
    {
        DisableAllIcons();
        
        _pgIcon.transform.parent.gameObject.SetActive(pgAvailable || fairwayAvailable); // icon parent
        _pgIcon.gameObject.SetActive(pgAvailable && !fairwayAvailable);
        _fairwayIcon.gameObject.SetActive(!pgAvailable && fairwayAvailable);
        _paHybridIcon.gameObject.SetActive(pgAvailable && fairwayAvailable);

        _pgIsNotAvailable.gameObject.SetActive(!pgAvailable && !fairwayAvailable);
    }

    /// <summary>
    /// Only the icon matching the type is shown; it is greyed and its button made non-interactive
    /// when disableIcon is set, and Bullseye maps to the tp icon. Non-matching icons stay white and
    /// interactive but hidden.
    /// </summary>
    public void SetChallengeIcon(CGameManager.GAME_RULES_TYPE challengeType, bool disableIcon)
    {
        DisableAllIcons();
        
        _ctpIcon.transform.parent.gameObject.SetActive(challengeType == CGameManager.GAME_RULES_TYPE.ClosestToPin); // icon parent
        _ldIcon.transform.parent.gameObject.SetActive(challengeType == CGameManager.GAME_RULES_TYPE.LongDrive); // icon parent
        _tpIcon.transform.parent.gameObject.SetActive(challengeType == CGameManager.GAME_RULES_TYPE.Bullseye); // icon parent
        
        var ctpIconState = challengeType == CGameManager.GAME_RULES_TYPE.ClosestToPin && disableIcon; 
        _ctpIcon.color = !ctpIconState ? Color.white : greyColor;
        _ctpIcon.transform.parent.GetComponent<Button>().interactable = !ctpIconState;
        
        var ldIconState = challengeType == CGameManager.GAME_RULES_TYPE.LongDrive && disableIcon; 
        _ldIcon.color = !ldIconState ? Color.white : greyColor;
        _ldIcon.transform.parent.GetComponent<Button>().interactable = !ldIconState;
            
        var tpIconState = challengeType == CGameManager.GAME_RULES_TYPE.Bullseye && disableIcon; 
        _tpIcon.color = !tpIconState ? Color.white : greyColor;
        
        _tpIcon.transform.parent.GetComponent<Button>().interactable = !tpIconState;
    }

    /// <summary>
    /// Same pattern as SetChallengeIcon for skills assessment, bag mapping and wedge matrix.
    /// </summary>
    public void SetGameImprovementIcon(CGameManager.GAME_RULES_TYPE gameType, bool disableIcon)
    {
        DisableAllIcons();
        
        _saIcon.transform.parent.gameObject.SetActive(gameType == CGameManager.GAME_RULES_TYPE.SkillsAssessment); // icon parent
        _bmIcon.transform.parent.gameObject.SetActive(gameType == CGameManager.GAME_RULES_TYPE.BagMapping); // icon parent
        _wmIcon.transform.parent.gameObject.SetActive(gameType == CGameManager.GAME_RULES_TYPE.WedgeMatrix); // icon parent
        
        var saIconState = gameType == CGameManager.GAME_RULES_TYPE.SkillsAssessment && disableIcon; 
        _saIcon.color = !saIconState ? Color.white : greyColor;
        _saIcon.transform.parent.GetComponent<Button>().interactable = !saIconState;
        
        var bmIconState = gameType == CGameManager.GAME_RULES_TYPE.BagMapping && disableIcon; 
        _bmIcon.color = !bmIconState ? Color.white : greyColor;
        _bmIcon.transform.parent.GetComponent<Button>().interactable = !bmIconState;
            
        var wmIconState = gameType == CGameManager.GAME_RULES_TYPE.WedgeMatrix && disableIcon; 
        _wmIcon.color = !wmIconState ? Color.white : greyColor;
        _wmIcon.transform.parent.GetComponent<Button>().interactable = !wmIconState;
    }

    /// <summary>
    /// Under 60 s rounds up to 1 minute, and 60 minutes exactly stays "60 MIN". Examples: 3725 s is
    /// 62 min, "1:02 HRS"; 1440 min gives "24:00 HRS"; 90000 s is 1500 min, "1 DAYS / 1:00 HRS".
    /// </summary>
    private string CreateFormattedTimeEntry(int seconds)
    {
        int minutes = seconds / 60;
        if (minutes == 0)
        {
            minutes = 1;
        }

        if (minutes > 60)
        {
            if (minutes > 1440)
            {
                int days = minutes / 1440;
                int leftover = minutes % 1440;
                return $"{days} DAYS / {leftover / 60}:{leftover % 60:D2} HRS";
            }

            return $"{minutes / 60}:{minutes % 60:D2} HRS";
        }

        return $"{minutes} MIN";
    }

    /// <summary>
    /// Each click handler invokes its callback only if one is set.
    /// </summary>
    public void OnActivityButtonClick()
    {
        OnActivityItemClick?.Invoke(_activityData);
    }

    public void OnPGButtonClicked()
    {
        OnPGButtonClick?.Invoke(_activityData.MainActivityId, _activityData.StartTime);
    }

    /// <summary>
    /// The three challenge buttons share one callback that carries the activity id and the
    /// challenge type.
    /// </summary>
    public void OnCTPButtonClicked()
    {
        OnChallengeButtonClick?.Invoke(_activityData.MainActivityId, CGameManager.GAME_RULES_TYPE.ClosestToPin);
    }
    public void OnLDButtonClicked()
    {
        OnChallengeButtonClick?.Invoke(_activityData.MainActivityId, CGameManager.GAME_RULES_TYPE.LongDrive);
    }
    public void OnTPButtonClicked()
    {
        OnChallengeButtonClick?.Invoke(_activityData.MainActivityId, CGameManager.GAME_RULES_TYPE.Bullseye);
    }

    public void OnSAButtonClicked()
    {
        OnSAButtonClick?.Invoke(_activityData.MainActivityId, _activityData.StartTime);
    }
    public void OnBMButtonClicked()
    {
        OnBMButtonClick?.Invoke(_activityData.MainActivityId, _activityData.StartTime);
    }
    public void OnWMButtonClicked()
    {
        OnWmButtonClick?.Invoke(_activityData.MainActivityId, _activityData.StartTime);
    }
}
