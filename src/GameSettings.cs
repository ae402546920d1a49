using Security;
using UnityEngine;

/// <summary>
/// The in-game settings panel: golfer handedness, units, tracers, ground condition, the distance
/// the dispersion circles use, the centre line and the spin readout.
/// </summary>
public class GameSettings : MonoBehaviour
{
    [SerializeField]
    private GameObject _centerLine;

    public TracerManager.TRACER_AMOUNT TracerAmount = TracerManager.TRACER_AMOUNT.ALL;

    public bool IsHandnessLefty { get; private set; }
    public bool DispersionCirclesEnabled { get; private set; }
    public bool IsDispersionDistanceTotal { get; private set; }
    public bool IsSpinAxisActive { get; private set; }

    private void Awake()
    {
        IsHandnessLefty = ApplicationDataManager.instance.GetPlayerHandednessIsLefty();
        DispersionCirclesEnabled = true;
    }

    public void UpdateHandnessValue(bool isLefty)
    {
        IsHandnessLefty = isLefty;
        ApplicationDataManager.instance.SetPlayerHandednessIsLefty(isLefty);

        // The device is told only while it is connected.
        if (SecurityWrapperService.Instance.IsConnected)
        {
            SecurityWrapperService.Instance.SetHandedness(isLefty);
        }
    }

    /// <summary>
    /// Distances in metres (true) or yards (false).
    /// </summary>
    public void SetMetricUnits(bool isMetric)
    {
        UnitsConverter.Instance.SetMetricsEnabled(isMetric);
    }

    /// <summary>
    /// With status set the ground turns super soft of the given type; cleared, the given (saved)
    /// type comes back.
    /// </summary>
    public void SetGroundConditionSuperSoft(bool status, GrassManager.GrassType grassType)
    {
        GrassManager.instance.SetGrassType(grassType);
    }

    public void SetDistanceToTotal(bool isTotal)
    {
        IsDispersionDistanceTotal = isTotal;
    }

    /// <summary>
    /// Shows or hides the range's centre line; a game mode may also lock the choice.
    /// </summary>
    public void EnableCenterline(bool isEnabled, bool isInteractable)
    {
        _centerLine.SetActive(isEnabled);
    }
}
