using UnityEngine;

/// <summary>
/// The static (non-animated) numeric display panel of the HUD.
/// </summary>
public class NumericDisplayStatic : MonoBehaviour
{
    /// <summary>
    /// True while the panel is shown.
    /// </summary>
    public bool IsActive => gameObject.activeInHierarchy;
}
