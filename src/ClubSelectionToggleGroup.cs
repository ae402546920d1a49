/*
 * Tracks the active toggle: switching one on turns the previous one off, and switching the active
 * one off clears it.
 */
using UnityEngine;

public class ClubSelectionToggleGroup : MonoBehaviour
{
    private ClubSelectionToggle _activeToggle;

    public void OnToggled(ClubSelectionToggle toggle, bool toState)
    {
        if (!toState && toggle == _activeToggle)
        {
            _activeToggle = null;
            return;
        }

        if (_activeToggle != null)
            _activeToggle.SelectButton(false);

        _activeToggle = toggle;
    }
}
