/*
 * Places fourteen distance markers in two rows on either side of a pin, and places them again
 * whenever the unit setting changes. OnEnable subscribes to the units event and runs the placement
 * once, and OnDisable unsubscribes. Each placement reads the pin's position at that moment, so the
 * markers stay where they are between events even if the pin moves. GetDistance turns each nominal
 * distance into a z offset based on the metric flag.
 */
using UnityEngine;

public class RangeMarkers : MonoBehaviour
{
    public GameObject drivingPin;

    public GameObject marker50L;
    public GameObject marker100L;
    public GameObject marker150L;
    public GameObject marker200L;
    public GameObject marker250L;
    public GameObject marker300L;
    public GameObject marker350L;

    public GameObject marker50R;
    public GameObject marker100R;
    public GameObject marker150R;
    public GameObject marker200R;
    public GameObject marker250R;
    public GameObject marker300R;
    public GameObject marker350R;

    /// <summary>
    /// METER_TO_YARD scales the sideways offset, and YARD_TO_METER scales marker distances when
    /// metric is off.
    /// </summary>
    private const float METER_TO_YARD = 1.09361f;
    private const float YARD_TO_METER = 0.9144f;

    /// <summary>
    /// The sideways offset used for placement is set only in OnEnable: with the default 15 it is 15
    /// × 1.09361 ≈ 16.40 units. Changes to metersFromCenterLine take effect only on the next
    /// enable.
    /// </summary>
    private float tempMetersFromCenterLine;
    public int metersFromCenterLine = 15;

    void OnEnable()
    {
        UnitsConverter.Instance.OnUnitsChanged += OnDistanceUnitsChanged;
        // This must run before the placement call below, because the field starts at zero and the
        // markers would otherwise sit on the pin's x line.
        tempMetersFromCenterLine = metersFromCenterLine * METER_TO_YARD;
        // Placing the markers here makes them correct even if the units never change while the
        // component is enabled.
        OnDistanceUnitsChanged();
    }

    void OnDisable()
    {
        // Unsubscribing stops the singleton's event from calling into this component after it is
        // disabled.
        UnitsConverter.Instance.OnUnitsChanged -= OnDistanceUnitsChanged;
    }

    /// <summary>
    /// Left markers go to the pin's x minus the offset, and right markers to the pin's x plus it.
    /// Each marker's z is the pin's z plus GetDistance. Every left marker takes its height from
    /// marker50L, and every right marker from marker50R.
    /// </summary>
    void OnDistanceUnitsChanged()
    {
        //left side
        marker50L.transform.position = new Vector3(drivingPin.transform.position.x - tempMetersFromCenterLine,
            marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(50));

        marker100L.transform.position = new Vector3(drivingPin.transform.position.x - tempMetersFromCenterLine,
            marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(100));

        marker150L.transform.position = new Vector3(drivingPin.transform.position.x - tempMetersFromCenterLine,
            marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(150));

        marker200L.transform.position = new Vector3(drivingPin.transform.position.x - tempMetersFromCenterLine,
            marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(200));

        marker250L.transform.position = new Vector3(drivingPin.transform.position.x - tempMetersFromCenterLine,
            marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(250));

        marker300L.transform.position = new Vector3(drivingPin.transform.position.x - tempMetersFromCenterLine,
            marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(300));

        marker350L.transform.position = new Vector3(drivingPin.transform.position.x - tempMetersFromCenterLine,
            marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(350));

        //right side
        marker50R.transform.position = new Vector3(drivingPin.transform.position.x + tempMetersFromCenterLine,
            marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(50));

        marker100R.transform.position = new Vector3(drivingPin.transform.position.x + tempMetersFromCenterLine,
            marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(100));

        marker150R.transform.position = new Vector3(drivingPin.transform.position.x + tempMetersFromCenterLine,
            marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(150));

        marker200R.transform.position = new Vector3(drivingPin.transform.position.x + tempMetersFromCenterLine,
            marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(200));

        marker250R.transform.position = new Vector3(drivingPin.transform.position.x + tempMetersFromCenterLine,
            marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(250));

        marker300R.transform.position = new Vector3(drivingPin.transform.position.x + tempMetersFromCenterLine,
            marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(300));

        marker350R.transform.position = new Vector3(drivingPin.transform.position.x + tempMetersFromCenterLine,
            marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(350));
    }

    /// <summary>
    /// In metric mode the value comes back unchanged. Otherwise it is scaled by 0.9144, so 150
    /// becomes 137.16.
    /// </summary>
    private float GetDistance(float distanceInMeters)
    {
        if (UnitsConverter.Instance.IsMetricsEnabled) {
            return distanceInMeters;
        } else {
            return distanceInMeters * YARD_TO_METER;
        }
    }
}
