/*
 * Keeps one process-wide registry of ScoutWorker instances, each keyed by a new Guid and guarded
 * by _syncRoot. StartWorker creates, registers and starts a worker, optionally with a separate
 * first delay. It returns the worker so the caller can later pass it to CloseWorker, which stops
 * the timer and then drops the registry entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ScoutConfig.Transport.Worker
{
  public class WorkerController
  {
    /// <summary>
    /// Lazy with isThreadSafe true builds the instance once, even when several threads read
    /// Instance at the same time.
    /// </summary>
    private static readonly Lazy<WorkerController> _instance =
      new Lazy<WorkerController>(() => new WorkerController(), true);
    private readonly Dictionary<Guid, ScoutWorker> _workers;
    private readonly object _syncRoot;

    public static WorkerController Instance
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _instance.Value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private WorkerController()
    {
      _workers = new Dictionary<Guid, ScoutWorker>();
      _syncRoot = new object();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private ScoutWorker CreateWorker(TimeSpan period, Action workMethod)
    {
      Guid guid = Guid.NewGuid();
      ScoutWorker scoutWorker = new ScoutWorker(guid, period, workMethod);
      lock (_syncRoot)
      {
        // Registration happens before Start, so the worker is in the dictionary before its first
        // tick can run.
        _workers[guid] = scoutWorker;
      }
      return scoutWorker;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScoutWorker StartWorker(TimeSpan period, Action workMethod)
    {
      ScoutWorker scoutWorker = CreateWorker(period, workMethod);
      scoutWorker?.Start();
      return scoutWorker;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScoutWorker StartWorker(TimeSpan period, TimeSpan firstTimePeriod, Action workMethod)
    {
      ScoutWorker scoutWorker = CreateWorker(period, workMethod);
      scoutWorker?.Start(new TimeSpan?(firstTimePeriod));
      return scoutWorker;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RemoveWorker(ScoutWorker worker)
    {
      if (worker == null)
        return;
      lock (_syncRoot)
      {
        if (_workers.ContainsKey(worker.Id))
          _workers.Remove(worker.Id);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloseWorker(ScoutWorker worker)
    {
      if (worker == null)
        return;
      // A worker that is not registered, or is closed twice, is still stopped; RemoveWorker only
      // removes a key that exists.
      worker.Stop();
      RemoveWorker(worker);
    }
  }
}
