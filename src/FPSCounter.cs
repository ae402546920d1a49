/*
 * Averages the per-frame rate over each update interval and writes the rounded result to a UI
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    [SerializeField] private Text _text;

    public float updateInterval = 0.5f;

    private float accum;
    private int frames;
    private float timeleft;

    public float FPS { get; private set; }

    private void Awake()
    {
        timeleft = updateInterval;
    }

    public void Update()
    {
        timeleft -= Time.deltaTime;

        // Each frame adds timeScale divided by deltaTime. At normal speed a 0.02 s frame adds 50.
        // Zero-length frames add nothing but still count in the divisor.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0f;
        ++frames;

        if (timeleft <= 0.0)
        {
            // With a 0.5 s interval and 25 frames summing to 1250, FPS becomes 50.
            FPS = (accum / frames);
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;

            _text.text = Mathf.RoundToInt(FPS).ToString();
        }
    }
}
