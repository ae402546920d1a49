using UnityEngine;

/// <summary>
/// The loading panel; LoadingPanelData shows and hides its GameObject.
/// </summary>
public class LoadingPanelUi : MonoBehaviour
{
}
