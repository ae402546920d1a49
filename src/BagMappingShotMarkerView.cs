/*
 * Sets a shot marker's club label and color, with dark label text for color indices 0, 2 and 4 and
 * white for 1, 3 and 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class BagMappingShotMarkerView : MonoBehaviour
{
    [SerializeField] private Text _clubName;
    [SerializeField] private Image _image;

    private readonly Color _darkColor = new Color(0.165f, 0.1765f, 0.192f);

    public void Setup(string clubName, Color clubColor, int clubColorIndex)
    {
        _clubName.text = clubName;
        _image.color = clubColor;

        // Any other index keeps the label's current text color.
        switch (clubColorIndex)
        {
            case 0:
            case 2:
            case 4:
                _clubName.color = _darkColor;
                break;
            case 1:
            case 3:
            case 5:
                _clubName.color = Color.white;
                break;
        }
    }
}
