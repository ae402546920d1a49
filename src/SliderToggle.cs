using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A slider used as a two-way switch: its value is 0 or 1, and a click flips it.
/// </summary>
public class SliderToggle : Slider, IPointerClickHandler
{
    protected override void Start()
    {
        base.Start();
        wholeNumbers = true;
        minValue = 0f;
        maxValue = 1f;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (IsActive() && IsInteractable())
        {
            value = value > 0.5f ? 0f : 1f;
        }
    }
}
