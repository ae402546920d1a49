using UnityEngine;

/// <summary>
/// The needle of a dial gauge. It turns in proportion to the value between startValue (at
/// _startAngle) and endValue (at _endAngle); values outside the dial stop at its ends.
/// </summary>
public class UI_NeedleAnimator : MonoBehaviour
{
    [SerializeField] private float _startAngle = 120f;
    [SerializeField] private float _endAngle = -120f;

    public int startValue;
    public int endValue;

    /// <summary>
    /// Puts the needle back at the start of the dial.
    /// </summary>
    public void Reset()
    {
        UpdateNeedle(startValue);
    }

    public void SetUpDialValues(int start, int end)
    {
        startValue = start;
        endValue = end;
    }

    public void UpdateNeedle(float value)
    {
        float share = Mathf.InverseLerp(startValue, endValue, value);
        transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(_startAngle, _endAngle, share));
    }
}
