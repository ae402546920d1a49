using UnityEngine;

/// <summary>
/// One row of the practice area performance table.
/// </summary>
public interface IPerformaceItem
{
    GameObject GameObject { get; }

    void FillData(PerformanceData perfomanceData);
}
