/*
 * Fills one legend entry of the graph from a shot: the club name, a swing label in parentheses
 * that is left empty for full swings and leaves out " SWING" when the swing value is 0, and the
 * club's curve color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShotHistoryClubGraphView : MonoBehaviour
{
    [SerializeField] private Text _clubName;
    [SerializeField] private Text _swingLength;
    [SerializeField] private Image _clubColor;

    public void UpdateView(TFlightData data)
    {
        _clubName.text = data.clubName;
        SwingTypes swing = (SwingTypes) data.swingLength;
        _swingLength.text = swing != SwingTypes.Full ? $"({swing.GetSwingTypeString()}{((int)swing == 0 ? string.Empty : " SWING")})" : string.Empty;
        _clubColor.color = data.flightColor;
    }
}
