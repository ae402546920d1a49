// Stand-in for NGUI's UIRoot (the root of an NGUI widget tree); only its static list of live roots is used.
using System.Collections.Generic;
using UnityEngine;

/// <summary>NGUI's root component: every enabled root is listed in <see cref="list"/>.</summary>
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
