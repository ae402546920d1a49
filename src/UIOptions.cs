using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Options panel of the challenges: number of players and their handedness, number of rounds, the
/// distance to the pin (closest to the pin, target practice) or the fairway width (long drive). The
/// game starts once the player confirms; a tutorial hint then stays up until the first shot.
/// </summary>
public class UIOptions : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/Challenge/ChallengeOptions";
    private const int MaxPlayers = 4;
    private const int MaxRounds = 10;
    /// <summary>
    /// Dropdown indices, not values: 3 rounds and 100 yards.
    /// </summary>
    private const int DefaultRoundsIndex = 2;
    private const int DefaultYardsToPinIndex = 2;
    private const string TutorialText = "TAKE YOUR SHOT WHEN READY";

    private static readonly int[] YardsToPinItems = { 50, 75, 100, 125, 150, 175, 200, 225, 250 };
    private static readonly LongDriveGameType.LONGDRIVE_DIFFICULTY[] DifficultyItems =
    {
        LongDriveGameType.LONGDRIVE_DIFFICULTY.EASY,
        LongDriveGameType.LONGDRIVE_DIFFICULTY.MEDIUM,
        LongDriveGameType.LONGDRIVE_DIFFICULTY.HARD
    };

    [SerializeField] private Text _headerTxt;
    [SerializeField] private Dropdown _playersDropdown;
    [SerializeField] private Dropdown _roundsDropdown;
    [SerializeField] private Dropdown _yardsToPinDropdown;
    [SerializeField] private Dropdown _difficultyDropdown;
    [SerializeField] private Toggle _player1LeftHandedToggle;
    [SerializeField] private Toggle _player2LeftHandedToggle;
    [SerializeField] private Toggle _player3LeftHandedToggle;
    [SerializeField] private Toggle _player4LeftHandedToggle;
    [SerializeField] private Button _startButton;
    [SerializeField] private Text _tutorialTxt;

    private CGameManager.GAME_RULES_TYPE _gameRulesType;
    private bool _isTutorialActive;

    public bool isReadyForGameStart { get; private set; }

    public int playersPlaying
    {
        get { return _playersDropdown.value + 1; }
    }

    /// <summary>
    /// The panel is made once per scene under the main canvas and kept for the next challenge.
    /// </summary>
    public static UIOptions Create()
    {
        GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
        UIOptions options = mainCanvas.GetComponentInChildren<UIOptions>(true);
        if (options == null)
        {
            GameObject prefab = Resources.Load<GameObject>(PathToPrefab);
            options = Instantiate(prefab, mainCanvas.transform).GetComponent<UIOptions>();
        }

        return options;
    }

    private void Awake()
    {
        _startButton.onClick.AddListener(OnStartButtonClicked);
    }

    /// <summary>
    /// Fills the choices for the selected challenge and shows them with their defaults; the game waits
    /// until they are confirmed.
    /// </summary>
    public void InitialSetUp()
    {
        _gameRulesType = CGameSelectManager.GameSelected;
        isReadyForGameStart = false;
        _isTutorialActive = false;

        switch (_gameRulesType)
        {
            case CGameManager.GAME_RULES_TYPE.LongDrive:
                _headerTxt.text = "LONG DRIVE";
                break;
            case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                _headerTxt.text = "CLOSEST TO PIN";
                break;
            case CGameManager.GAME_RULES_TYPE.Bullseye:
                _headerTxt.text = "TARGET PRACTICE";
                break;
        }

        _playersDropdown.ClearOptions();
        _playersDropdown.AddOptions(Enumerable.Range(1, MaxPlayers).Select(players => players + (players == 1 ? " PLAYER" : " PLAYERS")).ToList());
        _playersDropdown.SetValueWithoutNotify(0);

        _roundsDropdown.ClearOptions();
        _roundsDropdown.AddOptions(Enumerable.Range(1, MaxRounds).Select(rounds => rounds + (rounds == 1 ? " ROUND" : " ROUNDS")).ToList());
        _roundsDropdown.SetValueWithoutNotify(DefaultRoundsIndex);

        _yardsToPinDropdown.ClearOptions();
        _yardsToPinDropdown.AddOptions(YardsToPinItems.Select(yards => string.Format("{0} {1}",
            Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(yards)), UnitsConverter.CurrentDistanceUnitsShort)).ToList());
        _yardsToPinDropdown.SetValueWithoutNotify(DefaultYardsToPinIndex);

        // Long drive reads the width in the current units.
        _difficultyDropdown.ClearOptions();
        _difficultyDropdown.AddOptions(DifficultyItems.Select(difficulty => string.Format("{0} - {1} {2}",
            difficulty, (int)difficulty, UnitsConverter.CurrentDistanceUnitsShort)).ToList());
        _difficultyDropdown.SetValueWithoutNotify(0);

        _player1LeftHandedToggle.SetIsOnWithoutNotify(CGameManager.instance.UiHolder.GameSettings.IsHandnessLefty);
        _player2LeftHandedToggle.SetIsOnWithoutNotify(false);
        _player3LeftHandedToggle.SetIsOnWithoutNotify(false);
        _player4LeftHandedToggle.SetIsOnWithoutNotify(false);

        _tutorialTxt.gameObject.SetActive(false);
        gameObject.SetActive(true);
        UpdateOptionsShown();
    }

    public bool GetPlayerHandedness(int player)
    {
        return GetPlayerHandednessToggle(player).isOn;
    }

    public int GetNumberOfRounds()
    {
        return _roundsDropdown.value + 1;
    }

    public float GetYardsToPin()
    {
        return YardsToPinItems[_yardsToPinDropdown.value];
    }

    public LongDriveGameType.LONGDRIVE_DIFFICULTY GetDifficultyLongDrive()
    {
        return DifficultyItems[_difficultyDropdown.value];
    }

    public bool IsTutorialActive()
    {
        return _isTutorialActive;
    }

    public void TurnOffTutorial()
    {
        _isTutorialActive = false;
        _tutorialTxt.gameObject.SetActive(false);
    }

    public void FadeOutTutorial()
    {
        TurnOffTutorial();
    }

    /// <summary>
    /// The start button's handler: the options are confirmed and the tutorial hint shows.
    /// </summary>
    public void OnStartButtonClicked()
    {
        isReadyForGameStart = true;
        UpdateOptionsShown();
        _tutorialTxt.text = TutorialText;
        _tutorialTxt.gameObject.SetActive(true);
        _isTutorialActive = true;
    }

    /// <summary>
    /// Until confirmed, shows the choices the selected challenge uses.
    /// </summary>
    private void UpdateOptionsShown()
    {
        bool show = !isReadyForGameStart;

        _headerTxt.gameObject.SetActive(show);
        _playersDropdown.gameObject.SetActive(show);
        _roundsDropdown.gameObject.SetActive(show);
        _yardsToPinDropdown.gameObject.SetActive(show && _gameRulesType != CGameManager.GAME_RULES_TYPE.LongDrive);
        _difficultyDropdown.gameObject.SetActive(show && _gameRulesType == CGameManager.GAME_RULES_TYPE.LongDrive);
        for (int player = 1; player <= MaxPlayers; player++)
        {
            GetPlayerHandednessToggle(player).gameObject.SetActive(show);
        }
        _startButton.gameObject.SetActive(show);
    }

    private Toggle GetPlayerHandednessToggle(int player)
    {
        switch (player)
        {
            case 1:
                return _player1LeftHandedToggle;
            case 2:
                return _player2LeftHandedToggle;
            case 3:
                return _player3LeftHandedToggle;
            default:
                return _player4LeftHandedToggle;
        }
    }
}
