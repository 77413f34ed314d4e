/*
 * Abstract base for a timer entry that holds an id, an interval and a next tick value. Subclasses
 * supply the Action delegate and implement DoAction to run it.
 */
using System;

namespace SeldeNex
{
  internal abstract class AbsTimerData
  {
    private uint m_nTimerId;

    private int m_nInterval;


    private ulong m_unNextTick;

    public uint NTimerId
    {
      get
      {
        return this.m_nTimerId;
      }
      set
      {
        this.m_nTimerId = value;
      }
    }

    public int NInterval
    {
      get
      {
        return this.m_nInterval;
      }
      set
      {
        this.m_nInterval = value;
      }
    }

    public abstract Delegate Action { get; set; }

    public ulong UnNextTick
    {
      get
      {
        return this.m_unNextTick;
      }
      set
      {
        this.m_unNextTick = value;
      }
    }

    public abstract void DoAction();
  }
}
