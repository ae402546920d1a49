/*
 * Collects one activity's summary (its id, type, start and end times, shot data and the distinct
 * names of the clubs used), with a rounded duration and a one-line text form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HistoryActivityData {

	#region Fields

	public List<TFlightData> ShotsData;
	/// <summary>
	/// A set, so adding the same club name twice keeps it only once.
	/// </summary>
	private readonly HashSet<string> clubsUsed = new HashSet<string>();

	#endregion

	#region Properties

	public int MainActivityId { get; private set; }

	public CGameManager.GAME_RULES_TYPE ActivityType { get; private set; }

	public DateTime StartTime { get; private set; }

	public DateTime EndTime { get; private set; }

	public string[] ClubsUsed => clubsUsed.ToArray ();

	/// <summary>
	/// Whole seconds, rounded: a span of 90.6 s gives 91.
	/// </summary>
	public int DurationInSeconds => Mathf.RoundToInt ((float)(EndTime - StartTime).TotalSeconds);

	#endregion

	#region Constructors

	public HistoryActivityData(int mainActivityId) {
		MainActivityId = mainActivityId;
	}

	#endregion

	#region Methods Public

	public void SetTime(DateTime startTime, DateTime endTime) {
		StartTime = startTime;
		EndTime = endTime;
	}

	public void SetActivityType(CGameManager.GAME_RULES_TYPE activityType) {
		ActivityType = activityType;
	}

	public void AddClub (string name) {
		clubsUsed.Add (name);
	}

	public override string ToString () {
		// Club names are joined with commas; when no club was added, the clubs part is empty.
		return $"Activity {{ ID: {MainActivityId}, " +
			$"Start: {StartTime}, End: {EndTime}, " +
			$"Clubs: { (clubsUsed.Count > 0 ? clubsUsed.Aggregate ((s1, s2) => s1 + ", " + s2) : string.Empty) }" +
			$" }}";
	}

	#endregion
}
