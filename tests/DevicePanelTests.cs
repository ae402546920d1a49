/*
 * Drives the device through SecurityWrapperService.Instance, disconnecting it, reconnecting it and
 * setting its roll and tilt. After each change it checks the status labels, icon colour, level
 * button and alignment timeout that the screen shows. Short waits let the views react before each
 * check.
 */
using DalviRelWrapper;
using Security;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DevicePanelTests : TestHost
{
    [Fact]
    public void StatusViewsFollowTheLinkAndTheRefusedLicenceCheck()
    {
        StartToMainMenu();
        var device = SecurityWrapperService.Instance;
        var icon = Host.Find("ConnectionStatusDevice/_deviceIcon").GetComponent<Image>();
        var animator = Host.Find("ConnectionStatusDevice/_animator").GetComponent<Animator>();
        Assert.Equal("CHECKING LICENSE FILES...", ScreenLine("connectionLabel"));
        Assert.Equal("PLEASE WAIT", ScreenLine("_connStatusText"));
        Assert.Equal(Color.white, icon.color);

        // Once the device is unlinked, both labels, the black icon and the animator's Normal state
        // must follow within a tenth of a second.
        device.Disconnect();
        Run("wait 0.1");
        Assert.Equal("NOT CONNECTED", ScreenLine("connectionLabel"));
        Assert.Equal("NOT CONNECTED", ScreenLine("_connStatusText"));
        Assert.Equal(Color.black, icon.color);
        Assert.Equal("Normal", animator.CurrentState);

        device.ConnectionType = RIPEBoxConnectionType.RIPE_BOX_CONNECTION_NETWORK_MODE;
        device.Connect();
        Run("wait 0.1");
        Assert.Equal("CONNECTED", ScreenLine("connectionLabel"));
        Assert.Equal("NETWORK MODE", ScreenLine("_connStatusText"));
        Assert.Equal(Color.white, icon.color);

        // A second after connecting, the labels fall back to the licence check and are still there
        // ten seconds later, so nothing moves them on.
        Run("wait 1");
        Assert.Equal("CHECKING LICENSE FILES...", ScreenLine("connectionLabel"));
        Assert.Equal("PLEASE WAIT", ScreenLine("_connStatusText"));
        Run("wait 10");
        Assert.Equal("CHECKING LICENSE FILES...", ScreenLine("connectionLabel"));
    }

    [Fact]
    public void LevelingShowsRollAndTiltAndAlignmentSwitchesOffAfterAMinute()
    {
        StartToMainMenu();
        var device = SecurityWrapperService.Instance;
        Assert.True(Host.Find("_deviceLevelButton").activeSelf);
        device.Disconnect();
        Run("wait 0.1");
        Assert.False(Host.Find("_deviceLevelButton").activeSelf);
        device.Connect();
        // Roll 2.4 is expected to read "2 °" and tilt -1.6 to read "-2 °", each to the nearest
        // whole degree.
        device.BoxRoll = 2.4f;
        device.BoxTilt = -1.6f;
        Run("click _deviceLevelButton");
        Assert.Equal("2 °", ScreenLine("_rollLabel"));
        Assert.Equal("-2 °", ScreenLine("_tiltLabel"));

        // While alignment mode is on, the panel cannot be closed and shows its warning. The mode
        // must still be on at 59.5 s and off by 60.5 s.
        Run("set _alignmentToggle 1");
        var close = Host.Find("_closeBtn").GetComponent<Button>();
        Assert.True(device.IsAlignmentMode);
        Assert.False(close.interactable);
        Assert.True(Host.Find("_alignmentModeWarningPanel").activeSelf);
        Run("wait 59.5");
        Assert.True(device.IsAlignmentMode);
        Run("wait 1");
        Assert.False(device.IsAlignmentMode);
        Assert.True(close.interactable);
        Assert.False(Host.Find("_alignmentModeWarningPanel").activeSelf);
        // After closing, the roll label is expected to be gone from the screen.
        Run("click _closeBtn");
        Assert.Null(ScreenLine("_rollLabel"));
    }
}
