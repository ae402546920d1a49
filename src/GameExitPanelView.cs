/*
 * Shows a three-button exit panel with caller-supplied labels and click actions, and Hide removes
 * them again. Each Show should be matched by a Hide, since Show adds listeners without removing
 * earlier ones.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameExitPanelView : MonoBehaviour
{
    [SerializeField] private Button _newGameButton;
    [SerializeField] private Button _repeatGameButton;
    [SerializeField] private Button _exitButton;

    public bool IsActive { get { return gameObject.activeInHierarchy; } }

    public void Show(string newGameButtonText, string repeatGameButtonText, string exitButtonText, UnityAction newGameAction, UnityAction repeatGameAction, UnityAction exitAction)
    {
        // Each button's label must be a Text on its second child.
        _newGameButton.transform.GetChild(1).GetComponent<Text>().text = newGameButtonText;
        _repeatGameButton.transform.GetChild(1).GetComponent<Text>().text = repeatGameButtonText;
        _exitButton.transform.GetChild(1).GetComponent<Text>().text = exitButtonText;

        _newGameButton.onClick.AddListener(newGameAction);
        _repeatGameButton.onClick.AddListener(repeatGameAction);
        _exitButton.onClick.AddListener(exitAction);

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        // Clearing every listener lets the next Show start with only its own actions.
        _newGameButton.onClick.RemoveAllListeners();
        _repeatGameButton.onClick.RemoveAllListeners();
        _exitButton.onClick.RemoveAllListeners();
    }
}
