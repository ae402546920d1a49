/*
 * Converts a label's text in place on enable and on each units change, asking the units converter
 * for a replacement of the trimmed core value.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UnitsLabelConverter : MonoBehaviour
{
    private Text _cashedLabel;

    private void Awake()
    {
        _cashedLabel = GetComponent<Text>();

        UnitsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
    }

    private void OnEnable()
    {
        OnUnitsChanged();
    }

    private void OnUnitsChanged()
    {
        // Spaces, signs and parentheses are trimmed from both ends. Only the core is then replaced
        // within the full text, so "(+" and ")" around it survive.
        var originLabelValue = _cashedLabel.text.Trim(' ', '+', '-', '(', ')');
        var currentLabelValue = UnitsConverter.Instance.GetUnits(originLabelValue);

        // An empty core or empty conversion result leaves the label untouched.
        if (string.IsNullOrEmpty(originLabelValue) || string.IsNullOrEmpty(currentLabelValue))
            return;

        _cashedLabel.text = _cashedLabel.text.Replace(originLabelValue, currentLabelValue);
    }

    private void OnDestroy()
    {
        UnitsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }
}
