/*
 * Holds the four text fields of one shot row in the results list.
 */
using UnityEngine;
using UnityEngine.UI;

public class BagMappingResultsShotView : MonoBehaviour
{
    public Text ShotNumber;
    public Text Distance;
    public Text Offline;
    public Text Shape;
}
