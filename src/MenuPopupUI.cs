/*
 * Unity component that shows a popup's header and content, creates buttons from a prefab inside
 * Grid, and runs a callback after a delay in a coroutine. Show resets the button list and
 * activates the object, so it must run before CreateButtons or Hide. Hide removes the listeners,
 * destroys each created button and deactivates the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MenuPopupUI : MonoBehaviour
{
    [SerializeField] private GameObject _buttonPrefab;

    public Text HeaderLabel;
    public Text ContentLabel;
    public GameObject Grid;
    /// <summary>
    /// Recreated by each Show and null until the first one, so CreateButtons and Hide both depend
    /// on Show having run.
    /// </summary>
    private List<GameObject> _buttons;

    public void RunActionAfterDelay(Action action, float delay)
    {
        StartCoroutine(StartOkButtDelay(action, delay));
    }

    private IEnumerator StartOkButtDelay(Action action, float delay)
    {
        // The coroutine stops if this object is deactivated during the wait, so a popup hidden
        // before its delay never runs the pending action. WaitForSeconds uses scaled time.
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    public void Show()
    {
        _buttons = new List<GameObject>();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Walks the list backwards so that RemoveAt does not shift entries that have not been
        // visited yet.
        for (var index = _buttons.Count-1; index >= 0; index-- )
        {
            var button = _buttons[index];
            var buttonComponent = button.GetComponent<Button>();
            buttonComponent.onClick.RemoveAllListeners();
            Destroy(button);
            _buttons.RemoveAt(index);
        }

        gameObject.SetActive(false);
        foreach (var button in _buttons)
        {
            Destroy(button);
        }
    }

    public void FillLabels(string header, string content)
    {
        HeaderLabel.text = header;
        ContentLabel.text = content;
    }

    public void CreateButtons(List<MenuPopupData.MenuPopupButton> buttons, Action hidePopupHandler)
    {
        if ( buttons == null)
        {
            CreateButtonOkButton(hidePopupHandler);
            return;
        }

        foreach (var button in buttons)
        {
            CreateButton(button.ButtonHeader, button.ButtonHandler);
        }
    }

    private void CreateButtonOkButton(Action hidePopupHandler)
    {
        CreateButton("OK", hidePopupHandler);
    }

    private void CreateButton(string header, Action action)
    {
        var buttonObject = Instantiate(_buttonPrefab, Grid.transform);
        // The button prefab needs a child named Text that carries a Text component.
        var buttonLabel = buttonObject.transform.Find("Text").GetComponent<Text>();

        if (buttonLabel == null)
        {
            throw new Exception("MenuPopUI::CreateButton label not found");
        }

        buttonLabel.text = header;

        var eventListenerButton = buttonObject.GetComponent<Button>();

        if (eventListenerButton == null )
        {
            throw new Exception("MenuPopUI::CreateButton eventListener not found");
        }

        // A null handler is allowed, and such a button does nothing when clicked. Caller-supplied
        // buttons do not close the popup unless their handler does.
        eventListenerButton.onClick.AddListener(delegate { action?.Invoke();});

        buttonObject.SetActive(true);
        _buttons.Add(buttonObject);
    }
}
