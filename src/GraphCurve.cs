/*
 * Draws a shot's flight path as a LineRenderer inside a graph rect, seen in front or top view,
 * with an end dot at the last flight point; AvgShotsData averages shot fields. RenderLine stores
 * the data, may keep every tenth point, places points relative to the first one, scales them to
 * the rect and can cut the line where it leaves the rect. SetZDepth takes effect on the next
 * RenderLine. SetSelected and SetGraphColor act on the LineRenderer that the first render with
 * data adds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraphCurve : MonoBehaviour
{
    public enum ViewType
    {
        FrontView,
        TopView
    }
    
    private const float NormalDotThickness = 3f;
    private const float UnselectedLineThickness = .5f;
    private const float NormalLineThickness = 1f;
    private const float SelectedLineThickness = 1.5f;
    /// <summary>
    /// With throttling on, point i of the line is flight point i * 10, so 95 points become 9 line
    /// points.
    /// </summary>
    private const int SamplingThrottle = 10;
    
    [SerializeField] private GameObject _endDot;
    [SerializeField] private RectTransform _graphTransform;
    [SerializeField] private CoordinateAxisTextureUGUI.AxisDirection _axisDirection;
    [SerializeField] public ViewType _viewType;
    [SerializeField] private bool _clipGraph;
    [SerializeField] private string _sortingLayer;


    private LineRenderer lr;
    /// <summary>
    /// Multiplier in SetDotsSize's end-dot scale formula.
    /// </summary>
    private const float OriginLRScale = 4.3f;
    private Color _defaultColor = Color.green;
    private float _dotsScale = 1;
    /// <summary>
    /// Read only by RenderLine, which moves this object to z = -zDepth.
    /// </summary>
    private float zDepth = 1;
    
    /// <summary>
    /// Set by each RenderLine call; the two short overloads redraw from it and do nothing while it
    /// is null or empty.
    /// </summary>
    public IList<TFlightPoint> FlightData { get; private set; }

    public void RenderLine()
    {
        if (FlightData != null && FlightData.Count > 0)
        {
            RenderLine(FlightData, _defaultColor, false);
        }
    }

    public void RenderLine(Color color, bool isAverage)
    {
        if (FlightData != null && FlightData.Count > 0)
        {
            RenderLine(FlightData, color, isAverage);
        }
    }

    public void RenderLine(IList<TFlightPoint> flightData, bool isAverage, float scale = 1f, float dotsScale = 1, bool useSamplingThrottle = true)
    {
        RenderLine(flightData, _defaultColor, isAverage, scale, dotsScale, useSamplingThrottle);
    }
    
    /// <summary>
    /// Stores the data and dots scale before the empty check, so an empty list still replaces
    /// FlightData and _dotsScale but draws nothing.
    /// </summary>
    public void RenderLine (
        IList<TFlightPoint> flightData,
        Color color,
        bool isAverage,
        float scale = 1f,
        float dotsScale = 1, 
        bool useSamplingThrottle = true,
        int maxDistance = 350
        ) {
        
        FlightData = flightData;
        _dotsScale = dotsScale;
        
        if (FlightData.Count <= 0)
        {
            return;
        }
        
        // Integer division: with throttling, fewer than 10 flight points gives 0 line points, yet
        // the end dot is still placed below.
        int numberOfPoints = useSamplingThrottle ? flightData.Count / SamplingThrottle : flightData.Count;
        
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -zDepth); 
        // The first render adds the LineRenderer and copies the sorting layer to the line and to
        // the dot's SpriteRenderer; later renders only reset the point count and colour.
        if (lr != null)
        {            
            lr.positionCount = numberOfPoints;
            lr.startColor = color;
            lr.endColor = color;
        }
        else
        {   
            lr = gameObject.AddMissingComponent<LineRenderer>();
            lr.sortingLayerName = _sortingLayer;
            _endDot.GetComponent<SpriteRenderer>().sortingLayerName = _sortingLayer;
            lr.startColor = color;
            lr.endColor = color;
            lr.positionCount = numberOfPoints;
        }

        // Every point is taken relative to the first flight point, so the line starts at this
        // object's local origin.
        Vector3 end = flightData[0].location;
        Vector3 locationInVector = Vector3.zero;
        Vector3 locationVector = Vector3.zero;
        // With metric units off, every drawn offset is also multiplied by 1.09361.
        float unitsMultiplier = UnitsConverter.Instance.IsMetricsEnabled ? 1f : 1.09361f;
        // Clip limit is the rect's size across the distance axis, times 0.49 in top view (half
        // each side of centre) or 0.98 in front view. Example: height 200 in top view gives ±98.
        float distanceToClip = ((_axisDirection == CoordinateAxisTextureUGUI.AxisDirection.Horizontal ? _graphTransform.rect.height : _graphTransform.rect.width) * (_viewType == ViewType.TopView ? .49f : 0.98f));
        // Scale from distance to rect units: the rect's length along the axis over maxDistance.
        // Example: width 700 and maxDistance 350 give 2.
        float distanceVerticalFactor = 1f * (_axisDirection == CoordinateAxisTextureUGUI.AxisDirection.Horizontal ? _graphTransform.rect.width : _graphTransform.rect.height) / maxDistance;  

        bool isClipped = false;
        for (int i = 0; i < numberOfPoints; i++)
        {
            int selectedPointInFlightData = useSamplingThrottle ? i * SamplingThrottle : i;
            locationInVector = flightData[selectedPointInFlightData].location - end;
            // Top view tests the x offset against the limit; front view tests y.
            float locationInViewType = _viewType == ViewType.TopView ? locationInVector.x : locationInVector.y;
            float distanceToCheckClip = locationInViewType * scale * unitsMultiplier * distanceVerticalFactor;
            // On the first point past ±limit the line is cut to i + 1 points, ending on that
            // out-of-range point, the end dot is hidden and the loop stops.
            if (_clipGraph && (distanceToCheckClip > distanceToClip || distanceToCheckClip < -distanceToClip))
            {
                lr.positionCount = i + 1;
                lr.SetPosition(i, new Vector3(locationInVector.x * scale * unitsMultiplier * distanceVerticalFactor,
                    locationInVector.y * scale * unitsMultiplier * distanceVerticalFactor,
                    locationInVector.z * scale * unitsMultiplier * distanceVerticalFactor));
                isClipped = true;
                break;
            }
            // The last slot takes the final flight point, so a throttled line still ends on the
            // data's end. Example: 95 points, slot 8 would be point 80 but gets point 94.
            if (i + 1 == numberOfPoints)
            {
                locationInVector = flightData[flightData.Count - 1].location - end;
            }
            lr.SetPosition (i, new Vector3(locationInVector.x * scale * unitsMultiplier * distanceVerticalFactor, 
                locationInVector.y * scale * unitsMultiplier * distanceVerticalFactor, 
                locationInVector.z * scale * unitsMultiplier * distanceVerticalFactor));
        }

        // The end dot uses the final point with y set to 0 and the same scaling as the line.
        locationVector = flightData[flightData.Count -1].location - end;
        _endDot.GetComponent<SpriteRenderer>().color = color;
        _endDot.SetActive(!isClipped);
        _endDot.transform.localPosition = 
            new Vector3(locationVector.x * scale * unitsMultiplier * distanceVerticalFactor , 
                0, locationVector.z * scale * unitsMultiplier * distanceVerticalFactor);
        // Each render leaves the line at unselected thickness; SetSelected changes it afterwards.
        SetLineThickness(UnselectedLineThickness, dotsScale * NormalDotThickness);    
    }

    /// <summary>
    /// The line takes selectColor or unselectColor; the end dot always takes selectColor and the
    /// "Graph" layer, whichever way isSelected goes. Needs a prior RenderLine that created the
    /// LineRenderer.
    /// </summary>
    public void SetGraphColor(Color selectColor, Color unselectColor, bool isSelected)
    {
        var color = isSelected ? selectColor : unselectColor;
        lr.startColor = color;
        lr.endColor = color;
        SpriteRenderer dotRenderer = _endDot.GetComponent<SpriteRenderer>();
        dotRenderer.color = selectColor;
        if (isSelected)
        {
            _endDot.layer = LayerMask.NameToLayer("Graph");
        }
        else
        {
            _endDot.layer = LayerMask.NameToLayer("Graph");
        }
    }

    public void SetZDepth(float zDepth)
    {
        this.zDepth = zDepth;
    }

    /// <summary>
    /// Builds a constant-width curve with the same width at keys 0 and 1; the dot is resized either
    /// way.
    /// </summary>
    void SetLineThickness(float lineThickness, float dotThickness)
    {
        if (lr != null)
        {
            AnimationCurve lineThicknessCurve = new AnimationCurve();
            lineThicknessCurve.AddKey(0, lineThickness);
            lineThicknessCurve.AddKey(1, lineThickness);
            lr.widthCurve = lineThicknessCurve;
        }

        SetDotsSize(dotThickness); 
    }
    /// <summary>
    /// Uses the dots scale from the last RenderLine, so the dot keeps its size while only line
    /// width changes.
    /// </summary>
    public void SetSelected (bool isSelected)
    {
        if (isSelected)
        {
            SetLineThickness(SelectedLineThickness,  _dotsScale * NormalDotThickness);
        }
        else
        {
            SetLineThickness(UnselectedLineThickness,  _dotsScale * NormalDotThickness);            
        }
    }

    void SetDotsSize(float size)
    {
        Vector3 scale = lr.transform.localScale;
        float maxScale = Mathf.Max(scale.x, scale.y, scale.z);
        // Example: dotsScale 1 gives size 3, so (3 + 1) / 1 / maxScale * 4.3 = 17.2 at unit scale;
        // dividing by the largest axis of this object's scale offsets that scale.
        float size1 = (size + _dotsScale) / _dotsScale / maxScale * OriginLRScale;
        if (_endDot != null)
        {
            _endDot.transform.localScale = new Vector3 (size1, size1, size1);
        }
    }
}

/// <summary>
/// Per-field means of a shot list; distances and speeds are in the units UnitsConverter returns.
/// </summary>
public struct AvgShotsData
{
    public int ballSpdAvg;
    public int clubSpdAvg;
    public int backSpinAvg;
    public int sideSpinAvg;
    public int carryAvg;
    public int offlineAvg;
    public int rollAvg;
    public int spinAxisAvg;
    public int totalSpinAvg;
    public int descentAvg;
    public int heightAvg;
    public float launchAngleAvg;
    public float sideAngleAvg;
    public float ptiAvg;
    public float flightAvg;
    public float attackAngleAvg;
    public float dynamicLoftAvg;
    public float swingPathAvg;
    public float faceToPathAvg;

    /// <summary>
    /// An empty list returns all zeros and skips the division. Int fields add rounded values, then
    /// integer division truncates: carries 100.4 and 101.6 add as 100 + 102 = 202, mean 101, while
    /// a sum of 201 over 2 gives 100.
    /// </summary>
    public static AvgShotsData Get(IList<TFlightData> shotList)
    {
        AvgShotsData result = new AvgShotsData();
        if (shotList.Count == 0)
        {
            return result;
        }

        foreach (var item in shotList)
        {
            float dist = UnitsConverter.Instance.GetDistance(item.carry);
            float offline = UnitsConverter.Instance.GetDistance(item.offline);
            float roll = UnitsConverter.Instance.GetDistance(item.roll);
            float totalSpeedMPH = UnitsConverter.Instance.GetSpeed(item.totalSpeedMPH);
            // Club speed and the angle fields below prefer the nullable 3p values and fall back to
            // the plain ones when null.
            float headSpeed = UnitsConverter.Instance.GetSpeed(item.clubHeadSpeed3p ?? item.clubSpeed);
            float maxHeight = UnitsConverter.Instance.GetDistance(item.maxHeight);

            result.ballSpdAvg += Mathf.RoundToInt(totalSpeedMPH);
            result.clubSpdAvg += Mathf.RoundToInt(headSpeed);

            result.backSpinAvg += Mathf.RoundToInt(item.backSpin);
            result.sideSpinAvg += Mathf.RoundToInt(item.sideSpin);

            result.carryAvg += Mathf.RoundToInt(dist);
            result.offlineAvg += Mathf.RoundToInt(offline);
            result.rollAvg += Mathf.RoundToInt(roll);

            result.spinAxisAvg += Mathf.RoundToInt(item.spinAxis);
            result.totalSpinAvg += Mathf.RoundToInt(item.totalSpin);
            result.descentAvg += Mathf.RoundToInt(item.descentAngle);

            result.launchAngleAvg += item.launchAngle;
            result.sideAngleAvg += item.side;
            result.flightAvg += item.travelTime;
            result.heightAvg += Mathf.RoundToInt(maxHeight);
            // With a 3p club speed the ratio is raw ball speed over it, unconverted; without one
            // the shot's smashFactor is used.
            result.ptiAvg += item.clubHeadSpeed3p == null ? item.smashFactor : item.totalSpeedMPH / item.clubHeadSpeed3p.Value;
            result.attackAngleAvg += item.attackAngle3p ?? item.attackAngle;
            result.dynamicLoftAvg += item.dynamicLoft3p ?? item.dynamicLoft;
            result.swingPathAvg += item.swingPath3p ?? item.swingPath;
            result.faceToPathAvg += item.faceToPath3p ?? item.faceAngle;
        }

        int count = shotList.Count;
        result.ballSpdAvg /= count;
        result.clubSpdAvg /= count;
        result.launchAngleAvg /= count;
        result.sideAngleAvg /= count;
        result.backSpinAvg /= count;
        result.sideSpinAvg /= count;
        result.carryAvg /= count;
        result.offlineAvg /= count;
        result.rollAvg /= count;
        result.spinAxisAvg /= count;
        result.totalSpinAvg /= count;
        result.heightAvg /= count;
        result.ptiAvg /= count;
        result.flightAvg /= count;
        result.descentAvg /= count;
        result.attackAngleAvg /= count;
        result.dynamicLoftAvg /= count;
        result.swingPathAvg /= count;
        result.faceToPathAvg /= count;

        return result;        
    }
}
