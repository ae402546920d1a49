/*
 * On each Tab press, moves UI focus to the selectable below the current one, but only while the
 * static IsEnabled flag is set and something is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabSelector : MonoBehaviour
{
    public static bool IsEnabled { get; set; }

    void Update()
    {
        if (!IsEnabled)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (EventSystem.current.currentSelectedGameObject == null)
                return;

            var next = EventSystem.current.currentSelectedGameObject
                .GetComponent<Selectable>()
                .FindSelectableOnDown();

            if (next != null)
            {
                next.Select();
            }
        }
    }
}
