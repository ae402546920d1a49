using UnityEngine;

/// <summary>
/// Fades the HUD panels in while the player gets ready and out while the ball flies.
/// </summary>
public class PanelFade : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _canvasGroup;

    public void FadeIn()
    {
        _canvasGroup.alpha = 1f;
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
    }

    public void FadeOut()
    {
        _canvasGroup.alpha = 0f;
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
    }
}
