/*
 * Shows a target's width and depth in current distance units. Both numbers are parsed from the
 * label text captured at Awake, and the label is rebuilt on enable and on each units change.
 * Because that stored text never changes, repeated unit switches always convert from the same base
 * numbers rather than from earlier output.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UnitsTargetSizeLabelConverter : MonoBehaviour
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
        var size = GetOriginTargetSize();
        int distanceX = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(size.x));
        int distanceY = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(size.y));
        _cashedLabel.text = $"{distanceX} x {distanceY} {UnitsConverter.CurrentDistanceUnitsShort}";
    }

    private void OnDestroy()
    {
        UnitsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }

    private TargetSize GetOriginTargetSize()
    {
        // The base text must be two integers around an 'x'. For example, "20 x 15" splits into "20
        // " and " 15", and int.Parse accepts the spaces. A missing part or a unit suffix throws.
        string[] sizeValues = _cashedValue.Split('x');
        return new TargetSize()
        {
            x = int.Parse(sizeValues[0]),
            y = int.Parse(sizeValues[1])
        };
    }

    private struct TargetSize
    {
        public int x;
        public int y;
    }
}
