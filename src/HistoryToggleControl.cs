/*
 * Shows one of two texts depending on a Toggle's state: the active text while it is on, the other
 * while it is off. Start applies the initial state, and OnToggled fetches the Toggle on first use.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class HistoryToggleControl : MonoBehaviour
{
    private Toggle _toggle;

    [SerializeField]
    private Text _activeText;

    [SerializeField]
    private Text _notActiveText;

    private void Start()
    {
        OnToggled();
    }

    public void OnToggled()
    {
        if (_toggle == null)
        {
            _toggle = GetComponent<Toggle>();            
        }
        _activeText.gameObject.SetActive(_toggle.isOn);
        _notActiveText.gameObject.SetActive(!_toggle.isOn);
    }
}
