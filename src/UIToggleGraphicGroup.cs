/*
 * Fades a set of UI graphics between their starting colours and full transparency as a toggle
 * turns on and off. Each change takes TransitionTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIToggleGraphicGroup : MonoBehaviour
{
    public Toggle Toggle;
    public Graphic[] ToggleTargets;
    public float TransitionTime = 0.5f;

    private Color[] StartColors;

    public void Start()
    {
        Toggle.onValueChanged.AddListener(OnToggleChanged);

        StartColors = new Color[ToggleTargets.Length];
        for (int i = 0; i < ToggleTargets.Length; i++)
        {
            // The colours captured once at Start are the targets for the on state.
            StartColors[i] = ToggleTargets[i].color;
        }

        // Applies the current state at start, so the graphics of a toggle that starts off fade
        // out.
        OnToggleChanged(Toggle.isOn);
    }

    private void OnToggleChanged(bool value)
    {
        StartCoroutine(SmoothColorLerp(value));
    }

    private IEnumerator SmoothColorLerp(bool value)
    {
        var time = 0f;

        while (time < 1f)
        {
            // time is a 0..1 progress fraction. With 0.5 s and 60 fps it grows by about 0.033 per
            // frame.
            time += Time.deltaTime / TransitionTime;

            for (int i = 0; i < ToggleTargets.Length; i++)
            {
                if(value)
                    ToggleTargets[i].color = Color.Lerp(Color.clear, StartColors[i], time);
                else
                    ToggleTargets[i].color = Color.Lerp(StartColors[i], Color.clear, time);
            }
            
            yield return null;
        }
    }
}
