/*
 * Logs an error and pauses the editor when a condition fails.
 */
using UnityEngine;


public class Utility
{
    public static void Assert(bool condition)
    {
        if (!condition) {
            Debug.LogError("Assert fail.");
            Debug.Break();
        }
    }
}
