/*
 * Places a UI marker over a ball in the world. Awake caches the UI camera, found by tag, and the
 * main camera. SetUp assigns the ball, colour and number. Each frame, Update maps the ball's
 * position through the main camera's viewport into the UI camera's world space. Until SetUp
 * supplies a ball, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallMarkerUGUI : MonoBehaviour {

    [SerializeField]
    private Image _coloredCircle;
    [SerializeField]
    private Text _numberText;
    [SerializeField]
    private Color[] _colors;

    private Transform _cachedTrans;
    private Camera _guiCamera;
    private Camera _mainCamera;
    private Transform _ballTransform;

    private void Awake() {
        _cachedTrans = transform;
        _guiCamera = GameObject.FindGameObjectWithTag("CameraUI").GetComponent<Camera>();
        _mainCamera = Camera.main;
        // Awake overwrites the first two colours, so _colors needs at least two entries and these
        // replace inspector values for those slots.
        _colors[0] = Color.red;
        _colors[1] = Color.green;

    }

    private void Update() {
        if (_ballTransform == null) {
            return;
        }
        // Viewport x and y run 0 to 1 across the main camera, so a centred ball stays centred
        // under the UI camera; z carries the ball's distance from the main camera.
        Vector3 viewportPoint = _mainCamera.WorldToViewportPoint(_ballTransform.position);
        Vector3 worldPoint = _guiCamera.ViewportToWorldPoint(viewportPoint);
        _cachedTrans.position = new Vector3(worldPoint.x, worldPoint.y, worldPoint.z);
    }

    public void SetUp(Transform ballTransform, int playerNumber) {
        transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        _ballTransform = ballTransform;
        // playerNumber is 1-based: player 1 uses _colors[0]; 0 or a number past the array's end
        // throws.
        _coloredCircle.color = _colors[playerNumber-1];
        _numberText.text = playerNumber.ToString();
    }
}
