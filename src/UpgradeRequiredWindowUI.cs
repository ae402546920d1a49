using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// view update window when version on server and on device is differs
/// </summary>
[Serializable]
public class UpgradeRequiredWindowUI : MonoBehaviour
{
	/// <summary>
	/// Root canvas
	/// </summary>
	public GameObject Root;

	/// <summary>
	/// Window header text
	/// </summary>
	public Text Header;

	/// <summary>
	/// Warning text
	/// </summary>
	public Text WarningText;

	/// <summary>
	/// Transform the window is placed relative to; nothing in this class reads it, so its use lies
	/// with whoever holds the window.
	/// </summary>
	public Transform Origin;
}
