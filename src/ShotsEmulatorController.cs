/// <summary>
/// Debug shot emulator, switched from the debug panel (debug builds only). UIData ticks it every
/// frame; it emulates nothing on its own.
/// </summary>
public static class ShotsEmulatorController
{
    public static bool IsEnabled { get; set; }

    public static void Update()
    {
    }
}
