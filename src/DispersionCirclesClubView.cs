/*
 * Shows one club's dispersion value as text over a bar tinted with the club colour. The text
 * switches between a dark tint and white by the adapted colour index.
 */
using UnityEngine;
using UnityEngine.UI;

public class DispersionCirclesClubView : MonoBehaviour
{
    [SerializeField] private Text _dispersionValue;
    [SerializeField] private Image _bottomImage;
    private readonly Color _darkColor = new Color(0.165f, 0.1765f, 0.192f);

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void UpdateDispersionValue(string dispersionStr, int colorIndex)
    {
        _dispersionValue.text = dispersionStr;
        _bottomImage.color = Club.GetClubColorByIndex(colorIndex);
        // The bar takes its colour from the raw index before the index is overwritten. Only the
        // adapted value picks the text colour, and any value outside 0–5 leaves the text colour as
        // it was.
        colorIndex = Club.GetAdaptedColorIndex(colorIndex);
        switch (colorIndex)
        {
            case 0:
            case 2:
            case 4:
                _dispersionValue.color = _darkColor;
                break;
            case 1:
            case 3:
            case 5:
                _dispersionValue.color = Color.white;
                break;
        }
    }
}
