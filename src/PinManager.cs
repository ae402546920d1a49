using UnityEngine;

/// <summary>
/// The driving pin and its parts. The game modes switch the parts on and off themselves; the
/// toggle between the range's pin and its yard markers keeps nothing the game reads.
/// </summary>
public class PinManager : MonoBehaviour
{
    public GameObject pinAndFlag;
    public GameObject theGreen;
    public GameObject targetRings;
    public GameObject yardMarkers;

    public void SetToggleToPin()
    {
    }

    public void SetToggleToMarkers()
    {
    }
}
