using System;

namespace Velnotia
{
  public static class TimelineUtils
  {
    /// <summary>
    /// Wall-clock milliseconds since the Unix epoch, so saved timers still compare after a relaunch.
    /// </summary>
    public static long CurrentTimeMilis()
    {
      return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// The stat over [lastTime, currTime]: held at initLevel until statTime, then falling at
    /// speedPerSecond / 1000 per ms until it is empty or currTime comes. While the stat is empty there
    /// is no sector.
    /// </summary>
    public static Timeline CreateStatTimeline(long currTime, long lastTime, long statTime, float initLevel, float level, float speedPerSecond)
    {
      Timeline timeline = new Timeline();
      if (initLevel <= 0f)
      {
        return timeline;
      }

      long holdEnd = Math.Min(Math.Max(statTime, lastTime), currTime);
      timeline.AddSector(lastTime, holdEnd, 0f);

      float speedPerMilis = speedPerSecond / 1000f;
      long fallEnd = currTime;
      // Emptied within the tick: the fall ends where the level reaches 0.
      if (level <= 0f)
      {
        fallEnd = Math.Min(currTime, holdEnd + (long)(initLevel / speedPerMilis));
      }
      if (fallEnd > holdEnd)
      {
        timeline.AddSector(holdEnd, fallEnd, speedPerMilis);
      }
      return timeline;
    }

    /// <summary>
    /// Growth runs at full speed while all three stats have a sector: walks the timelines together,
    /// taking the earliest-ending first sector each step, and counts the time all three cover.
    /// </summary>
    public static float GetProgressChange(Timeline hunger, Timeline joy, Timeline health, float progressSpeedPerMilis)
    {
      Timeline[] timelines = { hunger, joy, health };
      long coveredMilis = 0;
      while (hunger.Line.Count > 0 && joy.Line.Count > 0 && health.Line.Count > 0)
      {
        TimelineSector earliest = hunger.First;
        long start = earliest.StartTime;
        foreach (Timeline t in timelines)
        {
          if (t.First.EndTime < earliest.EndTime)
          {
            earliest = t.First;
          }
          start = Math.Max(start, t.First.StartTime);
        }
        long end = earliest.EndTime;
        if (end > start)
        {
          coveredMilis += end - start;
        }

        foreach (Timeline t in timelines)
        {
          t.MoveToNext(earliest);
          if (t.First.StartTime >= t.First.EndTime)
          {
            t.Line.RemoveAt(0);
          }
        }
      }
      return coveredMilis * progressSpeedPerMilis;
    }
  }
}
