using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of the debug panel (debug and editor builds only).
/// </summary>
public class DebugPanelUI : MonoBehaviour
{
    public GameObject Root { get; set; }

    public Toggle OverrideMMSToggle;
    public Toggle ShotsEmulatorToggle;
}
