using System;
using UnityEngine;

/// <summary>
/// Sits above the shot-history header and rows and tells them when the extended columns are
/// switched on or off.
/// </summary>
public class ShotHistoryLayoutGroupEvents : MonoBehaviour
{
    public event Action<bool> OnShowExtendedEvent;

    /// <summary>
    /// Handler of the extended-columns toggle.
    /// </summary>
    public void ShowExtended(bool show)
    {
        OnShowExtendedEvent?.Invoke(show);
    }
}
