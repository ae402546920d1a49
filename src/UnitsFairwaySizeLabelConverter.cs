/*
 * Rewrites a fairway width label into the current distance units. The label's text at Awake is the
 * fixed base value, so repeated unit switches convert from the original number. The label
 * refreshes on enable and on each units change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnitsFairwaySizeLabelConverter : MonoBehaviour
{
    private Text _cashedLabel;
    private string _cashedValue;

    private void Awake()
    {
        _cashedLabel = GetComponent<Text>();
        _cashedValue = _cashedLabel.text;

        UnitsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
    }

    private void OnEnable()
    {
        OnUnitsChanged();
    }

    private void OnUnitsChanged()
    {
        var size = GetOriginSize();
        int distance = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(size));
        _cashedLabel.text = $"{distance} {UnitsConverter.CurrentDistanceUnitsShort} WIDTH";
    }

    private void OnDestroy()
    {
        UnitsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }

    private float GetOriginSize()
    {
        // The base text must be an integer followed by " YD WIDTH". For example, "40 YD WIDTH"
        // gives 40, and any other form makes int.Parse throw.
        var originLabelValue = _cashedValue.Replace(" YD WIDTH", String.Empty);
        return int.Parse(originLabelValue);
    }
}
