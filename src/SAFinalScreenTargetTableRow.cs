/*
 * Table row for one target on the skill-assessment final screen; the handicap cell turns red when
 * its text starts with "+" and black otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SAFinalScreenTargetTableRow : MonoBehaviour
{
    public Text TargetNumber;
    public Text TargetDistance;
    public Text DistanceToPin;
    public Text LeftRight;
    public Text LongShort;
    public Text GreenAccuracy;
    public Text ShotDispersion;
    public Text DynamicHandicap;

    public void SetDynamicHandicap(string handicapString)
    {
        DynamicHandicap.text = handicapString;
        DynamicHandicap.color = handicapString.StartsWith("+") ? Color.red : Color.black;
    }
}
