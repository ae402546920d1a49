using System;

namespace Data
{
    /// <summary>
    /// One stored shot of an activity: the launch monitor's figures (ShotFlightDataConverter maps
    /// them to and from TFlightData) and what the games add to it. Distances are in yards, speeds
    /// in mph, spins in rpm, angles in degrees.
    /// </summary>
    [DataTable("Shot")]
    public class Shot : DataEntry
    {
        /// <summary>
        /// Private, so code outside this class cannot create instances with new.
        /// </summary>
        private Shot(int id)
            : base(id)
        {
        }

        #region columns

        /// <summary>
        /// The activity or sub-activity the shot was hit in; the column keeps its id.
        /// </summary>
        [DataColumn("activityId")]
        public Activity Activity { get; set; }

        [DataColumn("shotDate")]
        public DateTime ShotDate { get; set; }

        [DataColumn("clubType")]
        public string ClubType { get; set; }

        [DataColumn("clubName")]
        public string ClubName { get; set; }

        /// <summary>
        /// "L" or "R".
        /// </summary>
        [DataColumn("dexterity")]
        public string Dexterity { get; set; }

        [DataColumn("unitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [DataColumn("holeNumber")]
        public int HoleNumber { get; set; }

        [DataColumn("ballSpeed")]
        public float BallSpeed { get; set; }

        [DataColumn("backSpin")]
        public float BackSpin { get; set; }

        [DataColumn("sideSpin")]
        public float SideSpin { get; set; }

        [DataColumn("verticalLaunchAngle")]
        public float VerticalLaunchAngle { get; set; }

        [DataColumn("horizontalLaunchAngle")]
        public float HorizontalLaunchAngle { get; set; }

        [DataColumn("descentAngle")]
        public float DescentAngle { get; set; }

        [DataColumn("carryDistance")]
        public float CarryDistance { get; set; }

        [DataColumn("rollDistance")]
        public float RollDistance { get; set; }

        [DataColumn("totalDistance")]
        public int TotalDistance { get; set; }

        [DataColumn("offline")]
        public float Offline { get; set; }

        [DataColumn("altitude")]
        public float Altitude { get; set; }

        [DataColumn("flightTime")]
        public float FlightTime { get; set; }

        [DataColumn("clubHeadSpeed")]
        public float ClubHeadSpeed { get; set; }

        [DataColumn("smashFactor")]
        public float SmashFactor { get; set; }

        [DataColumn("angleOfAttack")]
        public float AngleOfAttack { get; set; }

        [DataColumn("dynamicLoft")]
        public float DynamicLoft { get; set; }

        [DataColumn("faceAngle")]
        public float FaceAngle { get; set; }

        [DataColumn("swingPath")]
        public float SwingPath { get; set; }

        [DataColumn("gameXStart")]
        public float GameXStart { get; set; }

        [DataColumn("gameYStart")]
        public float GameYStart { get; set; }

        // Landing (carry) and resting (total) points in yards from the tee: X lateral, Y downrange.
        [DataColumn("carryPosX")]
        public float CarryPosX { get; set; }

        [DataColumn("carryPosY")]
        public float CarryPosY { get; set; }

        [DataColumn("totalPosX")]
        public float TotalPosX { get; set; }

        [DataColumn("totalPosY")]
        public float TotalPosY { get; set; }

        [DataColumn("courseConditionId")]
        public int CourseConditionId { get; set; }

        /// <summary>
        /// Weather at the time of the shot, as JSON.
        /// </summary>
        [DataColumn("weatherData")]
        public string WeatherData { get; set; }

        // Club data from a third-party sensor; null when none was paired.
        [DataColumn("remoteId3p")]
        public string RemoteId3p { get; set; }

        [DataColumn("partnerId3p")]
        public string PartnerId3p { get; set; }

        [DataColumn("clubHeadSpeed3p")]
        public float? ClubHeadSpeed3p { get; set; }

        [DataColumn("attackAngle3p")]
        public float? AttackAngle3p { get; set; }

        [DataColumn("dynamicLoft3p")]
        public float? DynamicLoft3p { get; set; }

        [DataColumn("swingPath3p")]
        public float? SwingPath3p { get; set; }

        [DataColumn("faceAngle3p")]
        public float? FaceAngle3p { get; set; }

        /// <summary>
        /// SwingTypes value: Wedge Matrix sets it; any other shot is a full swing.
        /// </summary>
        [DataColumn("swingLength", defaultValue: (int)SwingTypes.Full)]
        public int SwingLength { get; set; }

        /// <summary>
        /// The challenge score of the shot (yards to the pin, drive length or points).
        /// </summary>
        [DataColumn("score")]
        public float Score { get; set; }

        /// <summary>
        /// Practice area result: 1 for a hit, 0 for a miss.
        /// </summary>
        [DataColumn("challengeScoreDetail")]
        public int ChallengeScoreDetail { get; set; }

        [DataColumn("isFavorite")]
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Deleted shots stay stored, marked, so they can be left out of results and history.
        /// </summary>
        [DataColumn("isDeleted")]
        public bool IsDeleted { get; set; }

        #endregion
    }
}
