/*
 * Holds the targets of a skill-assessment session and computes averages across them on demand.
 * Each average getter calls CheckCalculated, which runs CalculatePerformance once and caches the
 * result until Setup, UpdateSetup or Reset clears the flag.
 */
using System;
using System.Collections.Generic;

public class SAGameData
{
    private bool _isCalculated;
    
    private float _avgTargetDistance;
    private float _avgDistanceToPin;
    private float _avgLeftRight;
    private float _avgShortLong;
    private float _avgAccuracy;
    private float _avgDispersion;
    private float _avgHandicap;
    
    private IList<SkillAssessmentTargetSetup> _targets;

    public SAGameData(IList<SkillAssessmentTargetSetup> targets, DateTime startTime)
    {
        Setup(targets, startTime);
    }

    public DateTime GameStartTime { get; private set; }

    public IList<SkillAssessmentTargetSetup> Targets
    {
        get { return _targets; }
    }

    public float AvgTargetDistance
    {
        get
        {
            CheckCalculated();
            return _avgTargetDistance;
        }
    }

    public float AvgDistanceToPin
    {
        get
        {
            CheckCalculated();
            return _avgDistanceToPin;
        }
    }

    public float AvgLeftRight
    {
        get
        {
            CheckCalculated();
            return _avgLeftRight;
        }
    }

    public float AvgShortLong
    {
        get
        {
            CheckCalculated();
            return _avgShortLong;
        }
    }

    public float AvgAccuracy
    {
        get
        {
            CheckCalculated();
            return _avgAccuracy;
        }
    }

    public float AvgDispersion
    {
        get
        {
            CheckCalculated();
            return _avgDispersion;
        }
    }

    public float AvgHandicap
    {
        get
        {
            CheckCalculated();
            return _avgHandicap;
        }
    }

    public void Setup(IList<SkillAssessmentTargetSetup> targetSetups, DateTime startTime)
    {
        _targets = targetSetups;
        GameStartTime = startTime;
        _isCalculated = false;
    }

    public void UpdateSetup(IList<SkillAssessmentTargetSetup> targetSetups)
    {
        // Existing targets are updated in place: only Distance and ClubName are copied, index by
        // index over the current count, so the new list needs at least that many entries.
        if (_targets == null)
        {
            _targets = targetSetups;
        }
        else
        {
            for (int i = 0; i < _targets.Count; i++)
            {
                _targets[i].Distance = targetSetups[i].Distance;
                _targets[i].ClubName = targetSetups[i].ClubName;
            }
        }

        _isCalculated = false;
    }
    
    public void CalculatePerformance()
    {
        // Cached results are returned until something clears the flag.
        if (_isCalculated)
            return;

        ResetLocalValues();

        // With no targets, all averages stay 0 and the flag stays false, so every getter
        // recomputes.
        if (_targets == null || _targets.Count == 0)
        {
            return;
        }

        foreach (var target in _targets)
        {
            if (!target.IsCalculated)
            {
                // Each target works out its own averages before they are summed here.
                target.CalculatePerformance();
            }

            _avgTargetDistance += target.Distance;
            _avgDistanceToPin += target.AvgDistanceToPin;
            _avgLeftRight += target.AvgLeftRight;
            _avgShortLong += target.AvgShortLong;
            _avgAccuracy += target.GreenAccuracy;
            _avgDispersion += target.Dispersion;
            _avgHandicap += target.AvgHandicapValue;
        }

        // Plain averages over the targets: distances of 100 and 150 give 125.
        _avgTargetDistance /= _targets.Count;
        _avgDistanceToPin /= _targets.Count;
        _avgLeftRight /= _targets.Count;
        _avgShortLong /= _targets.Count;
        _avgAccuracy /= _targets.Count;
        _avgDispersion /= _targets.Count;
        _avgHandicap /= _targets.Count;

        _isCalculated = true;
    }

    private void ResetLocalValues()
    {
        _avgTargetDistance = 0;
        _avgDistanceToPin = _avgLeftRight = _avgShortLong = _avgAccuracy = _avgDispersion = _avgHandicap = 0;
    }

    /// <summary>
    /// Clears every target's results and restarts the session clock at the current time; _targets
    /// must already be set.
    /// </summary>
    public void Reset()
    {
        ResetLocalValues();
        foreach (var target in _targets)
        {
            target.Reset();
        }

        GameStartTime = DateTime.Now.ToLocalTime();
        _isCalculated = false;
    }

    private void CheckCalculated()
    {
        if (!_isCalculated)
        {
            CalculatePerformance();
        }
    }
}
