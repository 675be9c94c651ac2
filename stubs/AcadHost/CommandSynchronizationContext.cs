// Runs the continuations of an async command on the command line's thread, as AutoCAD runs them on its
// main thread, until the command's async work has ended (async void methods report their start and end
// to the current synchronization context).
using System.Collections.Concurrent;

namespace AcadHost
{
    internal sealed class CommandSynchronizationContext : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            if (Interlocked.Decrement(ref operations) == 0) queue.CompleteAdding();
        }

        public static void Run(Action command)
        {
            var previous = Current;
            var context = new CommandSynchronizationContext();
            SetSynchronizationContext(context);
            try
            {
                context.OperationStarted();
                command();
                context.OperationCompleted();
                foreach (var (callback, state) in context.queue.GetConsumingEnumerable())
                    callback(state);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
