/*
 * Shows or hides a loading panel by switching its LoadingPanelUi object on or off.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadingPanelData
{
    public LoadingPanelUi LoadingPanelUi;

    public void Show()
    {
        Debug.Log("Show Loading screen");
        LoadingPanelUi.gameObject.SetActive(true);
    }

    public void Hide()
    {
        LoadingPanelUi.gameObject.SetActive(false);
    }
}
