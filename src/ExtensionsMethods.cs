using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Хелпер класс для добавления аналогов функциаонала из linq. (На старых юнити часто не работало).
/// </summary>
public static class ExtensionsMethods
{
    /// <summary>
    /// Проверка на примерное равенство в зависимости от точности (зависит от количества десятктичных точек)
    /// </summary>
    public static bool NearEquals(this float number, float otherNumber, int decimalPlaces = 4)
    {
        var step = 1f / Mathf.Pow(10, decimalPlaces);
        // The comparison is strict. With 4 places the step is 0.0001, and a difference of exactly
        // 0.0001 is not equal.
        return Math.Abs(number - otherNumber) < step;
    }

    /// <summary>
    /// Получение макисмального значения по селектору
    /// </summary>
    public static T MaxBy<T>(this IEnumerable<T> collection, Func<T, float> selector)
    {
        // An empty collection, or one where no value exceeds float.MinValue (NaN never does),
        // returns default(T). Ties keep the first item.
        var max = float.MinValue;                                         
        T maxT = default(T), currentT;
        var enumerator = collection.GetEnumerator();                     // получение енумератора
        while (enumerator.MoveNext())
        {
            currentT = enumerator.Current;
            var currentValue = selector.Invoke(currentT);
            if (currentValue > max)
            {
                max = currentValue;
                maxT = currentT;
            }
        }
        return maxT;
    }

    /// <summary>
    /// Получение минимального значения по селектору
    /// </summary>
    public static T MinBy<T>(this IEnumerable<T> collection, Func<T, float> selector)
    {
        // An empty collection, or one with only NaN values, returns default(T). Ties keep the
        // first item.
        var min = float.MaxValue;
        T minT = default(T), currentT;
        var enumerator = collection.GetEnumerator();
        while (enumerator.MoveNext())
        {
            currentT = enumerator.Current;
            var currentValue = selector.Invoke(currentT);
            if (currentValue < min)
            {
                min = currentValue;
                minT = currentT;
            }
        }
        return minT;
    }
}
