// Stand-in for namespaces and a type of outside libraries the game imports but barely uses: BestHTTP.JSON and TPro (imported, nothing used) and NGUI's EventDelegate (only its Callback delegate).

namespace BestHTTP.JSON
{
    // A namespace seen from another assembly must hold a type; src imports this one and uses nothing in it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace TPro
{
    // A namespace seen from another assembly must hold a type; src imports this one and uses nothing in it.
    internal static class NamespacePlaceholder
    {
    }
}

/// <summary>NGUI's event delegate; the game uses only its nested Callback type.</summary>
public class EventDelegate
{
    public delegate void Callback();
}
