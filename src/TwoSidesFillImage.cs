using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-sided counterpart of CircularFillImage: the new colour grows from the centre out to both
/// sides, its half-width following the curve.
/// </summary>
[RequireComponent(typeof(Image))]
public class TwoSidesFillImage : MonoBehaviour
{
    private Image _image;
    private Material _imageMaterial;
    private Color _lastFillColor = Color.white;

    private readonly WaitForEndOfFrame _wait = new WaitForEndOfFrame();

    private void Awake()
    {
        _image = GetComponent<Image>();

        // A per-instance material copy so fill properties don't change every image sharing it.
        var mat = Instantiate(_image.material);
        _imageMaterial = mat;
        _image.material = mat;

        _lastFillColor = _image.color;
    }

    public void PlayFillAnimation(Color fillColor, AnimationCurve curve)
    {
        if (_image == null)
        {
            _image = GetComponent<Image>();
        }

        if (_imageMaterial == null)
        {
            _imageMaterial = _image.material;
        }

        StopAllCoroutines();
        StartCoroutine(PlayAnimation(fillColor, curve));
    }

    private System.Collections.IEnumerator PlayAnimation(Color fillColor, AnimationCurve curve)
    {
        _imageMaterial.SetColor("_FillColor", fillColor);
        // Starts from the previous fill colour so each animation grows the new colour over the old
        // one.
        _image.color = _lastFillColor;

        float time = 0f;
        float lastKeyframeTime = curve[curve.length - 1].time;

        while (time < lastKeyframeTime)
        {
            float val = curve.Evaluate(time);
            _imageMaterial.SetFloat("_FillWidth", val);
            time += Time.deltaTime;
            yield return _wait;
        }

        _lastFillColor = fillColor;
    }
}
