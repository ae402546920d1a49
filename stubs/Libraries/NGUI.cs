// Stand-in for NGUI's NGUITools extension AddMissingComponent (the one NGUI helper the game calls).
using UnityEngine;

public static class NGUITools
{
    /// <summary>The T already on the object, else a new one added to it.</summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }
}
