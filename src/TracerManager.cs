using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ball tracers on the range, one line per shot, newest last. Only the newest tracers, as many
/// as the chosen amount, are shown.
/// </summary>
public class TracerManager : MonoBehaviour
{
    public enum TRACER_AMOUNT
    {
        NONE,
        ONE,
        THREE,
        FIVE,
        ALL
    }

    private readonly List<LineRenderer> _tracers = new List<LineRenderer>();
    private TRACER_AMOUNT _tracerAmount = TRACER_AMOUNT.ALL;

    /// <summary>
    /// How many tracers are shown; 0 for none.
    /// </summary>
    public int TracersAmount
    {
        get
        {
            switch (_tracerAmount)
            {
                case TRACER_AMOUNT.NONE:
                    return 0;
                case TRACER_AMOUNT.ONE:
                    return 1;
                case TRACER_AMOUNT.THREE:
                    return 3;
                case TRACER_AMOUNT.FIVE:
                    return 5;
                default:
                    return int.MaxValue;
            }
        }
    }

    public void ChangeTracerDisplay(TRACER_AMOUNT tracerAmount)
    {
        _tracerAmount = tracerAmount;
        UpdateTracersVisibility();
    }

    /// <summary>
    /// A new tracer for the shot about to fly; the caller draws its points.
    /// </summary>
    public LineRenderer CreateTracer(Color color)
    {
        var tracerObj = new GameObject("Tracer");
        tracerObj.transform.SetParent(transform, false);

        var tracer = tracerObj.AddComponent<LineRenderer>();
        tracer.startColor = color;
        tracer.endColor = color;
        tracer.positionCount = 0;

        _tracers.Add(tracer);
        UpdateTracersVisibility();
        return tracer;
    }

    /// <summary>
    /// The shots to draw, as 0-based inclusive indices: the newest amount of shotCount.
    /// </summary>
    public void CalulateMinMaxDisplayedTracers(int amount, int shotCount, ref int minIdx, ref int maxIdx)
    {
        maxIdx = shotCount - 1;
        minIdx = Mathf.Max(0, shotCount - amount);
    }

    /// <summary>
    /// Removes the count newest tracers.
    /// </summary>
    public void DestroyLastAmount(int count)
    {
        for (int i = 0; i < count && _tracers.Count > 0; i++)
        {
            var tracer = _tracers[_tracers.Count - 1];
            _tracers.RemoveAt(_tracers.Count - 1);
            Destroy(tracer.gameObject);
        }

        UpdateTracersVisibility();
    }

    private void UpdateTracersVisibility()
    {
        int firstShown = Mathf.Max(0, _tracers.Count - TracersAmount);
        for (int i = 0; i < _tracers.Count; i++)
        {
            _tracers[i].gameObject.SetActive(i >= firstShown);
        }
    }
}
