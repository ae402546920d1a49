using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A side panel (history, settings, menus) that slides in over the range and out again.
/// </summary>
public class SlideInAndOutPanel : MonoBehaviour
{
    private static readonly List<SlideInAndOutPanel> Panels = new List<SlideInAndOutPanel>();

    private void Awake()
    {
        Panels.Add(this);
    }

    private void OnDestroy()
    {
        Panels.Remove(this);
    }

    public static void HideAll()
    {
        foreach (var panel in Panels.ToArray())
        {
            panel.Hide();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
