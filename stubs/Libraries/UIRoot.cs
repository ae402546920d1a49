// Stand-in for NGUI's UIRoot (the root of an NGUI widget tree); only its static list of live roots is used.
using System.Collections.Generic;
using UnityEngine;

/// <summary>NGUI's root component: <see cref="list"/> holds the live roots; this program has none.</summary>
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();
}
