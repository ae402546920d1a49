/*
 * Holds one shot table row's text fields; SetDynamicHandicap shows the handicap, red when it
 * starts with a plus.
 */
using UnityEngine;
using UnityEngine.UI;
public class SAPerformanceShotView : MonoBehaviour
{
    public Text ShotNumber, DistanceToPin, LeftRight, LongShort, Hit, Miss, DynamicHandicap;

    public void SetDynamicHandicap(string handicapString)
    {
        DynamicHandicap.text = handicapString;
        DynamicHandicap.color = handicapString.StartsWith("+") ? Color.red : Color.black;
    }
}
