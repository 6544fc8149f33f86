using UnityEngine;

/// <summary>
/// Maps growth progress to the visual scale of the cub.
/// </summary>
public class CubUtils {

  public static int ShiftPosition = 0;

  public static float GetCubScaleByProgress(float progress)
  {
    // first point (x, y) = (0, 0.3387014)
    // second point (x, y) = (1, 0.5771464)
    // y = 0.3387014 + (0.5771464 - 0.3387014) * x
    float scale = 0.3387014f + 0.23844501f * progress;
    return scale;
  }
}
