/*
 * Reports the switch position to the game settings as handedness when marked as the player switch,
 * at start and on each change.
 */
using UnityEngine;

public class CustomSwitch : SliderToggle
{
    [SerializeField]
    private bool _isPlayer;

    protected override void Start()
    {
        base.Start();
        onValueChanged.AddListener(OnValueChanged);
        OnValueChanged(value);
    }

    void OnValueChanged(float newVal)
    {
        if (_isPlayer && CGameManager.instance != null)
        {
            CGameManager.instance.UiHolder.GameSettings.UpdateHandnessValue(value <= 0.5f);
        }
    }
}
