/*
 * Shows a colored arrow beside a UI element to signal whether a value is positive or negative,
 * then fades it in. AnimateArrow picks a side from the value's sign, and _invertArrow swaps the
 * two sides. Positive or Negative then places the RectTransform: left or right with a rotation,
 * or, when _upDown is set, at the left edge and flipped by scale. A coroutine raises alpha until
 * the arrow is opaque. Each new call stops the previous fade and starts again from transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowAnimation : MonoBehaviour
{
    public Image Arrow
    {
        get { return _arrow; }
    }
    [SerializeField]
    private float _leftXPos = -15f;
    [SerializeField]
    private float _rightXPos = 15f;

    [SerializeField]
    private Image _arrow;
    [SerializeField]
    private RectTransform _arrowTransform;

    [SerializeField]
    private bool _invertArrow;
    [SerializeField]
    private bool _upDown;

    private const float animationTime = 0.1f;

    /// <summary>
    /// Supplies the RGB for every SetArrowAlpha call; only AnimateArrow sets it, so ResetArrow
    /// keeps the color of the last animation.
    /// </summary>
    private Color _color;

    public void ResetArrow()
    {
        SetArrowAlpha(0f);
    }

    public void AnimateArrow(float value, Color arrowColor, float centerVal = 0f, bool canCenter = false)
    {
        _color = arrowColor;
        // Stops an earlier fade so two coroutines cannot raise alpha together, then hides the
        // arrow so the new fade starts at zero.
        StopAllCoroutines();
        SetArrowAlpha(0f);

        // A value of exactly zero matches neither branch and leaves the arrow hidden; with
        // _invertArrow set, a value of 3 goes to Negative instead.
        if((value < 0f && !_invertArrow) || (value > 0f && _invertArrow))
        {
            Negative(value, centerVal, canCenter);
        }

        if ((value > 0f && !_invertArrow) || (value < 0f && _invertArrow))
        {
            Positive(value, centerVal, canCenter);
        }
    }

    private void SetArrowAlpha(float alpha)
    {
        _arrow.color = new Color(_color.r, _color.g, _color.b, alpha);
    }

    private void Positive(float currentDataAmount, float centeredValue, bool canCenter)
    {
        if (!_upDown)
        {
            _arrowTransform.anchorMin = new Vector2(1f, 0.5f);
            _arrowTransform.anchorMax = new Vector2(1f, 0.5f);
            _arrowTransform.anchoredPosition = new Vector2(_rightXPos, _arrowTransform.anchoredPosition.y);
            _arrowTransform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        }
        else
        {
            _arrowTransform.anchorMin = new Vector2(0f, 0.5f);
            _arrowTransform.anchorMax = new Vector2(0f, 0.5f);
            _arrowTransform.anchoredPosition = new Vector2(_leftXPos, _arrowTransform.anchoredPosition.y);
            _arrowTransform.localScale = new Vector3(1f, 1f, 1f);
        }

        // With canCenter, values strictly inside the dead zone stay hidden: a centerVal of 2 hides
        // 1.5 but shows 2.
        if(canCenter && currentDataAmount > -Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue))
        {
            SetArrowAlpha(0f);
            return;
        }

        StartCoroutine(AnimateArrow());
    }

    private void Negative(float currentDataAmount, float centeredValue, bool canCenter)
    {
        if (!_upDown)
        {
            _arrowTransform.anchorMin = new Vector2(0f, 0.5f);
            _arrowTransform.anchorMax = new Vector2(0f, 0.5f);
            _arrowTransform.anchoredPosition = new Vector2(_leftXPos, _arrowTransform.anchoredPosition.y);
            _arrowTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            _arrowTransform.anchorMin = new Vector2(0f, 0.5f);
            _arrowTransform.anchorMax = new Vector2(0f, 0.5f);
            _arrowTransform.anchoredPosition = new Vector2(_leftXPos, _arrowTransform.anchoredPosition.y);
            // A y scale of -1 mirrors the arrow vertically, so it points the opposite way from the
            // upright positive case.
            _arrowTransform.localScale = new Vector3(1f, -1f, 1f);
        }

        if (canCenter && currentDataAmount > -Mathf.Abs(centeredValue) && currentDataAmount < Mathf.Abs(centeredValue))
        {
            SetArrowAlpha(0f);
            return;
        }

        StartCoroutine(AnimateArrow());
    }

    private System.Collections.IEnumerator AnimateArrow()
    {
        while (_arrow.color.a < 1f)
        {
            // Alpha grows by about 0.75 per second, so a fade from zero takes roughly 1.33
            // seconds.
            SetArrowAlpha(_arrow.color.a + Time.smoothDeltaTime * 0.75f);
            yield return null;
        }

        // Sets alpha to exactly one, since the last step can overshoot it.
        SetArrowAlpha(1f);
    }
}
