/*
 * Runs a work action repeatedly on a one-shot System.Threading.Timer that is re-armed after each
 * run, so runs never overlap and each pause counts from the end of the previous run. Start arms
 * the first due time. OnTimerTick runs the action and re-arms the timer. Stop disposes the timer
 * and clears the field that the tick checks before re-arming, and Stop and re-arming share
 * _timerLock.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ScoutConfig.Transport.Worker
{
  public class ScoutWorker
  {
    private readonly Action _workMethod;
    private readonly TimerCallback _timerCallback;
    private readonly int _periodMilliseconds;
    private Timer _timer;
    private readonly object _timerLock;
    private Guid _id;
    private TimeSpan _period;

    public Guid Id
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _id;
      [MethodImpl(MethodImplOptions.NoInlining)] private set => _id = value;
    }

    public TimeSpan Period
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _period;
      [MethodImpl(MethodImplOptions.NoInlining)] private set => _period = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal ScoutWorker(Guid id, TimeSpan period, Action workMethod)
    {
      Id = id;
      Period = period;
      _workMethod = workMethod;
      _timerCallback = new TimerCallback(OnTimerTick);
      _timerLock = new object();
      Period = period;
      // Fractions of a millisecond are truncated, so a period of 2.75 ms gives 2.
      _periodMilliseconds = (int) period.TotalMilliseconds;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start(TimeSpan? firstTimePeriod = null)
    {
      TimerCallback tick = _timerCallback;
      if (tick == null)
        return;
      // Without firstTimePeriod the first run waits one full period, for example 5 s. With
      // TimeSpan.Zero it runs at once.
      int dueTime = _periodMilliseconds;
      if (firstTimePeriod.HasValue)
        dueTime = (int) firstTimePeriod.Value.TotalMilliseconds;
      // A period of -1 (Timeout.Infinite) makes the timer fire once; OnTimerTick re-arms it after
      // each run.
      _timer = new Timer(tick, null, dueTime, -1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stop()
    {
      Timer timer = _timer;
      if (timer != null)
      {
        lock (_timerLock)
        {
          try
          {
            timer.Dispose();
          }
          catch (Exception)
          {
          }
        }
      }
      _timer = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnTimerTick(object state)
    {
      Action workMethod = _workMethod;
      if (workMethod != null)
      {
        // Exceptions from the action are discarded so that the timer is still re-armed for the
        // next run.
        try
        {
          workMethod();
        }
        catch (Exception)
        {
        }
      }
      Timer timer = _timer;
      // A null timer means Stop has run, so the tick ends without re-arming.
      if (timer == null)
        return;
      lock (_timerLock)
      {
        try
        {
          _timer.Change(_periodMilliseconds, -1);
        }
        catch (Exception)
        {
        }
      }
    }
  }
}
