/*
 * Keeps one club's shots grouped by swing type, with a CurrentSwing cursor that starts at a
 * quarter swing and steps up to a full swing. Adding, removing and trimming act only on the
 * current swing's list. Each change marks the cached per-swing averages stale, so they are
 * recomputed on the next read. GetRemotenessShot finds the shot farthest from the swing's landing
 * centroid, which the game deletes to keep the tightest group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class WedgeMatrixPointSetup
{
    public string ClubName;
    private readonly Dictionary<SwingTypes, List<TFlightData>> _shotsDic;
    private readonly Dictionary<SwingTypes, AvgShotsData> _avgValues;

	private Vector2 _totalCenterPoint;
	private Vector2 _carryCenterPoint;

	private bool _isCalculated;

	public WedgeMatrixPointSetup(string clubName) {
        _shotsDic = new Dictionary<SwingTypes, List<TFlightData>>();
		_avgValues = new Dictionary<SwingTypes, AvgShotsData>();

	    // One empty list and one average per enum index, so every swing type has an entry before
	    // any shot arrives.
	    for (int i = 0; i < Enum.GetValues(typeof(SwingTypes)).Length; i++) {
	        _shotsDic.Add((SwingTypes)i, new List<TFlightData>());
		    _avgValues.Add((SwingTypes)i, new AvgShotsData());
	    }

	    ClubName = clubName;
	    CurrentSwing = SwingTypes.OneQuarter;
    }

	public SwingTypes CurrentSwing { get; set; }
	/// <summary>
	/// Counts only the current swing's shots.
	/// </summary>
	public int ShotsCount => _shotsDic[CurrentSwing].Count;

    /// <summary>
    /// Clears all swings, not just the current one.
    /// </summary>
    public void Reset() {
	    foreach (KeyValuePair<SwingTypes, List<TFlightData>> pair in _shotsDic) {
		    pair.Value.Clear();
	    }
	    CurrentSwing = SwingTypes.OneQuarter;
    }

    public void RemoveShotAt(int index) {
	    if (index >= _shotsDic[CurrentSwing].Count) {
		    AppLog.LogError($"Shots doesn't contain shot with index { index}");
		    return;
	    }

	    _shotsDic[CurrentSwing].RemoveAt(index);
	    _isCalculated = false;
    }

    /// <summary>
    /// A shot already in the list is ignored, so adding it again doesn't count it twice.
    /// </summary>
    public void AddShot(TFlightData shot) {
	    if (_shotsDic[CurrentSwing].Contains(shot)) {
		    return;
	    }

	    _shotsDic[CurrentSwing].Add(shot);
		_isCalculated = false;
	}

    public void RemoveShot(TFlightData shot) {
	    if (!_shotsDic[CurrentSwing].Contains(shot)) {
		    return;
	    }

	    _shotsDic[CurrentSwing].Remove(shot);
	    _isCalculated = false;
	}

    /// <summary>
    /// Returns the stored list itself, so a caller's changes alter this club's shots; an unknown
    /// type gives a new empty list.
    /// </summary>
    public List<TFlightData> GetShots(SwingTypes swingType) {
		if (_shotsDic.ContainsKey(swingType)) {
			return _shotsDic[swingType];	
		}

	    return new List<TFlightData>();
    }

    public bool IsLastSwing => CurrentSwing == SwingTypes.Full;

    public bool NextSwing() {
	    if (CurrentSwing == SwingTypes.Full) {
		    return false;
	    }

	    CurrentSwing = CurrentSwing + 1;
	    return true;
    }

    public AvgShotsData GetAvgData(SwingTypes swingType) {
	    CheckIsCalculated();
	    return _avgValues[swingType];
    }

    /// <summary>
    /// Largest average over all swing types, using carry plus roll when isTotal; for example, carry
    /// 40 and roll 5 counts as 45, or as 40 without total.
    /// </summary>
    public float MaxAvgDistance(bool isTotal) {
	    CheckIsCalculated();
	    return _avgValues.Max(r => isTotal ? r.Value.carryAvg + r.Value.rollAvg : r.Value.carryAvg);
    }

    private void CalculateAvgValues() {
	    foreach (KeyValuePair<SwingTypes, List<TFlightData>> pair in _shotsDic) {
		    _avgValues[pair.Key] = AvgShotsData.Get(pair.Value);
	    }
    }

	public TFlightData GetRemotenessShot() {
		SearchCenterPoint();

		TFlightData returnShot = null;
		float maxDistance = float.MinValue;
	
		// Uses total landing positions; for shots at (0,0), (2,0) and (10,0) the centroid is
		// (4,0), so the shot at (10,0), 6 away, is returned.
		for (int i = 0; i < _shotsDic[CurrentSwing].Count; i++) {
			float currentDistance = Vector2.Distance(_totalCenterPoint, new Vector2(_shotsDic[CurrentSwing][i].totalPosX, _shotsDic[CurrentSwing][i].totalPosY));
			if (currentDistance > maxDistance) {
				maxDistance = currentDistance;
				returnShot = _shotsDic[CurrentSwing][i];
			}
		}

		return returnShot;
	}

	/// <summary>
	/// Averages the current swing's total and carry landing positions.
	/// </summary>
	private void SearchCenterPoint() {
		_totalCenterPoint = Vector2.zero;
		_carryCenterPoint = Vector2.zero;

		foreach (TFlightData shot in _shotsDic[CurrentSwing]) {
			_totalCenterPoint += new Vector2(shot.totalPosX, shot.totalPosY);
			_carryCenterPoint += new Vector2(shot.carryPosX, shot.carryPosY);
		}

		_totalCenterPoint /= _shotsDic[CurrentSwing].Count;
		_carryCenterPoint /= _shotsDic[CurrentSwing].Count;
	}

	private void CheckIsCalculated() {
		if (!_isCalculated) {
			CalculateAvgValues();
		}
	}
}
