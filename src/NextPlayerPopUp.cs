using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup of a multiplayer challenge that names the round and the player up.
/// </summary>
public class NextPlayerPopUp : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/Challenge/NextPlayerPopUp";
    private const string NextPlayerFormat = "NEXT UP: {0}";

    [SerializeField] private Text _roundTxt;
    [SerializeField] private Text _playerNameTxt;

    /// <summary>
    /// The popup under the main canvas, made hidden on first use.
    /// </summary>
    public static NextPlayerPopUp instance
    {
        get
        {
            GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
            NextPlayerPopUp popUp = mainCanvas.GetComponentInChildren<NextPlayerPopUp>(true);
            if (popUp == null)
            {
                GameObject prefab = Resources.Load<GameObject>(PathToPrefab);
                popUp = Instantiate(prefab, mainCanvas.transform).GetComponent<NextPlayerPopUp>();
                popUp.gameObject.SetActive(false);
            }
            return popUp;
        }
    }

    /// <summary>
    /// Shows the round and the player.
    /// </summary>
    public void SetPlayer(string roundText, string playerName)
    {
        _roundTxt.text = roundText.ToUpper();
        _playerNameTxt.text = string.Format(NextPlayerFormat, playerName.ToUpper());
        gameObject.SetActive(true);
    }

    public void SetPlayerFade(string roundText, string playerName)
    {
        SetPlayer(roundText, playerName);
    }

    public void TurnOffPopUp()
    {
        gameObject.SetActive(false);
    }
}
