/*
 * Captures the screen area covered by a RectTransform into a new Texture2D and returns it through
 * a callback. MakeScreenshotOf stores the target and enables the component. OnPostRender runs as a
 * coroutine, waits for the end of the frame and reads the pixels. LateUpdate on a later frame
 * invokes the callback, clears its references and disables the component again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class WidgetScreenshotUGUI : MonoBehaviour
{
    private bool _takeScreenshot;
    private bool _screenshotIsReady;
    private Camera _camera;
    private RectTransform _sourceTransform;
    private Texture2D _texture;
    private Action<Texture2D> _callbackAction;

    void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        if (_screenshotIsReady)
        {
            if (_callbackAction != null)
            {
                _callbackAction(_texture);
            }

            _texture = null;
            _screenshotIsReady = false;
            _callbackAction = null;
            // Once the callback holds the texture, the component drops its own reference and
            // unloads unused assets.
            Resources.UnloadUnusedAssets();

            enabled = false;
        }
    }

    private IEnumerator OnPostRender()
    {
        if (!_takeScreenshot)
        {
            yield break;
        }

        yield return new WaitForEndOfFrame();

        if (_takeScreenshot)
        {
            // Maps the rect's corners through world space into this camera's screen coordinates.
            // The read starts at the min corner.
            Vector3 posMin = _camera.WorldToScreenPoint(_sourceTransform.TransformPoint(_sourceTransform.rect.min));
            Vector3 posMax = _camera.WorldToScreenPoint(_sourceTransform.TransformPoint(_sourceTransform.rect.max));

            int sizeX = (int)Mathf.Abs(posMin.x - posMax.x);
            int sizeY = (int)Mathf.Abs(posMin.y - posMax.y);

            _texture = new Texture2D(sizeX, sizeY, TextureFormat.RGBA32, false);
            _texture.ReadPixels(new Rect(posMin.x, posMin.y, sizeX, sizeY), 0, 0);
            _texture.Apply();
            _takeScreenshot = false;
            _screenshotIsReady = true;
        }
    }

    public void MakeScreenshotOf(RectTransform rTrans, Action<Texture2D> callback)
    {
        _sourceTransform = rTrans;
        _callbackAction = callback;
        _takeScreenshot = true;
        enabled = true;
    }
}
