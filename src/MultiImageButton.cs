/*
 * A Button whose color-tint transition is applied to a set of graphics rather than only the target
 * graphic. DoStateTransition picks the tint for the state, scales it by the color multiplier, and
 * cross-fades every graphic in Graphics to that color. Any transition mode other than ColorTint
 * throws NotSupportedException. Graphics uses the assigned array when it has entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiImageButton : Button
{
    public Graphic[] _graphics;

    protected Graphic[] Graphics
    {
        get
        {
            if (_graphics == null || _graphics.Length == 0)
            {
                // Without an assigned list (the inspector leaves it empty), it takes every Graphic
                // under the target graphic's parent, the parent included, and caches them.
                _graphics = targetGraphic.transform.parent.GetComponentsInChildren<Graphic>();
            }
            return _graphics;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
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
            // Any state without its own case here falls back to black.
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
        // targetGraphic is required even though other graphics get the tint. Graphics also relies
        // on targetGraphic's parent when no array is assigned.
        if (targetGraphic == null)
            return;

        foreach (var graphic in Graphics)
        {
            // The two true arguments make the fade ignore time scale and include alpha. Fades
            // therefore run while the game is paused, and the tint's alpha is applied too.
            graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }
    }
}
