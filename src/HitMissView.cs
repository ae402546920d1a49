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
        StartCoroutine(HideInTime());
    }

    public void ShowMiss()
    {
        _cGroup.alpha = 1;
        _animator.Play("Miss");
        StartCoroutine(HideInTime());
    }

    public void HideAll()
    {
        _cGroup.alpha = 0;
    }

    /// <summary>
    /// Each Show starts its own timer; an earlier timer can hide a newer result before its 5
    /// seconds pass.
    /// </summary>
    private IEnumerator HideInTime()
    {
        yield return new WaitForSeconds(5f);

        HideAll();
    }
}
