/*
 * Shows the chosen club in a dropdown-style button and opens a ClubSelectionPanel so the user can
 * pick another. A click subscribes OnClubSelected to the panel's event and shows the panel. The
 * callback unsubscribes itself on the first event it gets, so each click receives one answer. It
 * then updates the icon, the label and ClubName, unless the name is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubSelectionDropdown : MonoBehaviour
{
    [SerializeField] private Color _clubSelectedBGColor;
    [SerializeField] private Color _clubUnselectedBGColor;
    [SerializeField] private Color _clubSelectedTextColor;
    [SerializeField] private Color _clubUnselectedTextColor;
    [SerializeField] private Image _clubSelectedIcon;
    [SerializeField] private Image _bgImage;
    [SerializeField] private Text _clubName;
    [SerializeField] private Text _clubNumber;
    [SerializeField] private ClubSelectionPanel _clubSelectionPanel;

    public string ClubName { get; private set; }

    public void OnDropdownClick()
    {
        _clubSelectionPanel.OnClubSelected += OnClubSelected;
        _clubSelectionPanel.gameObject.SetActive(true);
    }

    public void SetInteractable(bool enable)
    {
        _bgImage.color = enable ? _clubSelectedBGColor : _clubUnselectedBGColor;
        _clubName.color = enable ? _clubSelectedTextColor : _clubUnselectedTextColor;
        GetComponent<Image>().raycastTarget = enable;
        GetComponent<Button>().interactable = enable;
    }

    public void OnClubSelected(string clubName)
    {
        // Unsubscribing before the empty check means a null or empty name still ends the
        // subscription. In that case the current icon, label and ClubName stay as they were.
        _clubSelectionPanel.OnClubSelected -= OnClubSelected;

        if (string.IsNullOrEmpty(clubName))
        {
            return;
        }

        // The sprite is loaded from Resources under _Textures/clubs/, using the file name that
        // Club.GetClubHighresSpriteName returns for this club.
        _clubSelectedIcon.sprite = Resources.Load<Sprite>("_Textures/clubs/" + Club.GetClubHighresSpriteName(clubName));
        _clubName.text = clubName;
        ClubName = clubName;
    }
}
