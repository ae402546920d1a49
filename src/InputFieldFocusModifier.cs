/*
 * Hides an input field's placeholder while the field is selected. On deselect, it shows the
 * placeholder again only if the text is empty. Start applies the deselected state once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldFocusModifier : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    [SerializeField] private InputField _input;
    [SerializeField] private GameObject _placeholder;

    private void Start()
    {
        OnDeselect(null);
    }

    public void OnSelect(BaseEventData eventData)
    {
        _placeholder.SetActive(false);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        _placeholder.SetActive(string.IsNullOrEmpty(_input.text));
    }
}
