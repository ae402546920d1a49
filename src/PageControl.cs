/*
 * Runs a two-page horizontal pager. The left and right buttons move a page index that is clamped
 * to 0 or 1, set which button can be pressed and colour the page indicators. A coroutine then
 * slides the content to 0 or to minus _pageWidth. Button listeners are added on enable and removed
 * on disable, so repeated enabling never stacks them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PageControl : MonoBehaviour
{
    [SerializeField] private RectTransform _pagesContent;
    [SerializeField] private Button _leftButton;
    [SerializeField] private Button _rightButton;
    [SerializeField] private Image _firstPageIndicator;
    [SerializeField] private Image _secondPageIndicator;
    [SerializeField] private Color _inactiveColor;
    [SerializeField] private Color _activeColor;
    [SerializeField] private AnimationCurve _moveAnimationCurve;
    [SerializeField] private float _pageWidth;

    /// <summary>
    /// 0 is the first page and 1 the second; only these two values occur.
    /// </summary>
    private int _selectedPage = 0;

    private void OnEnable()
    {
        _leftButton.onClick.AddListener(OnLeftButtonClicked);
        _rightButton.onClick.AddListener(OnRightButtonClicked);
        UpdateControlView();
    }

    private void OnDisable()
    {
        _leftButton.onClick.RemoveListener(OnLeftButtonClicked);
        _rightButton.onClick.RemoveListener(OnRightButtonClicked);
    }

    private void OnLeftButtonClicked()
    {
        _selectedPage -= 1;
        // Clamping keeps the index in 0..1, so an extra click leaves it unchanged.
        _selectedPage = Mathf.Clamp(_selectedPage, 0, 1);
        UpdateControlView();
    }

    private void OnRightButtonClicked()
    {
        _selectedPage += 1;
        _selectedPage = Mathf.Clamp(_selectedPage, 0, 1);
        UpdateControlView();
    }

    private void UpdateControlView()
    {
        Debug.Log($"PAGE {_selectedPage}");
        _leftButton.interactable = _selectedPage == 1;
        _rightButton.interactable = _selectedPage == 0;
        _firstPageIndicator.color = _selectedPage == 1 ? _inactiveColor : _activeColor;
        _secondPageIndicator.color = _selectedPage == 0 ? _inactiveColor : _activeColor;

        // A new click cancels any slide still running, so two moves never pull the content against
        // each other.
        StopAllCoroutines();
        StartCoroutine(MoveTo(_selectedPage == 1 ? new Vector2(-_pageWidth, 0f) : Vector2.zero));
    }

    /// <summary>
    /// Each frame covers a share of the remaining distance (ten times deltaTime, about one sixth at
    /// 60 fps), so the slide slows as it nears the target. It snaps into place once within 0.1
    /// units.
    /// </summary>
    private IEnumerator MoveTo(Vector2 pos)
    {
        while ((_pagesContent.anchoredPosition - pos).magnitude > 0.1f)
        {
            _pagesContent.anchoredPosition = Vector2.Lerp(_pagesContent.anchoredPosition, pos, Time.deltaTime * 10f);
            yield return null;
        }

        _pagesContent.anchoredPosition = pos;
    }
}
