/*
 * Animates a radial fill on a UI Image by driving the _FillRadius float of a per-instance material
 * along an animation curve. The new fill colour is drawn over the previous one, which stays as the
 * image colour.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CircularFillImage : MonoBehaviour
{
    private Image _image;
    private Material _imageMaterial;
    private Color _lastFillColor = Color.white;

    private readonly WaitForEndOfFrame _wait = new WaitForEndOfFrame();

    private void Awake()
    {
        _image = GetComponent<Image>();

        // Copying the material keeps the fill changes from reaching other images that share the
        // same material.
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
        _image.color = _lastFillColor;

        float time = 0f;
        // Runs until the time of the curve's last key, sampling the curve once per frame.
        float lastKeyframeTime = curve[curve.length - 1].time;

        while (time < lastKeyframeTime)
        {
            float val = curve.Evaluate(time);
            _imageMaterial.SetFloat("_FillRadius", val);
            time += Time.deltaTime;
            yield return _wait;
        }

        // Remembered so that the next animation starts with this colour as its background.
        _lastFillColor = fillColor;
    }
}
