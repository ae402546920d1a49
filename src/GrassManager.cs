using UnityEngine;

/// <summary>
/// The ground of the range. Game modes that need a soft green switch to it and put the saved type
/// back when they end.
/// </summary>
public class GrassManager : MonoBehaviour
{
    public enum GrassType
    {
        GRASS_TYPE_NORMAL,
        GRASS_TYPE_GREEN
    }

    public static GrassManager instance;

    private void Awake()
    {
        instance = this;
    }

    public GrassType CurrentGrassType { get; private set; }

    public void SetGrassType(GrassType grassType)
    {
        CurrentGrassType = grassType;
    }
}
