using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Common
{
    /// <summary>
    /// Task and wait-handle helpers.
    /// </summary>
    public static class AsyncExtensions
    {
        /// <summary>
        /// Awaits without capturing the synchronization context.
        /// </summary>
        public static ConfiguredTaskAwaitable SuppressContextFlow(this Task task) => task.ConfigureAwait(false);

        public static ConfiguredTaskAwaitable<T> SuppressContextFlow<T>(this Task<T> task) => task.ConfigureAwait(false);

        /// <summary>
        /// Lets a task run on unobserved; its exception is traced when logExceptions is set.
        /// </summary>
        public static void Forget(this Task task, bool logExceptions = true)
        {
            task.ContinueWith(t =>
            {
                if (logExceptions)
                {
                    Logger.TraceSource.Error(t.Exception);
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public static Task<bool> WaitOneAsync(this WaitHandle waitHandle) => waitHandle.WaitOneAsync(Timeout.Infinite, CancellationToken.None);

        public static Task<bool> WaitOneAsync(this WaitHandle waitHandle, TimeSpan timeout, CancellationToken cancellationToken)
            => waitHandle.WaitOneAsync((int)timeout.TotalMilliseconds, cancellationToken);

        /// <summary>
        /// True when the handle is signalled within the timeout; cancellation ends the wait with
        /// TaskCanceledException.
        /// </summary>
        public static async Task<bool> WaitOneAsync(this WaitHandle waitHandle, int millisecondsTimeout, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var registration = ThreadPool.RegisterWaitForSingleObject(waitHandle, (_, timedOut) => completion.TrySetResult(!timedOut), null, millisecondsTimeout, true);
            try
            {
                using (cancellationToken.Register(() => completion.TrySetCanceled(cancellationToken)))
                {
                    return await completion.Task.ConfigureAwait(false);
                }
            }
            finally
            {
                registration.Unregister(null);
            }
        }

        /// <summary>
        /// The index of the first signalled handle, or WaitHandle.WaitTimeout.
        /// </summary>
        public static Task<int> WaitAnyAsync(this WaitHandle[] waitHandles, int millisecondsTimeout = Timeout.Infinite)
        {
            return Task.Factory.StartNew(() => WaitHandle.WaitAny(waitHandles, millisecondsTimeout), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
    }
}
