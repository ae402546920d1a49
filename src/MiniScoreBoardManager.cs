using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small scoreboard of the challenge HUD: three rows, column 1 the player's name (multiplayer)
/// or the date of a stored result (single player), column 2 the score.
/// </summary>
public class MiniScoreBoardManager : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/Challenge/MiniScoreBoard";
    private const string MultiPlayerHeader = "LEADERBOARD";
    private const string SinglePlayerHeader = "TOP SCORES";
    private const string PlayerColumnHeader = "PLAYER";
    private const string DateColumnHeader = "DATE";
    private const string ScoreColumnHeader = "SCORE";

    [SerializeField] private Text _headerTxt;
    [SerializeField] private Text _column1HeaderTxt;
    [SerializeField] private Text _column2HeaderTxt;
    [SerializeField] private Text _row1Column1Txt;
    [SerializeField] private Text _row1Column2Txt;
    [SerializeField] private Text _row2Column1Txt;
    [SerializeField] private Text _row2Column2Txt;
    [SerializeField] private Text _row3Column1Txt;
    [SerializeField] private Text _row3Column2Txt;

    /// <summary>
    /// The board is made once per scene under the main canvas and kept for the next challenge; it
    /// starts hidden.
    /// </summary>
    public static MiniScoreBoardManager Create()
    {
        GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
        MiniScoreBoardManager scoreBoard = mainCanvas.GetComponentInChildren<MiniScoreBoardManager>(true);
        if (scoreBoard == null)
        {
            GameObject prefab = Resources.Load<GameObject>(PathToPrefab);
            scoreBoard = Instantiate(prefab, mainCanvas.transform).GetComponent<MiniScoreBoardManager>();
        }

        scoreBoard.Display(false);
        return scoreBoard;
    }

    public void SetUp(bool isSinglePlayer)
    {
        _headerTxt.text = isSinglePlayer ? SinglePlayerHeader : MultiPlayerHeader;
        _column1HeaderTxt.text = isSinglePlayer ? DateColumnHeader : PlayerColumnHeader;
        _column2HeaderTxt.text = ScoreColumnHeader;

        for (int row = 0; row < 3; row++)
        {
            UpdateDataRow(row, 1, string.Empty);
            UpdateDataRow(row, 2, string.Empty);
        }
    }

    public void Display(bool display)
    {
        gameObject.SetActive(display);
    }

    /// <summary>
    /// Row 0 to 2, column 1 (name or date) or 2 (score).
    /// </summary>
    public void UpdateDataRow(int row, int column, string text)
    {
        GetCell(row, column).text = text;
    }

    private Text GetCell(int row, int column)
    {
        switch (row)
        {
            case 0:
                return column == 1 ? _row1Column1Txt : _row1Column2Txt;
            case 1:
                return column == 1 ? _row2Column1Txt : _row2Column2Txt;
            default:
                return column == 1 ? _row3Column1Txt : _row3Column2Txt;
        }
    }
}
