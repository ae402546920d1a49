/*
 * Runs the startup splash screen. It shows the version and starts an internet check. After a
 * version change it deletes matching files in the persistent data folder. It then initialises the
 * database and animates a one-second progress bar before loading the main scene. Start is a
 * coroutine, so its half-second wait delays database initialisation, and OnDBInitFinish is the
 * callback that starts the bar.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UISplashScene : MonoBehaviour
{
	[SerializeField] Slider _loadingProgressBar;
	[SerializeField] Text _loadingPercent;
	[SerializeField] Text _version;

	WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

	private const float loadTime = 1;

	/// <summary>
	/// Initialize services
	/// </summary>
	IEnumerator Start()
	{
		Input.multiTouchEnabled = false;

		_version.text = $"VERSION {SoftwareVersion.ShortVersion}";

		_version.transform.parent.gameObject.SetActive(true);

		NetworkInternetVerification.instance.VerifyInternetAvailability();

		// Files are deleted only when the version changed and no security service instance exists
		// yet. Any file whose name contains the substring is removed, and errors are logged
		// instead of stopping startup.
		if (SoftwareVersion.IsVersionChanged && Security.SecurityWrapperService.Instance == null)
		{
			try
			{
				var dir = new DirectoryInfo(Application.persistentDataPath);
				var fi = dir.GetFiles();
				foreach (var f in fi)
				{
					if(f.Name.Contains("cache.sqlite"))
						f.Delete();
				}
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		
				
		yield return new WaitForSeconds(0.5f);
		DatabaseManager.Init(null, OnDBInitFinish);
	}

	void OnDBInitFinish()
	{
		ChangeStatus(0.0f.ToString("P0"));
		StartCoroutine(BarProgress());
	}
	
	void ChangeStatus(string status)
	{
		_loadingPercent.text = status;
	}

	IEnumerator BarProgress()
	{
		if (_loadingProgressBar != null)
		{
			float countTimer = 0;
			float currentFillAmount = 0;
			while (currentFillAmount < 1)
			{
				// Fill is elapsed smoothed time over loadTime, clamped at 1. The loop ends right
				// after the full value has been shown for one frame.
				currentFillAmount = countTimer / loadTime;
				if (currentFillAmount > 1)
					currentFillAmount = 1;
				yield return waitForEndOfFrame;
				_loadingProgressBar.value = currentFillAmount;
				ChangeStatus(currentFillAmount.ToString("P0"));
				countTimer += Time.smoothDeltaTime;
			}

			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			SceneManager.LoadScene("MainNew");

			Debug.Log("boop!");		
		}
		
	}

}
