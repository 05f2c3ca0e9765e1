/*
 * Gives waits on tasks, countdown events and conditions a configurable default timeout and a way
 * to log while a long wait is still running. Timeouts use two sentinels: UnspecifiedTaskTimeoutMs
 * means use DefaultTimeoutMs, and -1 means wait without limit. The WaitMax and WaitInfinite
 * overloads all feed WaitMaxInternal, which waits in chunks, logs from the second chunk on and
 * throws TimeoutException once the budget is spent; WaitUntil and SpinWaitForLoggerMessage poll a
 * condition instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities.Tasks
{
    public static class TaskHelper
    {
        /// <summary>
        /// Kept apart from -1 so that a timeout not given and an infinite timeout stay distinct.
        /// </summary>
        public const int UnspecifiedTaskTimeoutMs = -2;
        /// <summary>
        /// Ten minutes, 600000 ms: the length of each wait between progress log lines.
        /// </summary>
        public const int DefaultChunkTimeoutMs = 10*60*1000;

        public static int DefaultTimeoutMs { get; set; }

        static TaskHelper()
        {
            // Settable at run time; every wait that receives UnspecifiedTaskTimeoutMs reads the
            // value current at that call.
            DefaultTimeoutMs = int.MaxValue;
        }

        public static bool IsIncomplete(this Task @this)
        {
            var status = @this.Status;
            // Created, WaitingForActivation and WaitingToRun tasks, like finished ones, are
            // reported as not incomplete.
            return status == TaskStatus.Running || status == TaskStatus.WaitingForChildrenToComplete;
        }

        public static void WaitUntil([NotNull] Func<bool> untilPredicate, int ms = UnspecifiedTaskTimeoutMs, int iterationMs = 10)
        {
            // A predicate already true returns at once without starting a polling task.
            if (untilPredicate())
            {
                return;
            }

            if (UnspecifiedTaskTimeoutMs == ms)
            {
                ms = DefaultTimeoutMs;
            }

            using (var cts = new CancellationTokenSource())
            {
                var token = cts.Token;
                var task =
                    Task.Run
                    (
                        () =>
                        {
                            while (!token.IsCancellationRequested && !untilPredicate())
                            {
                                Task.Delay(iterationMs).Wait();
                            }
                        },
                        cts.Token
                    );

                // On timeout the token is cancelled, so the polling loop ends at its next check.
                if (!ReferenceEquals(Task.WhenAny(task, Task.Delay(ms)).Result, task))
                {
                    cts.Cancel();
                    throw new TimeoutException();
                }

                cts.Cancel();

                // The polling task has already ended here, so Wait only rethrows an exception the
                // predicate raised, wrapped in an AggregateException.
                task.Wait();
            }
        }

        private static void WaitMaxInternal([NotNull] Func<int, bool> waiter, [NotNull] Func<string> status, int ms, int chunkMs)
        {
            int iteration = 0;
            // -1 becomes int.MaxValue so the subtraction below works; a chunk longer than the
            // total is cut down to the total.
            ms = ms == -1
                     ? int.MaxValue
                     : ms;
            chunkMs = chunkMs > ms
                          ? ms
                          : chunkMs;
            var remainingMs = ms;
            var didLog = false;
            while (true)
            {
                // True from the second chunk on, so a wait that finishes within its first chunk
                // logs nothing.
                if (remainingMs != ms)
                {
                    LogUtilities.LogInfo("[SW] Still waiting [{0} {1}/{2} - {3}]...", ++iteration, chunkMs, ms, status());
                    didLog = true;
                }

                if (waiter(chunkMs))
                {
                    break;
                }

                // Example: ms 1500000 and chunkMs 600000 give three waits of 600000, leaving
                // -300000 and throwing TimeoutException after 1800000 ms. With ms 0 the waiter is
                // tried once with 0 and then the exception is thrown.
                remainingMs -= chunkMs;
                if (remainingMs <= 0)
                {
                    break;
                }
            }

            if (remainingMs <= 0)
            {
                throw new TimeoutException();
            }

            if (didLog)
            {
                LogUtilities.LogInfo("[SW] Waiting completed in {0} iterations", iteration);
            }
        }

        /// <summary>
        /// Use inside other static methods
        /// </summary>
        [CanBeNull]
        public static Task WaitMax([CanBeNull] this Task @this, int ms = UnspecifiedTaskTimeoutMs, int chunkMs = DefaultChunkTimeoutMs)
        {
            if (@this == null)
            {
                return null;
            }

            if (UnspecifiedTaskTimeoutMs == ms)
            {
                ms = DefaultTimeoutMs;
            }

            // Task.Wait(int) returns false on timeout and throws AggregateException if the task
            // faulted or was cancelled.
            WaitMaxInternal(@this.Wait, () => @this.Status.ToString(), ms, chunkMs);
            return @this;
        }

        public static void WaitMax([NotNull] this IEnumerable<Task> @this, int ms = UnspecifiedTaskTimeoutMs, int chunkMs = DefaultChunkTimeoutMs)
        {
            // Each task gets its own full timeout in turn, so n tasks may take up to n times ms.
            foreach (var task in @this)
                task.WaitMax(ms, chunkMs);
        }

        public static void WaitMax([CanBeNull] this CountdownEvent @this, int ms = UnspecifiedTaskTimeoutMs, int chunkMs = DefaultChunkTimeoutMs)
        {
            if (@this == null)
            {
                return;
            }

            if (UnspecifiedTaskTimeoutMs == ms)
            {
                ms = DefaultTimeoutMs;
            }

            // Progress lines show the current count against the initial count.
            WaitMaxInternal(@this.Wait, () => @this.CurrentCount + " of " + @this.InitialCount, ms, chunkMs);
        }

        [CanBeNull]
        public static Task<TResult> WaitMax<TResult>([CanBeNull] this Task<TResult> @this, int ms = UnspecifiedTaskTimeoutMs, int chunkMs = DefaultChunkTimeoutMs)
        {
            if (UnspecifiedTaskTimeoutMs == ms)
            {
                ms = DefaultTimeoutMs;
            }

            // The null check sits in the cast expression; the non-generic WaitMax returns the same
            // instance it was given, so the cast back to Task<TResult> holds.
            return (Task<TResult>)((Task)@this)?.WaitMax(ms, chunkMs);
        }

        /// <summary>
        /// Use inside "public" methods
        /// </summary>
        [CanBeNull]
        public static Task WaitInfinite([CanBeNull] this Task @this, int chunkMs = DefaultChunkTimeoutMs)
        {
            return @this?.WaitMax(-1, chunkMs);
        }

        public static void WaitInfinite([CanBeNull] this CountdownEvent @this, int chunkMs = DefaultChunkTimeoutMs)
        {
            // Calling an extension method on null is allowed here; the WaitMax it reaches returns
            // at once for null.
            @this.WaitMax(-1, chunkMs);
        }
        [CanBeNull]
        public static Task<TResult> WaitInfinite<TResult>([CanBeNull] this Task<TResult> @this, int chunkMs = DefaultChunkTimeoutMs)
        {
            return @this?.WaitMax(-1, chunkMs);
        }

        public static bool SpinWaitForLoggerMessage(Func<IEnumerable<ILogMeta>, bool> evaluator, int ms)
        {
            if (UnspecifiedTaskTimeoutMs == ms)
            {
                ms = DefaultTimeoutMs;
            }

            var begin = Environment.TickCount;

            while (true)
            {
                // Each pass sleeps about one millisecond before checking, so the evaluator is
                // first called only after that delay.
                Task.Delay(1).Wait();

                // Subtracting TickCount values stays correct across its wraparound; with ms at
                // int.MaxValue this test never passes and only the evaluator ends the loop.
                if (Environment.TickCount - begin > ms)
                {
                    return false;
                }

                if (evaluator(LogUtilities.CurrentLogger.Queue))
                {
                    return true;
                }
            }
        }
    }
}
