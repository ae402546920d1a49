/*
 * Drives the bag-mapping HUD: Setup stores the controller and the Animator, so it must run before
 * ShowLite, and the settings button forwards clicks to the controller's ShowSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class BagMappingHudView : MonoBehaviour
{
    private string ShortViewState = "BMShortView";
    
    [SerializeField]
    private MultipleImageButton _settingsButton;

    private IBagMappingGameType _controller;
    private Animator _animator;

    public void Setup(IBagMappingGameType controller)
    {
        _controller = controller;
        _animator = GetComponent<Animator>();
    }

    public void ShowLite()
    {
        _animator.Play(ShortViewState);
    }

    public void BlockSettingsButton(bool block)
    {
        bool setupDesiredEnabled = !block;
        _settingsButton.SetDisabled(!setupDesiredEnabled);
    }

    public void SetupClicked()
    {
        _controller.ShowSettings();
    }
}
