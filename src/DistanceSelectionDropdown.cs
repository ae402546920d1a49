/*
 * Runs a distance picker: a button that shows the chosen value and toggles a panel containing a
 * slider. Setup sets the slider range and starting value. Slider changes and increment calls
 * update both labels through OnDistanceValueChanged, and Value reads the slider directly. Opening
 * the panel lifts it into its own sorted canvas and places a full-screen transparent blocker just
 * beneath it. The blocker's click calls OnDropdownClick again, so clicking outside the panel
 * closes it and destroys the blocker.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceSelectionDropdown : MonoBehaviour
{
    [SerializeField] private Color _clubSelectedBGColor;
    [SerializeField] private Color _clubUnselectedBGColor;
    [SerializeField] private Color _clubSelectedTextColor;
    [SerializeField] private Color _clubUnselectedTextColor;
    [SerializeField] private Text _selectedDistance;
    [SerializeField] private GameObject _distanceSelection;
    [SerializeField] private Slider _distanceSlider;
    [SerializeField] private Text _distanceValue;
    [SerializeField] private Image _bgImage;
    private GameObject _blocker;
    /// <summary>
    /// Starts false and flips on every OnDropdownClick, so the first click opens the panel. The
    /// panel, this flag and the blocker stay in step as long as the panel is only shown or hidden
    /// through this method.
    /// </summary>
    private bool _isOpened;
    public float Value { get { return _distanceSlider.value; } }

    private void Start()
    {
        OnDistanceValueChanged();
    }

    public void Setup(int distance, int minValue, int maxValue)
    {
        _distanceSlider.minValue = minValue;
        _distanceSlider.maxValue = maxValue;
        _distanceSlider.value = distance;
        // Only the panel label is written here; OnDistanceValueChanged is not called, so the
        // button label is not set by Setup.
        _distanceValue.text = distance.ToString();
    }

    public void OnDropdownClick()
    {
        _distanceSelection.SetActive(!_isOpened);
        _isOpened = !_isOpened;
        if (_isOpened)
        {
            AddBlocker();
        }
        else
        {
            DestroyBlocker();
        }
    }

    public void SetInteractable(bool enable)
    {
        _bgImage.color = enable ? _clubSelectedBGColor : _clubUnselectedBGColor;
        _selectedDistance.color = enable ? _clubSelectedTextColor : _clubUnselectedTextColor;
        GetComponent<Image>().raycastTarget = enable;
        GetComponent<Button>().interactable = enable;
    }

    /// <summary>
    /// F0 formats the slider value with no decimals, so 152.6 shows as 153. Both labels receive the
    /// same string.
    /// </summary>
    public void OnDistanceValueChanged() => _selectedDistance.text = _distanceValue.text = $"{_distanceSlider.value:F0}";

    public void OnDistanceIncrement(float val)
    {
        // The slider clamps the new value to its range, so stepping past maxValue leaves the value
        // at maxValue.
        _distanceSlider.value += val;
        OnDistanceValueChanged();
    }

    private void AddBlocker()
    {
        var parentCanvas = GetOrAddComponent<Canvas>(_distanceSelection);
        parentCanvas.overrideSorting = true;
        // Order 30000 lifts the panel's canvas above canvases with lower sorting orders in the
        // same layer. The blocker takes the order just below it.
        parentCanvas.sortingOrder = 30000;

        var parentRaycaster = GetOrAddComponent<GraphicRaycaster>(_distanceSelection);
        var parentCanvasGroup = GetOrAddComponent<CanvasGroup>(_distanceSelection);

        // Create blocker GameObject.
        var root = GetComponentInParent<Canvas>();
        var blocker = new GameObject("Blocker");
        var blockerRect = blocker.AddComponent<RectTransform>();
        // The blocker is parented to the nearest parent Canvas, so its stretched anchors cover
        // that canvas's full area.
        blockerRect.SetParent(root.transform, false);

        // Make blocker be in separate canvas in same layer as parent canvas.
        blockerRect.anchorMin = Vector3.zero;
        blockerRect.anchorMax = Vector3.one;
        blockerRect.sizeDelta = Vector2.zero;

        var blockerCanvas = blocker.AddComponent<Canvas>();
        blockerCanvas.overrideSorting = true;
        blockerCanvas.sortingLayerID = parentCanvas.sortingLayerID;
        // With the blocker one order below the panel, it catches clicks everywhere except on the
        // panel itself.
        blockerCanvas.sortingOrder = parentCanvas.sortingOrder - 1;

        blocker.AddComponent<GraphicRaycaster>();
        // A clear Image gives the GraphicRaycaster something to hit without drawing anything
        // visible.
        blocker.AddComponent<Image>().color = Color.clear;
        var blockerButton = blocker.AddComponent<Button>();
        // OnDropdownClick sees the panel open, hides it, and destroys this blocker.
        blockerButton.onClick.AddListener(OnDropdownClick);

        _blocker = blocker;
    }

    private void DestroyBlocker()
    {
        if (_blocker != null)
        {
            Destroy(_blocker);
            // Clearing the reference right away makes a repeated call a no-op, even though Destroy
            // finishes later in the frame.
            _blocker = null;
        }
    }

    private static T GetOrAddComponent<T>(GameObject go) where T : Component
    {
        // Reuses an existing component when there is one. Repeated opens therefore reuse the
        // Canvas, GraphicRaycaster and CanvasGroup added earlier instead of adding more.
        T component = go.GetComponent<T>();

        if (!component)
        {
            component = go.AddComponent<T>();
        }

        return component;
    }
}
