using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge HUD panel of the player up: his name, the round being played and his score in each
/// round.
/// </summary>
public class RoundsAndTurnsView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/Challenge/RoundsAndTurns";
    private const string RoundFormat = "ROUND {0} OF {1}";
    private const string RoundScoreFormat = "{0}: {1}";
    private const string NoScore = "-";
    private const string ScoresSeparator = "   ";

    [SerializeField] private Text _playerNameTxt;
    [SerializeField] private Text _roundTxt;
    [SerializeField] private Text _scoresTxt;

    private int _rounds;

    /// <summary>
    /// Made for the given number of rounds; it stays hidden until Show(true).
    /// </summary>
    public static RoundsAndTurnsView Create(int rounds)
    {
        GameObject prefab = Resources.Load<GameObject>(PathToPrefab);
        GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
        RoundsAndTurnsView view = Instantiate(prefab, mainCanvas.transform).GetComponent<RoundsAndTurnsView>();
        view._rounds = rounds;
        view.Reset();
        view.Show(false);
        return view;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Shows the player's score in each round played, formatted for the points type, and a dash for
    /// the rounds to come.
    /// </summary>
    public void SetRoundsAndScores(string playerName, IList<float> scores, int totalRounds, CGameScoreCard.POINTS_TYPE pointsType, uint currentRound)
    {
        _playerNameTxt.text = playerName.ToUpper();
        _roundTxt.text = string.Format(RoundFormat, currentRound, totalRounds);

        var roundScores = new List<string>();
        for (int i = 0; i < totalRounds; i++)
        {
            string score = i < scores.Count ? CGameScoreCard.GetFormattedScoreWithUnits(scores[i], pointsType) : string.Empty;
            roundScores.Add(string.Format(RoundScoreFormat, i + 1, score == string.Empty ? NoScore : score));
        }
        _scoresTxt.text = string.Join(ScoresSeparator, roundScores.ToArray());
    }

    public void Reset()
    {
        _playerNameTxt.text = string.Empty;
        _roundTxt.text = string.Format(RoundFormat, 1, _rounds);
        _scoresTxt.text = string.Empty;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
