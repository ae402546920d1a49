using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of the device battery panel; BatteryPanelData drives it.
/// </summary>
public class BatteryPanelUI : MonoBehaviour
{
    public GameObject Root { get; set; }

    public Slider BatteryLevel;
    public Text BatteryPercentage;
    public Image Charging;
    public Image Fill;

    [SerializeField] private Color _goodLevelColor = Color.green;
    [SerializeField] private Color _lowLevelColor = Color.red;
    [SerializeField] private Color _lightTextColor = Color.white;
    [SerializeField] private Color _darkTextColor = Color.black;
    [SerializeField] private Canvas _canvas;

    public void SetLowLevelBattery()
    {
        Fill.color = _lowLevelColor;
    }

    public void SetGoodLevelBattery()
    {
        Fill.color = _goodLevelColor;
    }

    public void SetLightStyle()
    {
        BatteryPercentage.color = _lightTextColor;
    }

    public void SetDarkStyle()
    {
        BatteryPercentage.color = _darkTextColor;
    }

    /// <summary>
    /// On top, the panel sorts above the other overlays of the canvas.
    /// </summary>
    public void MakeOnTop(bool onTop)
    {
        _canvas.overrideSorting = onTop;
        _canvas.sortingOrder = onTop ? 100 : 0;
    }
}
