using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup of a multiplayer challenge that names the round and the player up.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class NextPlayerPopUp : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/Challenge/NextPlayerPopUp";
    private const string NextPlayerFormat = "NEXT UP: {0}";
    private const float FadeOutSeconds = 3f;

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
        StopAllCoroutines();
        GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Shows the round and the player, then fades them out and turns the popup off.
    /// </summary>
    public void SetPlayerFade(string roundText, string playerName)
    {
        SetPlayer(roundText, playerName);
        StartCoroutine(FadeOut());
    }

    public void TurnOffPopUp()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private IEnumerator FadeOut()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        while (canvasGroup.alpha > 0f)
        {
            yield return null;
            canvasGroup.alpha -= Time.deltaTime / FadeOutSeconds;
        }
        TurnOffPopUp();
    }
}
