using System.Collections;
using UnityEngine;

public class HitMissView : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private CanvasGroup _cGroup;

    public void ShowHit()
    {
        _cGroup.alpha = 1;
        _animator.Play("Hit");
        StopAllCoroutines();
        StartCoroutine(HideInTime());
    }

    public void ShowMiss()
    {
        _cGroup.alpha = 1;
        _animator.Play("Miss");
        StopAllCoroutines();
        StartCoroutine(HideInTime());
    }

    public void HideAll()
    {
        _cGroup.alpha = 0;
    }

    /// <summary>
    /// Each Show stops the earlier timer and starts its own, so a result stays up its full 5
    /// seconds.
    /// </summary>
    private IEnumerator HideInTime()
    {
        yield return new WaitForSeconds(5f);

        HideAll();
    }
}
