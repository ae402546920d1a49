/*
 * Keeps one cloned GraphCurve per stored shot, keyed by shot id, plus at most one separate replay
 * curve, and decides which of them are visible. Initialize must run first: it creates the
 * dictionary, looks up the tracer manager and subscribes to flight deletions, and OnDestroy
 * removes that subscription. CreateLineGraph clones the template curve, renders the flight's
 * trajectory, or a generated one when the flight has none, and files the curve under its shot id
 * or as the replay curve. DrawLines hides every curve and then shows either the replay curve alone
 * or a window of shots sorted by id, with the selected shot in front and the rest in gray.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Visually displays decorators for the trajectory of the ball data
/// </summary>
public class LineGraphManager : MonoBehaviour
{
    /// <summary>
    /// Template curve; each new curve is a clone placed under the same parent and at the same
    /// position.
    /// </summary>
    public GraphCurve lineGraph;

    /// <summary>
    /// Null until Initialize runs, so CreateLineGraph, DrawLines and DeleteLineFor need Initialize
    /// first; DisableAllLines and DeleteLines check for null.
    /// </summary>
    Dictionary<int, GraphCurve> lineGraphDict;

    /// <summary>
    /// Held apart from the dictionary, so DeleteLines does not destroy it; only ResetReplayCurve or
    /// a newer replay does.
    /// </summary>
    GraphCurve _replayCurve;

    TracerManager _tracerManager;

    /// <summary>
    /// When shot selection is off, the visible window is the newest TracersAmount shots; when on,
    /// the tracer manager writes both bounds through ref. Both bounds are inclusive indices into
    /// the id-sorted list.
    /// </summary>
    bool _enableShotSelection;
    int _minSelectedShotIdx;
    int _maxSelectedShotIdx;

    private void OnDestroy()
    {
        // The event lives on a shared singleton, so the handler is removed before this component
        // is gone.
        CFlightDataStorage.instance.OnFlightWasDeleted -= DeleteLineFor;
    }

    public void Initialize(bool enableShotSelection)
    {
        lineGraphDict = new Dictionary<int, GraphCurve>();
        _tracerManager = CGameManager.instance.UiHolder.TracerManager;
        _enableShotSelection = enableShotSelection;

        CFlightDataStorage.instance.OnFlightWasDeleted += DeleteLineFor;
    }

    public void CreateLineGraph(TFlightData flightData, bool isReplay)
    {
        // A known shot id returns before cloning, which keeps the Add below from throwing on a
        // duplicate key; replays are not keyed, so they skip this check.
        if (!isReplay && lineGraphDict.ContainsKey(flightData.esnShotId))
        {
            return;
        }
        GameObject newLine = Instantiate(lineGraph.gameObject, lineGraph.transform.parent);
        GraphCurve graphCurve = newLine.GetComponent<GraphCurve>();

        graphCurve.transform.position = lineGraph.transform.position;

        // A null trajectory and an empty one both fall back to a generated trajectory.
        if (flightData.trajectory != null)
        {
            if (flightData.trajectory.Count > 0)
            {
                graphCurve.RenderLine(flightData.trajectory, false, 1.0f, 1.0f, true);
            }
            else
            {
                List<TFlightPoint> trajectory =  TFlightData.GenerateMissingTrajectory(flightData);
                graphCurve.RenderLine(trajectory, false, 1.0f, 1.0f, true);
            }
        }
        else
        {
            List<TFlightPoint> trajectory = TFlightData.GenerateMissingTrajectory(flightData);
            graphCurve.RenderLine(trajectory, false, 1.0f, 1.0f, true);
        }

        if (!isReplay)
        {
            lineGraphDict.Add(flightData.esnShotId, graphCurve);
            graphCurve.gameObject.name = string.Format("Graph_{0}", flightData.esnShotId);
        }
        else
        {
            // A new replay replaces the old one, whose GameObject is destroyed so only one replay
            // curve exists.
            if (_replayCurve != null)
            {
                ResetReplayCurve();
            }

            _replayCurve = graphCurve;
            _replayCurve.gameObject.name = "Graph_Replay";
        }
    }

    public void DrawLines(int selectedShot)
    {
        if (lineGraphDict.Count == 0) { return; }

        // Everything is hidden first so curves outside the chosen window stay hidden.
        DisableAllLines();

        if (_replayCurve != null)
        {
            _replayCurve.RenderLine();
            _replayCurve.gameObject.SetActive(true);

            return;
        }

        int tracerAmount = _tracerManager.TracersAmount;
        if (tracerAmount > 0)
        {
            List<KeyValuePair<int, GraphCurve>> keyValuePairList = lineGraphDict.ToList();
            // Sorting by shot id makes list position follow id order, e.g. ids 7, 3, 9 become [3,
            // 7, 9].
            var curveOrderd = keyValuePairList.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList();
            
            if (_enableShotSelection)
            {
                _tracerManager.CalulateMinMaxDisplayedTracers(tracerAmount, curveOrderd.Count, ref _minSelectedShotIdx, ref _maxSelectedShotIdx);
            }
            else
            {
                _maxSelectedShotIdx = curveOrderd.Count - 1;
                // Example: 5 curves and 3 tracers give indices 2 to 4; 8 tracers give 0 to 4.
                _minSelectedShotIdx = Mathf.Max(0, curveOrderd.Count - tracerAmount);
            }

            // Unselected curve i sits at depth 20 + i and the selected one at 20 + count, above
            // all others; with 5 curves the others use 20 to 24 and the selected one 25.
            float zDepth = 20;
            float scale = 1.0f;
            for (int i = _minSelectedShotIdx; i <= _maxSelectedShotIdx; ++i)
            {
                GraphCurve curve = curveOrderd[i];
                
                // selectedShot is one-based, so shot 1 matches index 0.
                if (i == (selectedShot - 1))
                {
                    if (_replayCurve != null)
                    {
                        curve = _replayCurve;
                    }

                    curve.SetZDepth(zDepth + scale * curveOrderd.Count);
                    curve.RenderLine();
                }
                else
                {
                    curve.SetZDepth(zDepth + scale * i);

                    // Each unselected curve is redrawn in gray from its own stored flight points.
                    IList<TFlightPoint> pointList = curve.FlightData;
                    curve.RenderLine(pointList, Color.gray, false, 1.0f, 1.0f, true, 350);
                    curve.SetGraphColor(Color.gray, Color.gray, false);
                }

                curve.gameObject.SetActive(true);
            }
        }
    }

    public void ResetReplayCurve()
    {
        if(_replayCurve != null)
        {
            Destroy(_replayCurve.gameObject);
        }

        _replayCurve = null;
    }

    public void DisableAllLines()
    {
        if(lineGraphDict == null) { return; }

        foreach(GraphCurve curve in lineGraphDict.Values)
        {
            curve.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs on the storage deletion event; removing an unknown id does nothing, so any flight can
    /// be passed.
    /// </summary>
    public void DeleteLineFor(TFlightData flightData)
    {
        if(lineGraphDict.ContainsKey(flightData.esnShotId))
        {
           GameObject.Destroy(lineGraphDict[flightData.esnShotId].gameObject);
        }

        lineGraphDict.Remove(flightData.esnShotId);
    }

    /// <summary>
    /// Destroys only the keyed curves; the replay curve is left in place.
    /// </summary>
    public void DeleteLines()
    {
        if(lineGraphDict == null) { return; }

        foreach(GraphCurve curve in lineGraphDict.Values)
        {
            Destroy(curve.gameObject);
        }

        lineGraphDict.Clear();
    }
}
