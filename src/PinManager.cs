using UnityEngine;

/// <summary>
/// The driving pin and its parts. The game modes switch the parts on and off themselves; the
/// toggle records whether the range is shown by its pin or by its yard markers.
/// </summary>
public class PinManager : MonoBehaviour
{
    public GameObject pinAndFlag;
    public GameObject theGreen;
    public GameObject targetRings;
    public GameObject yardMarkers;

    public bool IsPinToggled { get; private set; }

    public void SetToggleToPin()
    {
        IsPinToggled = true;
    }

    public void SetToggleToMarkers()
    {
        IsPinToggled = false;
    }
}
