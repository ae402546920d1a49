/*
 * Drives one club button with a circle indicator and a label that doubles as its club name. A
 * click only reports a request through OnClubSelected. SelectButton changes the visual state and
 * tells the shared ClubSelectionToggleGroup, which switches off the previously active toggle.
 * Colours can be fixed so that SetSelectionColor callers skip them until UnfixColors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClubSelectionToggle : MonoBehaviour
{
    [SerializeField] private Text _clubName;
    [SerializeField] private Image _selectedImage;
    [SerializeField] private Image _unselectedImage;
    [SerializeField] private ClubSelectionToggleGroup _togleGroup;

    /// <summary>
    /// Greyed, half-transparent background for the selected state; the unselected block below
    /// differs only by a clear normal colour.
    /// </summary>
    private ColorBlock SelectedColorBlock = new ColorBlock
    {
        colorMultiplier = 1.0f,
        normalColor = new Color(0.7f, 0.7f, 0.7f, (127.0f / 255.0f)),
        highlightedColor = new Color(244.0f / 255.0f, 244.0f / 255.0f, 244.0f / 255.0f, 120.0f / 255.0f),
        pressedColor = new Color(198.0f / 255.0f, 198.0f / 255.0f, 198.0f / 255.0f, 178.0f / 255.0f),
        disabledColor = new Color(198.0f / 255.0f, 198.0f / 255.0f, 198.0f / 255.0f, 128.0f / 255.0f)
    };

    private ColorBlock UnselectedColorBlock = new ColorBlock
    {
        colorMultiplier = 1.0f,
        normalColor = Color.clear,
        highlightedColor = new Color(244.0f / 255.0f, 244.0f / 255.0f, 244.0f / 255.0f, 120.0f / 255.0f),
        pressedColor = new Color(198.0f / 255.0f, 198.0f / 255.0f, 198.0f / 255.0f, 178.0f / 255.0f),
        disabledColor = new Color(198.0f / 255.0f, 198.0f / 255.0f, 198.0f / 255.0f, 128.0f / 255.0f)
    };

    private Button _toggle;
    private GameObject _circleObj;
    private Color _unselectedDefaultColor;

    /// <summary>
    /// EnableButton overwrites this label, so a disabled toggle has an empty name.
    /// </summary>
    public string ClubName { get { return _clubName.text; } set { _clubName.text = value; } }
    public bool IsOn { get; private set; }
    public bool IsFixed { get; private set; }

    public Action<ClubSelectionToggle> OnClubSelected;

    /// <summary>
    /// Unity calls Reset in the editor to fill the references from child objects with these exact
    /// names.
    /// </summary>
    private void Reset()
    {
        _clubName = transform.Find("Label").GetComponent<Text>();
        _selectedImage = transform.Find("Background").Find("Circle").Find("Checkmark").GetComponent<Image>();
        _unselectedImage = transform.Find("Background").Find("Circle").Find("Center").GetComponent<Image>();
    }

    /// <summary>
    /// Stores the starting centre colour so UnfixColors can restore it.
    /// </summary>
    public void Init()
    {
        _toggle = GetComponent<Button>();
        _toggle.onClick.AddListener(OnToggled);
        _circleObj = transform.Find("Background").Find("Circle").gameObject;

        IsFixed = false;
        _unselectedDefaultColor = _unselectedImage.color;
    }

    public void SetSelectionColor(Color color)
    {
        _selectedImage.color = color;
    }

    public void FixColors(Color selectedColor, Color unselectedColor)
    {
        _selectedImage.color = selectedColor;
        _unselectedImage.color = unselectedColor;

        IsFixed = true;
    }

    public void UnfixColors()
    {
        _selectedImage.color = Club.GetClubColorByIndex(0);
        _unselectedImage.color = _unselectedDefaultColor;

        IsFixed = false;
    }

    public void EnableButton(bool enable, string clubName = "")
    {
        _circleObj.SetActive(enable);
        _toggle.interactable = enable;
        _clubName.text = clubName;
    }

    /// <summary>
    /// The early return ends the group's call back into the previous toggle. Switching it off
    /// reaches OnToggled with toState false for the active toggle, which only clears the group's
    /// reference.
    /// </summary>
    public void SelectButton(bool select)
    {
        if (IsOn == select)
            return;

        _selectedImage.enabled = select;
        _toggle.colors = !select ? (UnselectedColorBlock) : (SelectedColorBlock);

        IsOn = select;

        _togleGroup.OnToggled(this, IsOn);
    }


    /// <summary>
    /// Clicking an off toggle asks for itself, and clicking an on toggle passes null as a request
    /// to deselect.
    /// </summary>
    private void OnToggled()
    {
        if (!IsOn && OnClubSelected!=null)
            OnClubSelected(this);
        else if (IsOn && OnClubSelected!=null)
            OnClubSelected(null);
    }
}
