/*
 * Every frame adds elapsed time, and once more than two seconds have built up it runs
 * CubSystem.UpdateTimers. The modulo keeps any overshoot, so 2.05 s leaves 0.05 s toward the next
 * tick. All cubs are saved when the app pauses or quits.
 */
using UnityEngine;

public class CubDbSaver : MonoBehaviour
{
  private float _timePassed = 0;
  private float _timerUpdateRateSecs = 2;

  private void Update()
  {
    _timePassed += Time.deltaTime;
    if (_timePassed > _timerUpdateRateSecs)
    {
      _timePassed %= _timerUpdateRateSecs;
      CubSystem.UpdateTimers();
    }
  }

  private void OnApplicationPause(bool pauseStatus)
  {
    if (pauseStatus)
    {
      CubDatabase.Save();
    }
  }

  private void OnApplicationQuit()
  {
    CubDatabase.Save();
  }
}
