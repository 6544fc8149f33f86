/*
 * Sectors are keyed by start time in a SortedList, so index 0 is always the earliest sector.
 */
using System.Collections.Generic;

namespace Velnotia
{
  // Timeline shows interval of how stat depleets per unit of time (ms)
  public class Timeline
  {
    private SortedList<long, TimelineSector> _line = new SortedList<long, TimelineSector>();

    public SortedList<long, TimelineSector> Line
    {
      get { return _line; }
    }

    /// <summary>
    /// Zero-length sectors are skipped, and SortedList.Add throws on a second sector with the same
    /// start.
    /// </summary>
    public void AddSector(long start, long end, float speed)
    {
      if (start == end)
      {
        return;
      }
      _line.Add(start, new TimelineSector(start, end, speed));
    }

    /// <summary>
    /// Trims the first sector to start at s's end; its key stays the old start time.
    /// </summary>
    public void MoveToNext(TimelineSector s)
    {
      First.StartTime = s.EndTime;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when the line is empty.
    /// </summary>
    public TimelineSector GetByIndex(int index)
    {
      long k = _line.Keys[index];
      return _line[k];
    }

    public TimelineSector First
    {
      get
      {
        return GetByIndex(0);
      }
    }
  }
}
