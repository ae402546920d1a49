/*
 * Passes a club pick from the UI to subscribers. It sends the Text's content, or null when the
 * Text reference is missing or destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClubSelectionPanel : MonoBehaviour
{
    public event Action<string> OnClubSelected;

    public void ClubSelected(Text text)
    {
        if (OnClubSelected != null)
        {
            var clubName = text ? text.text : null;
            OnClubSelected(clubName);
        }
    }
}
