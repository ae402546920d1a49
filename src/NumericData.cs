/*
 * Drives one on-screen readout of a number: a text label, optional left and right fill images, a
 * needle, a slider bar, a rotating object and a direction arrow, any of which may be absent.
 * Initialize must run before anything else takes effect: it sets the title, captures the scene
 * font size, finds the needle among the children, sets ranges and only then marks the component
 * ready, while Reset, UpdateData and AnimateData return early until it has. UpdateData writes the
 * value to every part at once, whereas AnimateData runs a coroutine that counts the text, roll and
 * fills up from zero over about half a second before settling every part on the exact value. In
 * center mode, a value strictly between -|centeredValue| and |centeredValue| shows the word CENTER
 * in a smaller font instead of a number.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NumericData : MonoBehaviour
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text dataAmount;
    [SerializeField] private Text degreeLabel;
    [SerializeField] private Image filledSpriteR;
    [SerializeField] private Image filledSpriteL;
    [SerializeField] private Image arrowSprite;
    /// <summary>
    /// A vertical arrow turns to 90 or -90 degrees, a horizontal one to 180 or 0.
    /// </summary>
    [SerializeField] private bool isVerticalArrow;
    [SerializeField] private Slider barGraph;
    [SerializeField] private GameObject rollObject;
    [SerializeField] private ArrowAnimation _valueArrowAnim;
    /// <summary>
    /// Only used when there is no left fill image: positive values mirror the right fill around Y.
    /// </summary>
    public bool fillAmountShouldFlip;
    private int fontStartSize;
    /// <summary>
    /// Elapsed time of the count-up, summed from Time.smoothDeltaTime.
    /// </summary>
    private float countTimer;
    /// <summary>
    /// Handle of the running count-up, kept so the next AnimateData can stop it.
    /// </summary>
    private Coroutine gaugeCoroutine;
    /// <summary>
    /// Looked up only while null, so its dial range is set by the first Initialize that finds it;
    /// later changes of the maximum go through UpdateFilledSpriteAndNeedle.
    /// </summary>
    private UI_NeedleAnimator needle;
    private bool initialized;
    private float animationTime = 0.5f;
    /// <summary>
    /// Suffix appended after every number shown, set by Initialize.
    /// </summary>
    private string specialChar = string.Empty;

    private const string TitleFormat = "<color=#8bc400ff>{0}</color>";
    /// <summary>
    /// With a measurement, the title is colored and the unit follows a slash outside the colored
    /// span.
    /// </summary>
    private const string TitleFormatWithMeasurements = "<color=#8bc400ff>{0} / </color>{1}";

    /// <summary>
    /// Returns the parts to their zero state while keeping the title, ranges and needle reference.
    /// </summary>
    public void Reset()
    {
        if (!initialized)
        {
            return;
        }

        if (dataAmount != null)
        {
            dataAmount.text = 0.ToString() + specialChar;
            dataAmount.fontSize = fontStartSize;
        }

        if (degreeLabel != null)
        {
            degreeLabel.gameObject.SetActive(true);
        }

        if (filledSpriteR != null)
        {
            filledSpriteR.fillAmount = 0;
        }

        if (filledSpriteL != null)
        {
            filledSpriteL.fillAmount = 0;
        }

        if (rollObject != null)
        {
            rollObject.transform.localEulerAngles = Vector3.zero;
        }

        if (needle != null)
        {
            needle.Reset();
        }

        if (barGraph != null)
        {
            barGraph.value = 0;
        }

        if (arrowSprite != null)
        {
            // Alpha goes to 0 so the arrow stays hidden until UpdateArrowSprite fades it in again.
            arrowSprite.color = new Color(arrowSprite.color.r, arrowSprite.color.g, arrowSprite.color.b, 0);
        }

        if(_valueArrowAnim != null)
        {
            _valueArrowAnim.ResetArrow();
        }
    }

    /// <summary>
    /// startingAmount serves as the displayed value, the bar minimum and the needle start;
    /// maxAmount defaults to 1.
    /// </summary>
    public void Initialize(int startingAmount, int maxAmount = 1, string title = "", string measurment = "", bool canCenter = false, string special = "")
    {
        specialChar = special;

        if (titleText != null)
        {
            // A null or empty measurement gives a title with no unit.
            if (!string.IsNullOrEmpty(measurment))
            {
                titleText.text = string.Format(TitleFormatWithMeasurements, title, measurment);
            }
            else
            {
                titleText.text = string.Format(TitleFormat, title);
            }
        }

        if (dataAmount != null)
        {
            // The font size set in the scene is captured on the first call, before any CENTER
            // shrink, and later used to undo it.
            if (!initialized)
            {
                fontStartSize = dataAmount.fontSize;
            }
            if (canCenter)
            {
                dataAmount.fontSize = 50;
                dataAmount.text = "CENTER";
                if (degreeLabel != null)
                {
                    degreeLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                if (degreeLabel != null)
                {
                    degreeLabel.gameObject.SetActive(true);
                }
                dataAmount.text = Mathf.RoundToInt(startingAmount).ToString() + special;
            }
        }

        if (filledSpriteR != null)
        {
            filledSpriteR.fillAmount = 0;
        }

        if (filledSpriteL != null)
        {
            filledSpriteL.fillAmount = 0;
        }

        if (rollObject != null)
        {
            rollObject.transform.localEulerAngles = Vector3.zero;
        }

        if (needle == null)
        {
            needle = gameObject.GetComponentInChildren<UI_NeedleAnimator>();
            if (needle != null)
            {
                needle.SetUpDialValues(startingAmount, maxAmount);
            }
        }

        if (barGraph != null)
        {
            // The bar spans startingAmount to maxAmount and starts at its minimum.
            barGraph.minValue = startingAmount;
            barGraph.maxValue = maxAmount;
            barGraph.value = startingAmount;
        }

        if (arrowSprite != null)
        {
            arrowSprite.color = new Color(arrowSprite.color.r, arrowSprite.color.g, arrowSprite.color.b, 0);
        }

        if (_valueArrowAnim != null)
        {
            _valueArrowAnim.ResetArrow();
        }

        initialized = true;
    }

    /// <summary>
    /// Snaps every part to the value with no count-up. Example: -12 with centeredValue 2 in center
    /// mode shows "12" plus the suffix and fills the left image to 12 / maxAmount.
    /// </summary>
    public void UpdateData(float currentDataAmount, int maxAmount, Color textColor, float centeredValue = 0, bool canCenter = false)
    {
        if (!initialized)
        {
            return;
        }

        if (dataAmount != null)
        {
            dataAmount.color = textColor;
            SetValueFontSize(currentDataAmount, canCenter, centeredValue);
            UpdateDisplayValue(currentDataAmount, currentDataAmount, canCenter, centeredValue);
        }

        UpdateBarGraph(currentDataAmount, maxAmount);
        UpdateRollObject(currentDataAmount);
        UpdateFilledSpriteAndNeedle(currentDataAmount, currentDataAmount, maxAmount);

        // Coroutines cannot be started on an inactive object, so the arrows are only updated while
        // this one is active.
        if (gameObject.activeInHierarchy)
        {
            if(_valueArrowAnim != null)
            {
                _valueArrowAnim.AnimateArrow(currentDataAmount, Color.white, centeredValue, canCenter);
            }

            StartCoroutine(UpdateArrowSprite(currentDataAmount));
        }
    }

    /// <summary>
    /// On an inactive object nothing is written at all, not even the final value.
    /// </summary>
    public void AnimateData(float currentDataAmount, int maxAmount, Color textColor, float centeredValue = 0, bool canCenter = false)
    {
        if (!initialized)
        {
            return;
        }

        if (gameObject.activeInHierarchy)
        {
            if (_valueArrowAnim != null)
            {
                _valueArrowAnim.AnimateArrow(currentDataAmount, Color.white, centeredValue, canCenter);
            }

            // A count-up still running is stopped, so that only the newest one writes the display.
            if (gaugeCoroutine != null)
            {
                StopCoroutine(gaugeCoroutine);
            }

            gaugeCoroutine = StartCoroutine(AnimateGauge(currentDataAmount, maxAmount, centeredValue, canCenter, textColor));
        }
    }

    private IEnumerator AnimateGauge(float currentDataAmount, int maxAmount, float centeredValue, bool canCenter, Color textColor)
    {
        if (dataAmount != null)
        {
            dataAmount.color = textColor;
            // Exactly zero skips the count-up and goes straight to the final state.
            if (currentDataAmount == 0)
            {
                if (canCenter)
                {
                    dataAmount.fontSize = 50;
                    dataAmount.text = "CENTER";
                    if (degreeLabel != null)
                    {
                        degreeLabel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    dataAmount.text = 0.ToString() + specialChar;
                    dataAmount.fontSize = fontStartSize;
                    if (degreeLabel != null)
                    {
                        degreeLabel.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                animationTime = 0.5f;
                countTimer = 0;
                float displayScore = 0;
                SetValueFontSize(currentDataAmount, canCenter, centeredValue);

                while (animationTime > countTimer)
                {
                    // Linear count-up, e.g. a value of 40 at 0.25 s of 0.5 s shows 20.
                    displayScore = currentDataAmount * (countTimer / animationTime);
                    if (Mathf.Abs(displayScore) >= Mathf.Abs(currentDataAmount))
                    { displayScore = currentDataAmount; }

                    // About a frame passes before each write, so the first shown step is near
                    // zero.
                    yield return new WaitForSeconds(Time.deltaTime);
                    UpdateDisplayValue(currentDataAmount, displayScore, canCenter, centeredValue);
                    UpdateRollObject(displayScore);
                    UpdateFilledSpriteAndNeedle(currentDataAmount, displayScore, maxAmount);
                    // The loop ends once the summed smoothDeltaTime reaches animationTime.
                    countTimer += Time.smoothDeltaTime;
                }

                // The last loop step may fall short of the value, so the exact value is written
                // after the loop.
                UpdateDisplayValue(currentDataAmount, currentDataAmount, canCenter, centeredValue);
            }

            // Zero or counted up, the gauges end on the exact value.
            UpdateBarGraph(currentDataAmount, maxAmount);
            UpdateRollObject(currentDataAmount);
            UpdateFilledSpriteAndNeedle(currentDataAmount, currentDataAmount, maxAmount);
            // Waiting on the arrow fade keeps this count-up running until the arrow is fully
            // opaque.
            yield return StartCoroutine(UpdateArrowSprite(currentDataAmount));
        }
    }

    /// <summary>
    /// Uses the same exclusive range as UpdateDisplayValue: with centeredValue 2, a value of 1.5
    /// gets size 50 and a value of 2 gets the scene size.
    /// </summary>
    private void SetValueFontSize(float originalDataAmount, bool canCenter, float centeredValue)
    {
        if (canCenter)
        {
            if (originalDataAmount > -Mathf.Abs(centeredValue) && originalDataAmount < Mathf.Abs(centeredValue))
            {
                dataAmount.fontSize = 50;
            }
            else
            {
                dataAmount.fontSize = fontStartSize;
            }
        }
        else if (dataAmount.fontSize != fontStartSize)
        {
            dataAmount.fontSize = fontStartSize;
        }
    }

    /// <summary>
    /// originalDataAmount decides between CENTER and a number, so a count-up toward a large value
    /// shows numbers all the way; the number itself comes from fillDataAmount. The absolute value
    /// is shown, e.g. -7.6 gives "8", so the sign appears only through the fills and arrow.
    /// </summary>
    private void UpdateDisplayValue(float originalDataAmount, float fillDataAmount, bool canCenter, float centeredValue)
    {
        if (canCenter)
        {
            if (originalDataAmount > -Mathf.Abs(centeredValue) && originalDataAmount < Mathf.Abs(centeredValue))
            {
                dataAmount.text = "CENTER";
                if (degreeLabel != null)
                {
                    degreeLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                if (degreeLabel != null)
                {
                    degreeLabel.gameObject.SetActive(true);
                }

                int displayScore = Mathf.RoundToInt(Mathf.Abs(fillDataAmount));
                dataAmount.text = displayScore.ToString() + specialChar;
            }
        }
        else
        {
            int displayScore = Mathf.RoundToInt(Mathf.Abs(fillDataAmount));
            dataAmount.text = displayScore.ToString() + specialChar;
        }
    }

    private void UpdateFilledSpriteAndNeedle(float originalDataAmount, float fillDataAmount, int maxAmount)
    {
        // A maxAmount of 0 skips the fills, since the ratio would have no finite value.
        if (filledSpriteR != null && maxAmount != 0)
        {
            // Example: a fill of 30 with a maximum of 60 gives 0.5.
            float amount = Mathf.Abs(fillDataAmount) / maxAmount;
            if (filledSpriteL != null)
            {
                // With two fill images, the sign of the final value picks the side and empties the
                // other; exactly zero shows a 0.05 sliver on both.
                if (originalDataAmount > 0)
                {
                    filledSpriteR.fillAmount = amount;
                    filledSpriteL.fillAmount = 0;
                }
                else if (originalDataAmount < 0)
                {
                    filledSpriteL.fillAmount = amount;
                    filledSpriteR.fillAmount = 0;
                }
                else
                {
                    filledSpriteL.fillAmount = .05f;
                    filledSpriteR.fillAmount = .05f;
                }
            }
            else if(fillAmountShouldFlip)
            {
                if (originalDataAmount > 0)
                {
                    filledSpriteR.transform.localEulerAngles = new Vector3(filledSpriteR.transform.localEulerAngles.x, 180, filledSpriteR.transform.localEulerAngles.z);
                    filledSpriteR.fillAmount = amount;
                }
                else
                {
                    filledSpriteR.transform.localEulerAngles = new Vector3(filledSpriteR.transform.localEulerAngles.x, 0, filledSpriteR.transform.localEulerAngles.z);
                    filledSpriteR.fillAmount = amount;
                }
            }
            else
            {
                filledSpriteR.fillAmount = amount;
            }
        }

        if (needle != null)
        {
            // A changed maximum resets the dial's end value while keeping its start value.
            if (needle.endValue != maxAmount)
            {
                needle.SetUpDialValues(needle.startValue, maxAmount);
            }

            needle.UpdateNeedle(fillDataAmount);
        }
    }

    private void UpdateRollObject(float dataAmount)
    {
        if (rollObject != null)
        {
            // The value is used as a Z angle in degrees with its sign reversed, e.g. 15 turns the
            // object to -15.
            rollObject.transform.localEulerAngles = new Vector3(0, 0, -dataAmount);
        }
    }

    private void UpdateBarGraph(float dataAmount, int maxAmount)
    {
        if (barGraph != null)
        {
            // Only the maximum follows the caller; the minimum stays as Initialize set it.
            if (barGraph.maxValue != maxAmount)
            {
                barGraph.maxValue = maxAmount;
            }
            barGraph.value = dataAmount;
        }
    }

    /// <summary>
    /// Points the arrow by sign, with zero counting as negative, waits half a second, then raises
    /// alpha by smoothDeltaTime each frame until it reaches 1, roughly a one-second fade.
    /// </summary>
    private IEnumerator UpdateArrowSprite(float dataAmount)
    {
        if (arrowSprite != null)
        {
            if (isVerticalArrow)
            {
                arrowSprite.transform.localEulerAngles = new Vector3(0, 0, (dataAmount > 0) ? 90 : -90);
            }
            else
            {
                arrowSprite.transform.localEulerAngles = new Vector3(0, 0, (dataAmount > 0) ? 180 : 0);
            }

            yield return new WaitForSeconds(0.5f);
            while (arrowSprite.color.a < 1)
            {
                arrowSprite.color = new Color(arrowSprite.color.r, arrowSprite.color.g, arrowSprite.color.b, arrowSprite.color.a + Time.smoothDeltaTime);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Returns the text as stored, including any color tags added by Initialize.
    /// </summary>
    public string GetTitle()
    {
        return titleText != null ? titleText.text : string.Empty;
    }

    /// <summary>
    /// Writes the text as given, with none of the title formatting applied.
    /// </summary>
    public void SetTitle(string val)
    {
        if (titleText != null)
        {
            titleText.text = val;
        }
    }
}
