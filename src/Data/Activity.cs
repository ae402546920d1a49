using System;

namespace Data
{
    /// <summary>
    /// One stored activity of a user: a main activity is one game session, a sub-activity one
    /// target, club or swing inside it (ParentId is then the main activity's id). TypeId and
    /// SubTypeId take UnityActivityType / UnityActivitySubType values, except that a practice area
    /// sub-activity keeps its PracticeAreaFieldType in SubTypeId.
    /// </summary>
    [DataTable("Activity")]
    public class Activity : DataEntry
    {
        /// <summary>
        /// The challenge games, with the SubTypeId values of their main activities.
        /// </summary>
        public enum ChallengesSubType
        {
            ClosestToPin = UnityActivitySubType.ClosestToPin,
            LongestDrive = UnityActivitySubType.LongestDrive,
            TargetPractice = UnityActivitySubType.TargetPractice
        }

        /// <summary>
        /// Private, so code outside this class cannot create instances with new.
        /// </summary>
        private Activity(int id)
            : base(id)
        {
        }

        #region columns

        [DataColumn("userId")]
        public int UserId { get; set; }

        /// <summary>
        /// The main activity of a sub-activity; 0 for a main activity.
        /// </summary>
        [DataColumn("parentId")]
        public int ParentId { get; set; }

        [DataColumn("typeId")]
        public int TypeId { get; set; }

        [DataColumn("subTypeId")]
        public int SubTypeId { get; set; }

        [DataColumn("startTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// When the activity was closed, or the time of its latest shot while it is open.
        /// </summary>
        [DataColumn("endTime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Yards to the target or pin, for the games that have one.
        /// </summary>
        [DataColumn("distanceToTarget")]
        public float DistanceToTarget { get; set; }

        /// <summary>
        /// JSON with every quote stored as \" (the games escape it before setting it).
        /// </summary>
        [DataColumn("additionalData")]
        public string AdditionalData { get; set; }

        #endregion

        /// <summary>
        /// The shots stored for this activity, deleted ones included, in the order they were
        /// stored; read from the database on every call.
        /// </summary>
        public Shot[] Shots
        {
            get { return DatabaseManager.GetActivityShots(Id); }
        }

        public static ChallengesSubType GetChallengesSubTypeForGameRulesType(CGameManager.GAME_RULES_TYPE gameRulesType)
        {
            switch (gameRulesType)
            {
                case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                    return ChallengesSubType.ClosestToPin;
                case CGameManager.GAME_RULES_TYPE.LongDrive:
                    return ChallengesSubType.LongestDrive;
                case CGameManager.GAME_RULES_TYPE.Bullseye:
                    return ChallengesSubType.TargetPractice;
            }

            throw new ArgumentOutOfRangeException("gameRulesType", gameRulesType, "Not a challenge game.");
        }

        /// <summary>
        /// TypeId and SubTypeId of the main activity of a game session.
        /// </summary>
        public static void GetActivityTypeForGameRulesType(CGameManager.GAME_RULES_TYPE gameRulesType, out int typeId, out int subTypeId)
        {
            switch (gameRulesType)
            {
                case CGameManager.GAME_RULES_TYPE.LongDrive:
                case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                case CGameManager.GAME_RULES_TYPE.Bullseye:
                    typeId = (int)UnityActivityType.Challenge;
                    subTypeId = (int)GetChallengesSubTypeForGameRulesType(gameRulesType);
                    return;
                case CGameManager.GAME_RULES_TYPE.SkillsAssessment:
                    typeId = (int)UnityActivityType.GameImprovement;
                    subTypeId = (int)UnityActivitySubType.SkillsAssessment;
                    return;
                case CGameManager.GAME_RULES_TYPE.BagMapping:
                    typeId = (int)UnityActivityType.GameImprovement;
                    subTypeId = (int)UnityActivitySubType.BagMapping;
                    return;
                case CGameManager.GAME_RULES_TYPE.WedgeMatrix:
                    typeId = (int)UnityActivityType.GameImprovement;
                    subTypeId = (int)UnityActivitySubType.WedgeMatrix;
                    return;
                default:
                    typeId = (int)UnityActivityType.Practice;
                    subTypeId = (int)UnityActivitySubType.Practice;
                    return;
            }
        }

        /// <summary>
        /// The game of a main activity, from its TypeId and SubTypeId.
        /// </summary>
        public static CGameManager.GAME_RULES_TYPE GetGameRulesType(int typeId, int subTypeId)
        {
            if (typeId == (int)UnityActivityType.Practice)
                return CGameManager.GAME_RULES_TYPE.Practice;

            switch ((UnityActivitySubType)subTypeId)
            {
                case UnityActivitySubType.ClosestToPin:
                    return CGameManager.GAME_RULES_TYPE.ClosestToPin;
                case UnityActivitySubType.LongestDrive:
                    return CGameManager.GAME_RULES_TYPE.LongDrive;
                case UnityActivitySubType.TargetPractice:
                    return CGameManager.GAME_RULES_TYPE.Bullseye;
                case UnityActivitySubType.SkillsAssessment:
                    return CGameManager.GAME_RULES_TYPE.SkillsAssessment;
                case UnityActivitySubType.BagMapping:
                    return CGameManager.GAME_RULES_TYPE.BagMapping;
                case UnityActivitySubType.WedgeMatrix:
                    return CGameManager.GAME_RULES_TYPE.WedgeMatrix;
            }

            return CGameManager.GAME_RULES_TYPE.None;
        }
    }
}
