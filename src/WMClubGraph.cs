/*
 * Holds the four swing sliders and the club label for one club's row in a graph; UpdateGraph
 * writes all four swing values and the club name in one call.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WMClubGraph
{
	public Slider FullSwingSlider;
	public Slider ThreeQuartersSwingSlider;
	public Slider HalfSwingSlider;
	public Slider OneQuarterSwingSlider;
	public Text ClubName;

	public void UpdateGraph(float fullSwingVal, float threeQuarterSwingVal, float halfSwingVal, float oneQuarterSwingVal, string clubName) {
		FullSwingSlider.value = fullSwingVal;
		ThreeQuartersSwingSlider.value = threeQuarterSwingVal;
		HalfSwingSlider.value = halfSwingVal;
		OneQuarterSwingSlider.value = oneQuarterSwingVal;
		ClubName.text = clubName;
	}
}
