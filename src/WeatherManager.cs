using UnityEngine;

/// <summary>
/// Owns the weather panel of the range.
/// </summary>
public class WeatherManager : MonoBehaviour
{
    public static WeatherManager instance;

    [SerializeField]
    private GameObject _weatherUI;

    private void Awake()
    {
        instance = this;
    }

    public void ShowUI(bool show)
    {
        _weatherUI.SetActive(show);
    }
}
