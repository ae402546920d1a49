/*
 * Builds a multi-page PDF report of a skill-assessment game by filling three PDF templates with
 * string dictionaries and placing textures on the pages. ExportSAGame drives the flow: it computes
 * the game's performance, fills one overview page, then one page per pair of targets with accuracy
 * tables, then one page per pair of targets with per-shot flight data, and finally saves through
 * the shared Service. The dictionary builders turn game values into keys made from the public
 * templates (a slot number, then table row and column) and into display strings whose units come
 * from UnitsConverter. On the paired pages, slot 1 holds the even-indexed target and slot 2 holds
 * the one after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using iTextSharp.text;
using iTextSharp.text.pdf;

public class SaPdfExportController : ExportController
{
	/// <summary>
	/// Field keys for the filled templates. Those ending in {0} take a slot number: 1 on the
	/// overview page, and 1 or 2 on a targets or shots page, one slot per target shown there.
	/// </summary>
	public const string PAGE_NUMBER = "PageNumber";
	public const string SA_DATE = "Date";
	public const string GREEN_ACCURACY_TEMPLATE = "GreenAccuracy{0}";
	public const string SHOT_DISPERSION_TEMPLATE = "ShotDispersion{0}";
	public const string TENDENCY_TEMPLATE = "Tendency{0}";
	public const string DYNAMIC_HANDICAP_TEMPLATE = "DynamicHandicap{0}";
	public const string TARGET_DISTANCE_TEMPLATE = "TargetDistance{0}";
	public const string TARGET_DISTANCE_UNITS_TEMPLATE = "TargetDistanceUnits{0}";
	public const string DISTANCE_TO_PIN_UNITS_TEMPLATE = "DistanceToPinUnits{0}";
	public const string SHOT_DISPERSION_UNITS_BIG_TEMPLATE = "ShotDispersionUnitsBig{0}";
	public const string SHOT_DISPERSION_UNITS_TABLE_TEMPLATE = "ShotDispersionUnitsTable{0}";
	public const string LEFT_RIGHT_UNITS_TEMPLATE = "LeftRightUnits{0}";
	public const string SHORT_LONG_UNITS_TEMPLATE = "ShortLongUnits{0}";
	public const string TARGET_DETAIL_STRING_KEY_TEMPLATE = "TargetDetailString{0}";
	/// <summary>
	/// Filled with the target number (index plus one), the rounded converted distance, the short
	/// unit name and the club name, so index 2 at 150 gives "TARGET 3: 150 &lt;short units&gt; /
	/// CLUB: &lt;club&gt;".
	/// </summary>
	public const string TARGET_DETAIL_STRING_TEMPLATE = "TARGET {0}: {1} {2} / CLUB: {3}";
	/// <summary>
	/// Slot, row and column are concatenated without separators: slot 2, row 3, column 7 gives
	/// "Table2Cell37".
	/// </summary>
	public const string TABLE_CELL_TEMPLATE = "Table{0}Cell{1}{2}";
	public const string TARGET_DISPERSION_TEMPLATE = "TargetDispersionString{0}";
	public const string BALL_SPEED_UNITS_TEMPLATE = "BallSpeedUnits{0}";
	public const string CLUB_SPEED_UNITS_TEMPLATE = "ClubSpeedUnits{0}";
	public const string HEIGHT_UNITS_TEMPLATE = "Height{0}";
	public const string OFFLINE_UNITS_TEMPLATE = "Offline{0}";
	public const string CARRY_UNITS_TEMPLATE = "Carry{0}";
	public const string ROLL_UNITS_TEMPLATE = "Roll{0}";
	public const string TOTAL_UNITS_TEMPLATE = "Total{0}";

	/// <summary>
	/// Row index of the AVG row in every table. Target or shot rows count up from 0, so a table
	/// with ten or more rows would reuse this row's keys and Dictionary.Add would throw. The shots
	/// table also uses this value as column 10.
	/// </summary>
	private const int AvgTableRowIndex = 10;

	/// <summary>
	/// Receives every template fill, every image and the final save; it is set once in the
	/// constructor.
	/// </summary>
	IGameExport Service;

	public SaPdfExportController()
	{
		Service = new iTextSharpPdfService();
	}

	/// <summary>
	/// Places a texture on page 1 with fixed placement values, independent of the page counter in
	/// ExportSAGame.
	/// </summary>
	public void AddImage(Texture2D texture)
	{
		Service.AddImage(1, texture, 0.1f, 0.2f, 0.2f, 0.2f, 3);
	}

	/// <summary>
	/// FinalizeExport runs only when the Service's save returns a non-empty string; an empty return
	/// ends here with nothing further done.
	/// </summary>
	public void SaveFinalDocument()
	{
		var path = GenerateDocumentPath("SA", "pdf");
		if (Service.SaveFinalDocument(path) != string.Empty)
			FinalizeExport(path);
	}

	/// <summary>
	/// Coroutine. The images array must hold the overview image first, then the images for the
	/// targets pages. The overview image and the first image of each targets page are read without
	/// a bound check, so an array shorter than one plus the number of targets pages throws
	/// IndexOutOfRangeException.
	/// </summary>
	public IEnumerator ExportSAGame(SAGameData gameData, Texture2D[] images, Action finishAction)
	{
		// StartCoroutine is called on this temporary component, and the object is destroyed after
		// saving.
		var behaviour = new GameObject().AddComponent<CoroutinesTool>();

		// Runs before any average or per-target figure is read below, so all three kinds of page
		// see its results.
		gameData.CalculatePerformance();

		var finalScreenExportData = GetFinalScreenExportData(gameData);

		int imageIndex = 0;
		int pageIndex = 1;

		// Yielding the started coroutine waits for the fill to finish before the image is placed
		// and the next template is added. The overview image goes on page 1, and pageIndex then
		// moves to 2.
		yield return behaviour.StartCoroutine(Service.AddAndFillTemplate("Game Improvement_Export_OVERVIEW.pdf", finalScreenExportData, isCopySourceFileArray: true));
		Service.AddImage(pageIndex++, images[imageIndex++], 0.001f, 0.1f, 0.3f, 0.8f, 3);

		var targetsExportData = GetTargetsExportData(gameData);
		foreach (var pageExportData in targetsExportData)
		{
			yield return behaviour.StartCoroutine(Service.AddAndFillTemplate("Game Improvement_Export_INDIVIDUAL.pdf", pageExportData, isCopySourceFileArray: true));
			// pageIndex advances only inside the second-image branch, so both images of a pair
			// land on the same page and the next pair starts on the following page.
			Service.AddImage(pageIndex, images[imageIndex++], 0.012f, 0.47f, 0.23f, 0.36f, 3);
			if (imageIndex < images.Length)
			{
				Service.AddImage(pageIndex++, images[imageIndex++], 0.015f, 0f, 0.23f, 0.36f, 3);
			}
		}

		var shotsExportData = GetShotsExportData(gameData);
		foreach (var pageExportData in shotsExportData)
		{
			yield return behaviour.StartCoroutine(Service.AddAndFillTemplate("Game Improvement_Export_SHOTS.pdf", pageExportData, isCopySourceFileArray: true));
		}
		// Saves after every template has been filled. The helper object is destroyed one second
		// later, and finishAction runs whether or not the save produced a path.
		SaveFinalDocument();
		GameObject.Destroy(behaviour.gameObject, 1);

		if(finishAction != null)
			finishAction.Invoke();
	}

	/// <summary>
	/// Three feet per yard, so an input of 4.2 gives 12.6. Pin distances go through this and are
	/// labelled "(FEET)" whatever distance units are selected.
	/// </summary>
	float ConvertYardsToFeet(float yards)
	{
		return yards * 3;
	}

	Dictionary<string, string> GetFinalScreenExportData(SAGameData gameData)
	{
		var data = new Dictionary<string, string>();

		// Uses the current culture's long date pattern, uppercased, so the text depends on the
		// device's culture.
		data.Add(SA_DATE, gameData.GameStartTime.ToString("D").ToUpper());

		// The total page count is ceil(n/2) + 1: the overview plus one page per pair of targets.
		// Five targets give 5/2 + 5%2 + 1 = 4, so the page shows "1 OF 4".
		data.Add(PAGE_NUMBER, string.Format("1 OF {0}", gameData.Targets.Count / 2 + gameData.Targets.Count % 2 + 1));

		// Turns the accuracy fraction into a whole percent: 0.756 becomes "76%".
		data.Add(string.Format(GREEN_ACCURACY_TEMPLATE, 1), Mathf.RoundToInt(gameData.AvgAccuracy * 100) + "%");
		data.Add(string.Format(SHOT_DISPERSION_TEMPLATE, 1), UnitsConverter.Instance.GetDistance(gameData.AvgDispersion).ToString("F1"));
		data.Add(string.Format(SHOT_DISPERSION_UNITS_BIG_TEMPLATE, 1), UnitsConverter.CurrentDistanceUnitsShort);
		data.Add(string.Format(TENDENCY_TEMPLATE, 1), SkillAssessmentTargetSetup.GetTendency(gameData.AvgLeftRight, gameData.AvgShortLong));
		data.Add(string.Format(DYNAMIC_HANDICAP_TEMPLATE, 1), SkillAssessmentTargetSetup.GetHandicapString(gameData.AvgHandicap));

		// For the overview table headers, the long unit name is wrapped in parentheses. The
		// left/right and short/long headers put - and + around the short unit name.
		data.Add(string.Format(TARGET_DISTANCE_UNITS_TEMPLATE, 1), string.Format("({0})", UnitsConverter.CurrentDistanceUnitsLong));
		data.Add(string.Format(DISTANCE_TO_PIN_UNITS_TEMPLATE, 1), "(FEET)");
		data.Add(string.Format(SHOT_DISPERSION_UNITS_TABLE_TEMPLATE, 1), string.Format("({0})", UnitsConverter.CurrentDistanceUnitsLong));

		data.Add(string.Format(LEFT_RIGHT_UNITS_TEMPLATE, 1), string.Format("- ({0}) +", UnitsConverter.CurrentDistanceUnitsShort));
		data.Add(string.Format(SHORT_LONG_UNITS_TEMPLATE, 1), string.Format("- ({0}) +", UnitsConverter.CurrentDistanceUnitsShort));

		// One overview table row per target, at row i. The keys for row 10 belong to the AVG row.
		for (int i = 0; i < gameData.Targets.Count; i++)
		{
			var target = gameData.Targets[i];

			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 0), (i + 1).ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 1), UnitsConverter.Instance.GetDistance(target.Distance).ToString("F0"));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 2), ConvertYardsToFeet(target.AvgDistanceToPin).ToString("F1"));
			// The sign comes from the raw value and the magnitude from the converted one. Zero is
			// not positive, so it prints as "-0.0". A raw -1.26 that converts to -1.26 prints as
			// "-1.3".
			string leftRightString = target.AvgLeftRight > 0 ? "+" : "-";
			var leftRight = UnitsConverter.Instance.GetDistance(target.AvgLeftRight);
			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 3), string.Format("{0}{1}", leftRightString, Mathf.Abs(leftRight).ToString("F1")));
			string shortLongString = target.AvgShortLong > 0 ? "+" : "-";
			var shortLong = UnitsConverter.Instance.GetDistance(target.AvgShortLong);
			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 4), string.Format("{0}{1}", shortLongString, Mathf.Abs(shortLong).ToString("F1")));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 5), Mathf.RoundToInt(target.GreenAccuracy * 100) + "%");
			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 6), UnitsConverter.Instance.GetDistance(target.Dispersion).ToString("F1"));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 7), SkillAssessmentTargetSetup.GetHandicapString(target.AvgHandicapValue));
		}

		// The AVG row repeats the per-target column layout, using the game-wide averages.
		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 0), "AVG");

		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 1), UnitsConverter.Instance.GetDistance(gameData.AvgTargetDistance).ToString("F0"));
		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 2), ConvertYardsToFeet(gameData.AvgDistanceToPin).ToString("F1"));
		string leftRightStringTarget = gameData.AvgLeftRight > 0 ? "+" : "-";
		var leftRightTarget = UnitsConverter.Instance.GetDistance(gameData.AvgLeftRight);
		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 3), string.Format("{0}{1}", leftRightStringTarget, Mathf.Abs(leftRightTarget).ToString("F1")));
		string shortLongStringTarget = gameData.AvgShortLong > 0 ? "+" : "-";
		var shortLongTarget = UnitsConverter.Instance.GetDistance(gameData.AvgShortLong);
		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 4), string.Format("{0}{1}", shortLongStringTarget, Mathf.Abs(shortLongTarget).ToString("F1")));
		// Unlike column 5 of the target rows, this uses the P1 format, so 0.756 prints as 75.6
		// with the culture's percent sign and spacing.
		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 5), gameData.AvgAccuracy.ToString("P1"));
		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 6), UnitsConverter.Instance.GetDistance(gameData.AvgDispersion).ToString("F1"));
		data.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 7), SkillAssessmentTargetSetup.GetHandicapString(gameData.AvgHandicap));

		return data;
	}

	/// <summary>
	/// Builds one dictionary per pair of targets, starting at even indices; five targets give pages
	/// for indices 0, 2 and 4.
	/// </summary>
	List<Dictionary<string, string>> GetTargetsExportData(SAGameData gameData)
	{
		var ret = new List<Dictionary<string, string>>();

		for (int i = 0; i < gameData.Targets.Count; i += 2)
		{
			var data = GetPagePerformanceExportData(gameData.Targets, i);

			data.Add(SA_DATE, gameData.GameStartTime.ToString("D").ToUpper());

			// Numbering starts at 2 because the overview is page 1. With five targets, i = 0, 2
			// and 4 give "2 OF 4", "3 OF 4" and "4 OF 4".
			data.Add(PAGE_NUMBER, string.Format("{0} OF {1}", i / 2 + 2, gameData.Targets.Count / 2 + gameData.Targets.Count % 2 + 1));

			ret.Add(data);
		}

		return ret;
	}

	/// <summary>
	/// Fills slot 1 with targets[targetIndex] and slot 2 with the next target. If the list ends
	/// after the first target, no slot 2 keys are added to the dictionary.
	/// </summary>
	Dictionary<string, string> GetPagePerformanceExportData(IList<SkillAssessmentTargetSetup> targets, int targetIndex)
	{
		var data = new Dictionary<string, string>();

		int templateIndex = 1;
		for (int i = targetIndex; i < targetIndex + 2; i++)
		{
			if (i >= targets.Count)
				break;

			var target = targets[i];

			data.Add(string.Format(TARGET_DETAIL_STRING_KEY_TEMPLATE, templateIndex), string.Format(TARGET_DETAIL_STRING_TEMPLATE, i + 1, Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(target.Distance)).ToString(), UnitsConverter.CurrentDistanceUnitsShort, target.ClubName));
			// Unlike the detail string, this writes the distance unrounded, using the float's
			// default formatting.
			data.Add(string.Format(TARGET_DISTANCE_TEMPLATE, templateIndex), string.Format("{0} {1}", UnitsConverter.Instance.GetDistance(target.Distance), UnitsConverter.CurrentDistanceUnitsLong));
			data.Add(string.Format(TARGET_DISTANCE_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentDistanceUnitsLong);
			data.Add(string.Format(GREEN_ACCURACY_TEMPLATE, templateIndex), Mathf.RoundToInt(target.GreenAccuracy * 100) + "%");
			data.Add(string.Format(SHOT_DISPERSION_TEMPLATE, templateIndex), string.Format("{0:F1} {1}", UnitsConverter.Instance.GetDistance(target.Dispersion), UnitsConverter.CurrentDistanceUnitsShort));
			data.Add(string.Format(SHOT_DISPERSION_UNITS_BIG_TEMPLATE, templateIndex), UnitsConverter.CurrentDistanceUnitsShort);
			data.Add(string.Format(TENDENCY_TEMPLATE, templateIndex), target.TendencyString);
			data.Add(string.Format(DYNAMIC_HANDICAP_TEMPLATE, templateIndex), SkillAssessmentTargetSetup.GetHandicapString(target.AvgHandicapValue));
			data.Add(string.Format(DISTANCE_TO_PIN_UNITS_TEMPLATE, templateIndex), "(FEET)");
			data.Add(string.Format(LEFT_RIGHT_UNITS_TEMPLATE, templateIndex), string.Format("({0})", UnitsConverter.CurrentDistanceUnitsLong));
			data.Add(string.Format(SHORT_LONG_UNITS_TEMPLATE, templateIndex), string.Format("({0})", UnitsConverter.CurrentDistanceUnitsLong));

			// Writes row j for each shot, numbered j + 1. Columns 4 and 5 are complementary flags:
			// "1" goes in column 4 for a hit and in column 5 for a miss.
			for (int j = 0; j < target.Shots.Count; j++)
			{

				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 0), (j + 1).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 1), ConvertYardsToFeet(target.Shots[j].DistanceToPin).ToString("F1"));
				string leftRightString = target.Shots[j].LeftRightDistance > 0 ? "+" : "-";
				var leftRight = UnitsConverter.Instance.GetDistance(target.Shots[j].LeftRightDistance);
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 2), string.Format("{0}{1}", leftRightString, Mathf.Abs(leftRight).ToString("F1")));
				string shortLongString = target.Shots[j].ShortLongDistance > 0 ? "+" : "-";
				var shortLong = UnitsConverter.Instance.GetDistance(target.Shots[j].ShortLongDistance);
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 3), string.Format("{0}{1}", shortLongString, Mathf.Abs(shortLong).ToString("F1")));
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 4), !target.Shots[j].IsHit ? "0" : "1");
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 5), !target.Shots[j].IsHit ? "1" : "0");
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 6), SkillAssessmentTargetSetup.GetHandicapString(target.Shots[j].DynamicHandicap));
			}

			// In the per-target AVG row, columns 4 and 5 hold the hit and miss counts instead of
			// flags.
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 0), "AVG");

			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 1), ConvertYardsToFeet(target.AvgDistanceToPin).ToString("F1"));
			string leftRightStringAvg = target.AvgLeftRight > 0 ? "+" : "-";
			var leftRightAvg = UnitsConverter.Instance.GetDistance(target.AvgLeftRight);
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 2), string.Format("{0}{1}", leftRightStringAvg, Mathf.Abs(leftRightAvg).ToString("F1")));
			string shortLongStringAvg = target.AvgShortLong > 0 ? "+" : "-";
			var shortLongAvg = UnitsConverter.Instance.GetDistance(target.AvgShortLong);
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 3), string.Format("{0}{1}", shortLongStringAvg, Mathf.Abs(shortLongAvg).ToString("F1")));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 4), target.Hits.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 5), target.Misses.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 6), SkillAssessmentTargetSetup.GetHandicapString(target.AvgHandicapValue));

			templateIndex++;
		}

		return data;
	}

	/// <summary>
	/// Pairs targets the same way as the targets pages, but the page numbers count only shots
	/// pages.
	/// </summary>
	List<Dictionary<string, string>> GetShotsExportData(SAGameData gameData)
	{
		var ret = new List<Dictionary<string, string>>();

		for (int i = 0; i < gameData.Targets.Count; i += 2)
		{
			var data = GetPageShotsExportData(gameData.Targets, i);

			data.Add(SA_DATE, gameData.GameStartTime.ToString("D").ToUpper());

			// Numbering restarts here and leaves out the overview, so five targets give "1 OF 3"
			// through "3 OF 3".
			data.Add(PAGE_NUMBER, string.Format("{0} OF {1}", i / 2 + 1, gameData.Targets.Count / 2 + gameData.Targets.Count % 2));

			ret.Add(data);
		}

		return ret;
	}

	/// <summary>
	/// Builds per-shot flight tables for up to two targets, each ending in an AVG row of means over
	/// the shots that carry flight data.
	/// </summary>
	Dictionary<string, string> GetPageShotsExportData(IList<SkillAssessmentTargetSetup> targets, int targetIndex)
	{
		var data = new Dictionary<string, string>();

		int templateIndex = 1;
		for (int i = targetIndex; i < targetIndex + 2; i++)
		{
			if (i >= targets.Count)
				break;

			var target = targets[i];

			data.Add(string.Format(TARGET_DETAIL_STRING_KEY_TEMPLATE, templateIndex), string.Format(TARGET_DETAIL_STRING_TEMPLATE, i + 1, Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(target.Distance)).ToString(), UnitsConverter.CurrentDistanceUnitsShort, target.ClubName));
			data.Add(string.Format(TARGET_DISPERSION_TEMPLATE, templateIndex),string.Format("DISPERSION: {0}", UnitsConverter.Instance.GetDistance(target.Dispersion).ToString("F1")));

			data.Add(string.Format(BALL_SPEED_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentSpeedUnits);
			data.Add(string.Format(CLUB_SPEED_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentSpeedUnits);
			data.Add(string.Format(HEIGHT_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentDistanceUnitsShort);
			data.Add(string.Format(OFFLINE_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentDistanceUnitsShort);
			data.Add(string.Format(CARRY_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentDistanceUnitsShort);
			data.Add(string.Format(ROLL_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentDistanceUnitsShort);
			data.Add(string.Format(TOTAL_UNITS_TEMPLATE, templateIndex), UnitsConverter.CurrentDistanceUnitsShort);

			// The integer sums hold values already rounded per shot, so the averages below use
			// integer division and truncate: speeds 150 and 151 sum to 301 and average 150. The
			// float sums keep their fractional parts.
			int speedSum = 0;
			int clubSpeedSum = 0;
			int backSpinSum = 0;
			int sideSpinSum = 0;
			int carrySum = 0;
			int offsetSum = 0;
			int rollSum = 0;
			int spinAxisSum = 0;
			int totalSpinSum = 0;
			int heightSum = 0;
			int descentSum = 0;
			float launchSum = 0;
			float sideSum = 0;
			float spinAxisAbsSum = 0;
			float smashFactorSum = 0;
			float travelTimeSum = 0;

			for (int j = 0; j < target.Shots.Count; j++)
			{
				var shotFlightData = target.Shots[j].ShotFlightData;

				// A shot without flight data writes no cells. Its row stays blank, and later rows
				// keep their j numbering.
				if (shotFlightData == null)
					continue;

				// Distances and speeds pass through the unit converter; angles, spins, side and
				// travel time are written as stored.
				var carry = UnitsConverter.Instance.GetDistance(shotFlightData.carry);
				var offset = UnitsConverter.Instance.GetDistance(shotFlightData.offline);
				var roll = UnitsConverter.Instance.GetDistance(shotFlightData.roll);
				var height = UnitsConverter.Instance.GetDistance(shotFlightData.maxHeight);

				var speed = UnitsConverter.Instance.GetSpeed(shotFlightData.totalSpeedMPH);
				var clubSpeed = UnitsConverter.Instance.GetSpeed(shotFlightData.clubSpeed);

				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 0), (j + 1).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 1), Mathf.RoundToInt(speed).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 2), Mathf.RoundToInt(clubSpeed).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 3), shotFlightData.launchAngle.ToString("F1"));
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 4), shotFlightData.side.ToString("F1"));
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 5), Mathf.RoundToInt(shotFlightData.backSpin).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 6), Mathf.RoundToInt(shotFlightData.sideSpin).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 7), shotFlightData.travelTime.ToString("F2"));
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 8), Mathf.RoundToInt(shotFlightData.descentAngle).ToString());
				// Height is rounded to an int before the F1 format, so it always ends in ".0", as
				// in 12.0.
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 9), Mathf.RoundToInt(height).ToString("F1"));
				// When clubHeadSpeed3p has a value, the smash factor is ball speed divided by it
				// (150 over 100 gives 1.50); otherwise the stored smashFactor is used.
				// AvgTableRowIndex serves here as column 10.
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, AvgTableRowIndex), (shotFlightData.clubHeadSpeed3p == null ? shotFlightData.smashFactor : shotFlightData.totalSpeedMPH / shotFlightData.clubHeadSpeed3p.Value).ToString("F2"));
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 11), Mathf.RoundToInt(offset).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 12), Mathf.RoundToInt(carry).ToString());
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 13), Mathf.RoundToInt(roll).ToString());
				// Total is the sum of the two rounded values, so it matches the carry and roll
				// columns of the same row exactly.
				data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, j, 14), (Mathf.RoundToInt(carry) + Mathf.RoundToInt(roll)).ToString());

				speedSum += Mathf.RoundToInt(speed);
				clubSpeedSum += Mathf.RoundToInt(clubSpeed);
				backSpinSum += Mathf.RoundToInt(shotFlightData.backSpin);
				sideSpinSum += Mathf.RoundToInt(shotFlightData.sideSpin);
				carrySum += Mathf.RoundToInt(carry);
				offsetSum += Mathf.RoundToInt(offset);
				rollSum += Mathf.RoundToInt(roll);
				spinAxisSum += Mathf.RoundToInt(shotFlightData.spinAxis);
				totalSpinSum += Mathf.RoundToInt(shotFlightData.totalSpin);
				descentSum += Mathf.RoundToInt(shotFlightData.descentAngle);
				launchSum += shotFlightData.launchAngle;
				sideSum += shotFlightData.side;
				travelTimeSum += shotFlightData.travelTime;
				heightSum += Mathf.RoundToInt(height);
				smashFactorSum += (shotFlightData.clubHeadSpeed3p == null ? shotFlightData.smashFactor : shotFlightData.totalSpeedMPH / shotFlightData.clubHeadSpeed3p.Value);
			}

			// The divisor is the shots summed above, so shots lacking flight data are left out; a
			// target with none divides its zero sums by 1.
			int count = Mathf.Max(1, target.Shots.Count(shot => shot.ShotFlightData != null));
			speedSum /= count;
			clubSpeedSum /= count;
			launchSum /= count;
			sideSum /= count;
			backSpinSum /= count;
			sideSpinSum /= count;
			carrySum /= count;
			offsetSum /= count;
			rollSum /= count;
			spinAxisSum /= count;
			totalSpinSum /= count;
			heightSum /= count;
			smashFactorSum /= count;
			travelTimeSum /= count;
			descentSum /= count;

			// Total is the truncated carry average plus the truncated roll average, which can
			// differ from the mean of the per-shot totals. Carries 100 and 101 with rolls 10 and
			// 11 give 100 + 10 = 110, while the row totals 110 and 112 average 111.
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 0), "AVG");
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 1), speedSum.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 2), clubSpeedSum.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 3), launchSum.ToString("F1"));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 4), sideSum.ToString("F1"));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 5), backSpinSum.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 6), sideSpinSum.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 7), travelTimeSum.ToString("F2"));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 8), descentSum.ToString());
			// heightSum is an int, so the F1 format prints it with a ".0" ending.
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 9), heightSum.ToString("F1"));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, AvgTableRowIndex), smashFactorSum.ToString("F2"));
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 11), offsetSum.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 12), carrySum.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 13), rollSum.ToString());
			data.Add(string.Format(TABLE_CELL_TEMPLATE, templateIndex, AvgTableRowIndex, 14), (carrySum + rollSum).ToString());

			templateIndex++;
		}

		return data;
	}
}
