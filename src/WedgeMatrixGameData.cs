/*
 * Holds a wedge matrix game's points and start time. It can take new club names onto existing
 * points, reset the points with a fresh start time, and return them ordered by average full-swing
 * distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WedgeMatrixGameData
{
    private IList<WedgeMatrixPointSetup> _points;
    
    public DateTime GameStartTime { get; private set; }

    public IList<WedgeMatrixPointSetup> Points => _points;

    public WedgeMatrixGameData(IList<WedgeMatrixPointSetup> points, DateTime startTime)
    {
        _points = points;
        GameStartTime = startTime;
    }

    public void UpdateSetup(IList<WedgeMatrixPointSetup> pointSetups)
    {
        if (_points == null)
        {
            _points = pointSetups;
        }
        else
        {
            // The lists are matched by index, so pointSetups needs at least as many entries as
            // _points; only ClubName is copied.
            for (int i = 0; i < _points.Count; i++)
            {
                _points[i].ClubName = pointSetups[i].ClubName;
            }
        }
    }
    
    public void Reset()
    {
        foreach (var point in _points)
        {
            point.Reset();
        }

        GameStartTime = DateTime.Now.ToLocalTime();
    }

    public IList<WedgeMatrixPointSetup> GetSortedPoints(bool isTotal)
    {
        // The order is ascending; with isTotal, carry 80 and roll 5 give a sort value of 85.
        var sortedPoints = _points.OrderBy(point =>
        {
            var avgData = point.GetAvgData(SwingTypes.Full);
            return !isTotal ? avgData.carryAvg : avgData.carryAvg + avgData.rollAvg;
        });

        return sortedPoints.ToList();
    }
}
