using Xunit;

// The serial, sensor and stand-manager fixtures each run a transport whose answer waits and task
// timeouts are in real time; run side by side on a busy machine they starve each other, so the
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
