/*
 * Keeps every registered row group's cells in step with the extended-view toggle: the parent
 * ShotHistoryLayoutGroupEvents calls EnableExtendedView, which stores the flag and reruns
 * UpdateGroup. UpdateGroup shows or hides the extra cells first, then sizes each row from
 * GetElementsCount.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sizes the cells of one club group's rows the way ShotHistoryHeaderLayoutGroup sizes the header:
/// the visible cells share the area width equally but never get narrower than _minElementWidth.
/// Cells from _baseElementsCount on are shown only in the extended view.
/// </summary>
public class ShotHistoryItemLayoutGroup : MonoBehaviour
{
    [SerializeField] private RectTransform _itemAreaTransform;
    [SerializeField] private int _baseElementsCount = 16;
    [SerializeField] private float _minElementWidth = 120f;

    private readonly List<LayoutElementsGroup> _items = new List<LayoutElementsGroup>();
    private bool _isExtendedView;

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so a destroyed group is not called by a
        // surviving parent.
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

    public void AddItem(LayoutElementsGroup item)
    {
        // Adding does not relayout; the caller must run UpdateGroup.
        _items.Add(item);
    }

    public void RemoveItem(LayoutElementsGroup item)
    {
        _items.Remove(item);
        UpdateGroup();
    }

    public void EnableExtendedView(bool enable)
    {
        _isExtendedView = enable;
        UpdateGroup();
    }

    public void UpdateGroup()
    {
        foreach (var item in _items)
        {
            for (int i = _baseElementsCount; i < item.ChildElements.Length; i++)
            {
                item.ChildElements[i].gameObject.SetActive(_isExtendedView);
            }

            int elementsCount = item.GetElementsCount();
            // A zero count would make the width infinite, so such rows are left unsized.
            if (elementsCount == 0)
            {
                continue;
            }

            // An area 1600 wide with 16 cells gives 100, raised to 120, so the row's minWidth
            // becomes 1920 and it overflows; 10 cells give 160 each.
            var elementWidth = Mathf.Max(_itemAreaTransform.rect.width / elementsCount, _minElementWidth);
            item.ParentElement.minWidth = elementsCount * elementWidth;
            foreach (var element in item.ChildElements)
            {
                element.minWidth = elementWidth;
            }
        }
    }
}
