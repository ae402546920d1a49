/*
 * Plays a panel's entrance: after an optional delay it drives the panel's local y from one curve
 * and its canvas alpha from another, until the move curve's last key time. StartAnimation restarts
 * any running pass, and StopAnimation snaps back to the curves' values at time zero.
 */
using System.Collections;
using UnityEngine;

public class ClubDataPanelAnimation : MonoBehaviour {

    [SerializeField] private AnimationCurve _moveCurve;
    [SerializeField] private AnimationCurve _alphaCurve;
    [SerializeField] private CanvasGroup _canvasGroup;

    private Coroutine _animCoroutine;

    public void StartAnimation(float delay = 0f) {
        if (_animCoroutine != null) {
            StopCoroutine(_animCoroutine);
        }

        _animCoroutine = StartCoroutine(StartAnimationProcess(delay));
    }

    public void StopAnimation() {
        if (_animCoroutine != null) {
            StopCoroutine(_animCoroutine);
        }

        ResetToDefaultState();
    }

    private void ResetToDefaultState() {
        AnimateFrame(0);
    }

    private IEnumerator StartAnimationProcess(float delay) {

        yield return new WaitForSeconds(delay);

        // The move curve needs at least one key, or this index is out of range.
        float animTime = _moveCurve.keys[_moveCurve.length - 1].time;

        float time = 0f;
        while (time < animTime) {
            time += Time.deltaTime;

            AnimateFrame(time);

            yield return null;
        }

        // The loop's last time usually passes animTime, so this sets the exact end state.
        AnimateFrame(animTime);

        _animCoroutine = null;
    }

    private void AnimateFrame(float time) {

        float moveVal = _moveCurve.Evaluate(time);
        transform.localPosition = new Vector3(transform.localPosition.x, moveVal, transform.localPosition.z);

        float alphaVal = _alphaCurve.Evaluate(time);
        _canvasGroup.alpha = alphaVal;
    }

}
