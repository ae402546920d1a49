using UnityEngine;

namespace SgLib
{
    /// <summary>
    /// Extended PlayerPrefs configuration class for store boolean values. </summary>
    /// <remarks>PLayerPrefs service does not support boolean values preferences config variables.</remarks>
    public class PlayerPrefsX
    {
        public static void SetBool(string name, bool booleanValue)
        {
            PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
        }

        public static bool GetBool(string name)
        {
            // A missing key reads as 0, so this returns false. Any stored value other than 1 also
            // reads false.
            return PlayerPrefs.GetInt(name) == 1;
        }

        public static bool GetBool(string name, bool defaultValue)
        {
            return PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue;
        }
    }
}
