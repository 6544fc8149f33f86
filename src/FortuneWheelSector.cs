using UnityEngine;

/// <summary>
/// Fortune wheel reward sector.
/// </summary>
[System.Serializable]
public class FortuneWheelSector {
    /// <summary>
    /// Chance that sector will be randomly selected.
    /// </summary>
    [Tooltip("Chance that this sector will be randomly selected")]
    public int Probability = 100;
}
