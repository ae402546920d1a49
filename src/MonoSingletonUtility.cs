/// <summary>
/// Lets subscribers reset their singletons when ClearSingletons raises ClearCallback.
/// </summary>
public static class MonoSingletonUtility
{
    public static event EventDelegate.Callback ClearCallback;

    public static void ClearSingletons()
    {
        ClearCallback?.Invoke();
    }
}
