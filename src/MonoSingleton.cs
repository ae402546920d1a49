using UnityEngine;

/// <summary>
/// Base of the scene singletons: the first instance to wake becomes the singleton, and
/// MonoSingletonUtility.ClearSingletons forgets it.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _singleton;

    [SerializeField]
    protected bool mDontDestroy;

    public static T Singleton { get { return _singleton; } }

    public static T GetSingleton()
    {
        return _singleton;
    }

    /// <summary>
    /// A destroyed singleton compares equal to null, so a later instance can take its place.
    /// </summary>
    public bool IsSingletonInitialized { get { return _singleton != null; } }

    public virtual void Awake()
    {
        if (_singleton == null)
        {
            _singleton = this as T;
            MonoSingletonUtility.ClearCallback -= Clear;
            MonoSingletonUtility.ClearCallback += Clear;
        }
    }

    private static void Clear()
    {
        _singleton = null;
    }
}
