/*
 * Copies shot measurements between the stored Shot record and TFlightData, field by field in both
 * directions. Shot to TFlightData builds a new object. TFlightData to Shot fetches the instance
 * keyed by esnShotId through DataEntry.GetInstance and overwrites its fields. The reverse
 * direction also sets fields with no counterpart in TFlightData: hole number, unit, favorite flag
 * and game start position are fixed, and total distance is derived. Handedness is the Dexterity
 * string on one side and the isLefty flag on the other.
 */
using Data;
using UnityEngine;

namespace Converters
{
    class ShotFlightDataConverter : Converter<Shot, TFlightData>
    {
        public override TFlightData Convert(Shot shot)
        {
            var flightData = new TFlightData();
            flightData.esnShotId = shot.Id;

            flightData.backSpin = shot.BackSpin;
            flightData.totalSpeedMPH = shot.BallSpeed;
            flightData.launchAngle = shot.VerticalLaunchAngle;
            flightData.horizontalAngle = shot.HorizontalLaunchAngle;
            // Both horizontalAngle and side receive the horizontal launch angle. The reverse
            // conversion reads it back from side only, so horizontalAngle is never read back into
            // a Shot.
            flightData.side = shot.HorizontalLaunchAngle;

            flightData.descentAngle = shot.DescentAngle;
            flightData.sideSpin = shot.SideSpin;

            flightData.clubSpeed = shot.ClubHeadSpeed;
            flightData.carry = shot.CarryDistance;
            flightData.roll = shot.RollDistance;
            flightData.offline = shot.Offline;
            flightData.maxHeight = shot.Altitude;
            flightData.smashFactor = shot.SmashFactor;
            flightData.attackAngle = shot.AngleOfAttack;
            flightData.dynamicLoft = shot.DynamicLoft;
            flightData.faceAngle = shot.FaceAngle;
            flightData.swingPath = shot.SwingPath;
            flightData.travelTime = shot.FlightTime;

            flightData.clubTypeID = shot.ClubType;
            flightData.clubName = shot.ClubName;
            flightData.dateOfHit = shot.ShotDate;

            // Any Dexterity other than exactly "L" becomes right-handed, including "R", lowercase
            // "l" and null.
            flightData.isLefty = shot.Dexterity == "L";

            flightData.carryPosX = shot.CarryPosX;
            flightData.carryPosY = shot.CarryPosY;

            flightData.totalPosX = shot.TotalPosX;
            flightData.totalPosY = shot.TotalPosY;
            flightData.courseConditionId = shot.CourseConditionId;
            flightData.remoteId3p = shot.RemoteId3p;
            flightData.partnerId3p = shot.PartnerId3p;
            flightData.clubHeadSpeed3p = shot.ClubHeadSpeed3p;
            flightData.attackAngle3p = shot.AttackAngle3p;
            flightData.dynamicLoft3p = shot.DynamicLoft3p;
            flightData.swingPath3p = shot.SwingPath3p;
            // FaceAngle3p and faceToPath3p map to each other despite their different names, in
            // both directions.
            flightData.faceToPath3p = shot.FaceAngle3p;
            flightData.weatherDataJson = shot.WeatherData;
            flightData.swingLength = shot.SwingLength;

            return flightData;
        }

        public override Shot Convert(TFlightData flightData)
        {
            // The Shot is fetched for this id rather than constructed, so every field below is
            // written onto whatever instance DataEntry returns for that id.
            var shot = DataEntry.GetInstance<Shot>(flightData.esnShotId);

            shot.BackSpin = flightData.backSpin;
            shot.BallSpeed = flightData.totalSpeedMPH;
            shot.VerticalLaunchAngle = flightData.launchAngle;
            shot.HorizontalLaunchAngle = flightData.side;

            shot.DescentAngle = flightData.descentAngle;
            shot.SideSpin = flightData.sideSpin;
            shot.HoleNumber = 0; // Always 0
            shot.UnitOfMeasure = "I"; // Always "I" = "Imperial"

            shot.ClubHeadSpeed = flightData.clubSpeed;
            shot.CarryDistance = flightData.carry;
            shot.RollDistance = flightData.roll;
            // Carry and roll are rounded separately before adding, so the total can differ from
            // rounding their sum. For example, 100.4 and 20.4 give 100 + 20 = 120, while their sum
            // 120.8 would round to 121.
            shot.TotalDistance = Mathf.RoundToInt(flightData.carry) + Mathf.RoundToInt(flightData.roll);
            shot.Offline = flightData.offline;
            shot.Altitude = flightData.maxHeight;
            shot.SmashFactor = flightData.smashFactor;
            shot.AngleOfAttack = flightData.attackAngle;
            shot.DynamicLoft = flightData.dynamicLoft;
            shot.FaceAngle = flightData.faceAngle;
            shot.SwingPath = flightData.swingPath;
            shot.FlightTime = flightData.travelTime;
            // The favorite flag is cleared on every conversion, whatever the fetched instance held
            // before.
            shot.IsFavorite = false;

            shot.ClubType = flightData.clubTypeID;
            shot.ClubName = flightData.clubName;
            shot.ShotDate = flightData.dateOfHit;

            // Always writes "L" or "R", so any other Dexterity value a Shot held does not survive
            // a conversion to TFlightData and back.
            shot.Dexterity = flightData.isLefty ? "L" : "R";

            // Always "0,0"
            shot.GameXStart = 0;
            shot.GameYStart = 0;

            shot.CarryPosX = flightData.carryPosX;
            shot.CarryPosY = flightData.carryPosY;

            shot.TotalPosX = flightData.totalPosX;
            shot.TotalPosY = flightData.totalPosY;
            shot.CourseConditionId = flightData.courseConditionId;
            shot.RemoteId3p = flightData.remoteId3p;
            shot.PartnerId3p = flightData.partnerId3p;
            shot.ClubHeadSpeed3p = flightData.clubHeadSpeed3p;
            shot.AttackAngle3p = flightData.attackAngle3p;
            shot.DynamicLoft3p = flightData.dynamicLoft3p;
            shot.SwingPath3p = flightData.swingPath3p;
            shot.FaceAngle3p = flightData.faceToPath3p;
            shot.WeatherData = flightData.weatherDataJson;
            shot.SwingLength = flightData.swingLength;

            return shot;
        }
    }
}
