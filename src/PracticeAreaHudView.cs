/*
 * Drives the on-screen practice-area panel. An Animator switches between a short and an extended
 * layout, labels show live hit statistics and the current target, and the settings button is
 * recoloured to show whether a mode is active. Setup must be called before the show methods, since
 * it fetches the Animator and the settings view they use.
 */
using DalviRelWrapper;
using UnityEngine;
using UnityEngine.UI;

public class PracticeAreaHudView : MonoBehaviour
{
    #region Prefab Fields

    [SerializeField]
    Text HeaderLabel;
    [SerializeField]
    Text AccuracyLabel;
    [SerializeField]
    Text HitsLabel;
    [SerializeField]
    Text MissesLabel;

    [SerializeField]
    Text FieldNameLabel;
    [SerializeField]
    Text DistanceLabel;

    [SerializeField]
    MultipleImageButton SettingsButton;

    [SerializeField]
    private Button _closeButton;

    #endregion

    private Animator _animator;
    private PracticeAreaSettingsView _practiceAreaSettingsView;

    /// <summary>
    /// Animator state names played for the short and the extended layout.
    /// </summary>
    private string ShortViewState = "PGDisabled";
    private string ExtendedViewState = "PGEnabled";

    /// <summary>
    /// Inactive look: grey at rest, the same green as the active look when highlighted or pressed.
    /// </summary>
    private ColorBlock _disabledButtonColors = new ColorBlock()
    {
        colorMultiplier = 1f,
        normalColor =  new Color(0.7f, 0.7f, 0.7f),
        highlightedColor = new Color(0.54901963f, 0.7764706f, 0.007843138f),
        pressedColor = new Color(0.54901963f, 0.7764706f, 0.007843138f),
        disabledColor = new Color(0.7f, 0.7f, 0.7f),
    };

    /// <summary>
    /// Active look: green at rest; highlighted and pressed are darker, and Unity's Color-by-float
    /// product scales alpha too, giving 0.8 opacity.
    /// </summary>
    private ColorBlock _enabledButtonColors = new ColorBlock()
    {
        colorMultiplier = 1f,
        normalColor = new Color(0.54901963f, 0.7764706f, 0.007843138f),
        highlightedColor = new Color(0.54901963f, 0.7764706f, 0.007843138f)*0.8f,
        pressedColor = new Color(0.54901963f, 0.7764706f, 0.007843138f)*0.8f,
        disabledColor = new Color(0.7f, 0.7f, 0.7f),
    };

    public void Setup()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        if (_practiceAreaSettingsView == null)
        {
            _practiceAreaSettingsView = CGameManager.instance.UiHolder.PracticeAreaSettingsView;
        }
    }

    public void ShowLite()
    {
        ChangeButtonColorToInActive();
        _animator.Play(ShortViewState);
    }

    public void ShowExtended()
    {
        ChangeButtonColorToActive();
        _animator.Play(ExtendedViewState);
        // Dashes replace the previous figures until UpdateStatistics fills the labels again.
        AccuracyLabel.text = HitsLabel.text = MissesLabel.text = "-";
    }

    public void Hide()
    {
        _animator.Play(ShortViewState);
    }

    public void CloseButtonClicked()
    {
        _practiceAreaSettingsView.ShutDownGame();
    }

    /// <summary>
    /// Opens the settings only when the membership grants the practice-green settings feature and
    /// the user is logged in; otherwise an upgrade or login warning is shown beside the button for
    /// three seconds.
    /// </summary>
    public void OpenSettings()
    {
        if (MembershipManager.GetAccess(STSWMMSFeatureFlagType.Settings_PracticeGreen))
        {
            if (!LoginManager.IsUserLoggedIn)
            {
                MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(this.SettingsButton.gameObject, "WARNING", "You must log in to use Practice Area", 3f);
            }
            else
            {
                _practiceAreaSettingsView.Show(true);
            }
        }
        else
        {
            MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(this.SettingsButton.gameObject, null, null, 3f);
        }
    }

    public void SetHeader(string headerText)
    {
        HeaderLabel.text = headerText;
    }

    /// <summary>
    /// Accuracy is a fraction shown as a whole percentage: 0.666 becomes "67".
    /// </summary>
    public void UpdateStatistics(PerformanceData targetGreenPerfomanceData)
    {
        AccuracyLabel.text = string.Format("{0}", Mathf.RoundToInt(targetGreenPerfomanceData.Accuracy * 100));
        HitsLabel.text = string.Format("{0}", targetGreenPerfomanceData.Hits);
        MissesLabel.text = string.Format("{0}", targetGreenPerfomanceData.Misses);
    }

    /// <summary>
    /// The distance goes through UnitsConverter into the current display unit, is rounded, and is
    /// followed by that unit's short name.
    /// </summary>
    public void UpdateTargetStatistics(string fieldName, float fieldYardsDistance)
    {
        FieldNameLabel.text = string.Format("{0}", fieldName);
        DistanceLabel.text = string.Format("{0} {1}", Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(fieldYardsDistance)), UnitsConverter.CurrentDistanceUnitsShort);
    }

    public void ChangeButtonColorToActive()
    {
        SettingsButton.colors = _enabledButtonColors;
    }

    private void ChangeButtonColorToInActive()
    {
        SettingsButton.colors = _disabledButtonColors;
    }

    /// <summary>
    /// true disables both the settings and close buttons; false enables them.
    /// </summary>
    public void BlockButtons(bool block)
    {
        var enable = !block;
        SettingsButton.SetDisabled(!enable);
        _closeButton.interactable = enable;
    }
}
