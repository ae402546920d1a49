/*
 * A Selectable with its own click event that also tints a list of extra graphics. Base handling
 * runs first for the target graphic. Then the same state tint, scaled by the color multiplier, is
 * faded onto each graphic in AdditionalGraphics. Clicks and submits invoke onClick unless
 * SetDisabled(true) was called.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultipleImageButton : Selectable, IPointerClickHandler, ISubmitHandler
{
    public Graphic[] AdditionalGraphics;

    private bool _isDisabled;

    public UnityEvent onClick;

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // The base call handles the target graphic under any transition mode. The code below adds
        // the tint for AdditionalGraphics but throws for any mode other than ColorTint.
        base.DoStateTransition(state, instant);

        Color tintColor;
        switch (state)
        {
            case SelectionState.Normal:
                tintColor = colors.normalColor;
                break;
            case SelectionState.Highlighted:
                tintColor = colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                tintColor = colors.pressedColor;
                break;
            case SelectionState.Disabled:
                tintColor = colors.disabledColor;
                break;
            default:
                tintColor = UnityEngine.Color.black;
                break;
        }

        if (!gameObject.activeInHierarchy)
            return;

        switch (transition)
        {
            case Transition.ColorTint:
                ColorTween(tintColor * colors.colorMultiplier, instant);
                break;
            default:
                throw new NotSupportedException();
        }
    }

    private void ColorTween(UnityEngine.Color targetColor, bool instant)
    {
        if (targetGraphic == null)
            return;

        // Each additional graphic gets the same fade, which ignores time scale and includes alpha.
        // An empty array tints nothing extra.
        foreach (var graphic in AdditionalGraphics)
        {
            graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }
    }

    public void SetDisabled(bool disabled)
    {
        // Setting interactable lets the base class apply the Disabled tint. _isDisabled separately
        // blocks onClick in both handlers below.
        interactable = !disabled;
        _isDisabled = disabled;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_isDisabled)
        {
            return;
        }

        onClick.Invoke();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (_isDisabled)
        {
            return;
        }

        onClick.Invoke();
    }
}
