using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen shown while the next scene loads. LoadScene shows it, fills its progress bar over
/// the given seconds, then loads the scene.
/// </summary>
public class AsyncSceneLoadingView : MonoBehaviour
{
    private static AsyncSceneLoadingView _instance;

    [SerializeField]
    private GameObject _loadingScreen;

    [SerializeField]
    private Slider _progressBar;

    void Awake()
    {
        _instance = this;
        _loadingScreen.SetActive(false);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Without a loading view in the scene, the scene loads at once.
    /// </summary>
    public static void LoadScene(string sceneName, float seconds)
    {
        if (_instance == null)
        {
            SceneManager.LoadScene(sceneName);
            return;
        }

        _instance.StartCoroutine(_instance.ShowAndLoad(sceneName, seconds));
    }

    private IEnumerator ShowAndLoad(string sceneName, float seconds)
    {
        _loadingScreen.SetActive(true);
        _progressBar.value = 0f;

        float elapsed = 0f;
        while (elapsed < seconds)
        {
            yield return null;
            elapsed += Time.deltaTime;
            _progressBar.value = Mathf.Clamp01(elapsed / seconds);
        }

        SceneManager.LoadScene(sceneName);
    }
}
