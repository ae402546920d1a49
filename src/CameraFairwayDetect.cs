/*
 * Samples this camera's render to tell whether the point below it shows anything other than black.
 * Detect moves the camera over the point and arms a grab, and OnPostRender reads the pixels after
 * the frame is rendered. The next Update passes the result to the callback, so the answer always
 * arrives on a later frame.
 */
using System;
using UnityEngine;

public class CameraFairwayDetect : MonoBehaviour
{
    private bool _grab;
    private bool _done;
    private bool _wasDetected;
    private Action<bool> _detectCallback;

    public void Detect(Vector3 pos, Action<bool> callback)
    {
        _detectCallback = callback;
        transform.position = new Vector3(pos.x, 5, pos.z);
        _grab = true;
    }

    private void Update()
    {
        if (_done)
        {
            if (_detectCallback != null)
            {
                _detectCallback(_wasDetected);
            }
            _done = false;
        }
    }

    private void OnPostRender()
    {
        if (_grab)
        {
            Texture2D image = new Texture2D(2, 2);
            // Reads a 2x2 block just below and left of screen centre. Only pixel (0,0) is checked,
            // and any colour other than black counts as detected.
            image.ReadPixels(new Rect((int)(Screen.width * 0.5f) - 1, (int)(Screen.height * 0.5f) - 1, 2, 2), 0, 0);
            var hitColor = image.GetPixel(0, 0);
            Destroy(image);
            _wasDetected = !hitColor.Equals(Color.black);
            _grab = false;
            _done = true;
        }
    }
}
