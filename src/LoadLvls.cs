/*
 * Menu buttons record which game rules type was picked, then load the game scene only if the
 * security service reports both IsConnected and IsLicenseChecked. When both are true, the user is
 * updated, the choice is passed on through CGameSelectManager.GameSelected, and the scene is
 * loaded through AsyncSceneLoadingView after UIData is cleared. Otherwise a feedback text is shown
 * and hidden again after five seconds. _selectedGameType is the only state passed from a button
 * handler to LoadLevel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLvls : MonoBehaviour {
    public const string SplashLevelName = "SplashSceneNew";
	public const string MainMenuLevelName = "MainNew";
    public const string GameLevelName = "OLD_DrivingRange_Mountain_new";

    /// <summary>
    /// Each Load… handler sets this before calling VerifyESN, and LoadLevel reads it. It must be
    /// assigned first.
    /// </summary>
    private CGameManager.GAME_RULES_TYPE _selectedGameType;

    [SerializeField]
    private Text _dashboardUserFeedback;
    #region Loading routine
    public void Load(string name)
    {
        MonoSingleton<UIData>.Singleton.ClearAll();
        AsyncSceneLoadingView.LoadScene(name, 3f);
    }

    public IEnumerator LoadLevelDelayed(string name)
    {
        // Waits two seconds, then loads with SceneManager instead of the async view. It has effect
        // only when run through StartCoroutine, since calling an iterator directly runs none of
        // its body.
        yield return new WaitForSeconds(2);
        MonoSingleton<UIData>.Singleton.ClearAll();
        SceneManager.LoadScene(name);
    }
    #endregion // Loading routine

    #region Game Loading Staff

    public void LoadPracticeLevel()
    {
        _selectedGameType = CGameManager.GAME_RULES_TYPE.Practice;
        VerifyESN();
    }

    public void LoadLongDrivChallenge()
    {
        _selectedGameType = CGameManager.GAME_RULES_TYPE.LongDrive;
        VerifyESN();

    }

    public void LoadTargetPracticeChallenge()
    {
        _selectedGameType = CGameManager.GAME_RULES_TYPE.Bullseye;
        VerifyESN();

    }

    public void LoadClosestToPinChallenge()
    {
        _selectedGameType = CGameManager.GAME_RULES_TYPE.ClosestToPin;
        VerifyESN();

    }

    public void LoadSkillsAssessment()
    {
        _selectedGameType = CGameManager.GAME_RULES_TYPE.SkillsAssessment;
        VerifyESN();

    }

    public void LoadBagMapping()
    {
        _selectedGameType = CGameManager.GAME_RULES_TYPE.BagMapping;
        VerifyESN();

    }

    public void LoadWedgeMatrix()
    {
        _selectedGameType = CGameManager.GAME_RULES_TYPE.WedgeMatrix;
        VerifyESN();
    }
    private void VerifyESN()
    {
        var security = Security.SecurityWrapperService.Instance;
        // Both flags must be true. If either is false, no scene loads and only the warning
        // appears.
        if (security.IsConnected && security.IsLicenseChecked)
        {
            LoginManager.UpdateUser();
            LoadLevel();
        }
        else
        {
            ShowDeviceConnectivityWarning();
        }
    }

    private void ShowDeviceConnectivityWarning()
    {
        _dashboardUserFeedback.gameObject.SetActive(true);
        _dashboardUserFeedback.text = "Please Verify Device Connectivity";

        // Stops any pending hide from an earlier warning, so repeated clicks restart the
        // five-second timer. It also cancels any LoadLevelDelayed running on this component.
        StopAllCoroutines();
        StartCoroutine(HideObjectThrough(5, _dashboardUserFeedback.gameObject));
    }

    private IEnumerator HideObjectThrough(float seconds, GameObject go)
    {
        yield return new WaitForSeconds(seconds);
        go.SetActive(false);
    }

    private void LoadLevel()
    {
        // This static is set before Load starts the scene change.
        CGameSelectManager.GameSelected = _selectedGameType;

        Load(GameLevelName);
    }
    #endregion
}
