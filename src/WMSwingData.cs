/*
 * Serializable pairs that link a swing type to the text showing its value, grouped per club.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WMSwingData
{
	public SwingTypes Type;
	public Text Value;
}

[System.Serializable]
public class WMClubSwingData
{
	public List<WMSwingData> Swings; 
}
