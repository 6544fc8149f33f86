namespace Velnotia
{
  /// <summary>
  /// One stretch of a stat's timeline, [StartTime, EndTime] in ms, over which the stat falls at Speed
  /// per ms (0 while it is held).
  /// </summary>
  public class TimelineSector
  {
    public long StartTime { get; set; }
    public long EndTime { get; private set; }
    public float Speed { get; private set; }

    public TimelineSector(long start, long end, float speed)
    {
      StartTime = start;
      EndTime = end;
      Speed = speed;
    }
  }
}
