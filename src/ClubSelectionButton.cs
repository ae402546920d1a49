/*
 * Fills a club selection button from a club name. Known clubs get their high-res sprite and green
 * colors; undefined ones show a placeholder icon, the text UNDEFINED and blue colors. Club
 * classifies the name and supplies the sprite name, while the button and stroke circle are
 * optional and skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubSelectionButton : MonoBehaviour
{
    [SerializeField]
    private Image _clubIcon;
    [SerializeField]
    private GameObject _clubNoneIcon;
    [SerializeField]
    private Text _clubName;
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Image _strokeCircle;

    /// <summary>
    /// Button tint for a recognized club; its highlighted color also sets the stroke circle.
    /// </summary>
    ColorBlock _greenColorBlock =
        new ColorBlock
        {
            colorMultiplier = 1f,
            normalColor = new Color32(0, 196, 66, 116),
            highlightedColor = new Color32(128, 255, 0, 150),
            pressedColor = new Color32(0, 158, 53, 190),
            disabledColor = new Color32(200, 200, 200, 128)
        };

    ColorBlock _blueColorBlock =
        new ColorBlock
        {
            colorMultiplier = 1f,
            normalColor = new Color32(0, 92, 119, 155),
            highlightedColor = new Color32(0, 149, 193, 195),
            pressedColor = new Color32(0, 68, 66, 222),
            disabledColor = new Color32(200, 200, 200, 128)
        };
        

    public void SetClub(string clubName)
    {
        // Club classifies the name once, and both the label and the branch below depend on this
        // result.
        var iconType = Club.GetIconType(clubName);

        _clubName.text = iconType == Club.ClubIconType.Undefined
           ? "UNDEFINED"
           : clubName;

        if (iconType != Club.ClubIconType.Undefined)
        {
            // Loads from a Resources folder under _Textures/clubs, using the sprite name that Club
            // gives for this club.
            _clubIcon.sprite = Resources.Load<Sprite>("_Textures/clubs/" + Club.GetClubHighresSpriteName(clubName));
            _clubNoneIcon.SetActive(false);
            _clubIcon.gameObject.SetActive(true);

            if(_button != null)
            {
                _button.colors = _greenColorBlock;
            }

            if(_strokeCircle != null)
            {
                // Reuses the green highlight RGB but at full opacity, instead of the block's
                // partial alpha.
                _strokeCircle.color = new Color(_greenColorBlock.highlightedColor.r,
                                                _greenColorBlock.highlightedColor.g,
                                                _greenColorBlock.highlightedColor.b, 1f);
            }
        }
        else
        {
            _clubNoneIcon.SetActive(true);
            _clubIcon.gameObject.SetActive(false);

            if (_button != null)
            {
                _button.colors = _blueColorBlock;
            }

            if(_strokeCircle != null)
            {
                _strokeCircle.color = Color.white;
            }
        }
    }
}
