/*
 * Spreads the header columns evenly across the header area, giving each column at least
 * _minElementWidth. Start applies the normal view and subscribes to the extended-view event of a
 * parent ShotHistoryLayoutGroupEvents, and OnDestroy unsubscribes. In the last group, the extended
 * view turns on the child columns from index 2 onward.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShotHistoryHeaderLayoutGroup : MonoBehaviour
{
    [SerializeField] private RectTransform _headerAreaTransform;
    [SerializeField] private LayoutElementsGroup[] _headerGroups;
    [SerializeField] private float _minElementWidth = 120f;

    private void Start()
    {
        EnableExtendedView(false);

        ShotHistoryLayoutGroupEvents layoutGroupEvents = GetComponentInParent<ShotHistoryLayoutGroupEvents>();
        if (layoutGroupEvents != null)
        {
            layoutGroupEvents.OnShowExtendedEvent += EnableExtendedView;
        }
    }

    private void OnDestroy()
    {
        ShotHistoryLayoutGroupEvents layoutGroupEvents = GetComponentInParent<ShotHistoryLayoutGroupEvents>();
        if (layoutGroupEvents != null)
        {
            layoutGroupEvents.OnShowExtendedEvent -= EnableExtendedView;
        }
    }

    /// <summary>
    /// The width is the area width divided by the sum of the groups' element counts, taken after
    /// the toggle loop: 1200 over 8 gives 150, while 1200 over 12 gives 100, which is raised to
    /// 120; each group's parent gets its count times that width.
    /// </summary>
    public void EnableExtendedView(bool enable)
    {
        LayoutElementsGroup group = _headerGroups[_headerGroups.Length - 1];
        for (int i = 2; i < group.ChildElements.Length; i++)
        {
            group.ChildElements[i].gameObject.SetActive(enable);
        }

        int elementsSum = _headerGroups.Sum(gr => gr.GetElementsCount());

        var elementWidth = Mathf.Max(_headerAreaTransform.rect.width / elementsSum, _minElementWidth);
        foreach (var headerGroup in _headerGroups)
        {
            headerGroup.ParentElement.minWidth = headerGroup.GetElementsCount() * elementWidth;
            foreach (var element in headerGroup.ChildElements)
            {
                element.minWidth = elementWidth;
            }
        }
    }
}
