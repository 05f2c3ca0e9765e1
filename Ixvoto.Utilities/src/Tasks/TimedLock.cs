/*
 * Takes a Monitor lock on an object with a timeout and returns a disposable struct whose Dispose
 * releases it, for use in a using block. Acquiring begins a thread critical region that Dispose or
 * a failed attempt ends, so each path out pairs BeginCriticalRegion with EndCriticalRegion. A
 * timeout either throws LockTimeoutException at once or, with LogAndRetry, first waits in logged
 * chunks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities.Tasks
{
    public readonly struct TimedLock : IDisposable
    {
        private readonly object target;

        /// <summary>
        /// Maps the unspecified sentinel to DefaultTimeoutMs and takes the throw-on-timeout path.
        /// </summary>
        public static TimedLock Lock(object o, int ms = TaskHelper.UnspecifiedTaskTimeoutMs)
        {
            if (TaskHelper.UnspecifiedTaskTimeoutMs == ms)
            {
                ms = TaskHelper.DefaultTimeoutMs;
            }

            return LockInfinite(o, ms);
        }

        #region locksource decorations
        /// <summary>
        /// When a LockSource is the object being locked, LockInfinite stamps it with the caller's
        /// member, file and line; when reached through Lock, those values name Lock itself.
        /// </summary>
        public class LockSource
        {
            public LockSource(string memberName = "", string filePath = "", int lineNumber = 0)
            {
                MemberName = memberName;
                FilePath = filePath;
                LineNumber = lineNumber;
            }

            public string MemberName { get; set; }
            public string FilePath { get; set; }
            public int LineNumber { get; set; }
        }
        #endregion

        public enum OnTimeoutStrategy
        {
            ThrowLockTimeoutException,
            LogAndRetry,
            /// <summary>
            /// An alias with the same underlying value as ThrowLockTimeoutException.
            /// </summary>
            Fail = ThrowLockTimeoutException
        }

        public static TimedLock LockInfinite(object o, int ms = -1, OnTimeoutStrategy onTimeoutStrategy = OnTimeoutStrategy.ThrowLockTimeoutException, int chunkMs = TaskHelper.DefaultChunkTimeoutMs, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            Thread.BeginCriticalRegion();
            var result = new TimedLock(o);

            if (o is LockSource source)
            {
                source.MemberName = memberName;
                source.FilePath = filePath;
                source.LineNumber = lineNumber;
            }

            if (onTimeoutStrategy == OnTimeoutStrategy.ThrowLockTimeoutException)
            {
                // A single TryEnter covers the whole timeout; -1 waits without limit.
                if (!Monitor.TryEnter(o, ms))
                {
                    //End the critical region begun on entry, since Dispose will not run.
                    Thread.EndCriticalRegion();
                    LogUtilities.LogError("TimedLock timeout after {0} ms.  Stack: {1}", ms, Environment.StackTrace);
                    throw new LockTimeoutException();
                }

                return result;
            }

            if (onTimeoutStrategy != OnTimeoutStrategy.LogAndRetry)
            {
                // Reached only for a value cast from an integer that matches neither strategy.
                throw new ApplicationException(); //should not occur
            }

            int iterations = 0;
            // The same chunked wait as WaitMaxInternal in TaskHelper, retrying TryEnter once per
            // chunk and logging from the second chunk on; it still throws once the total is spent.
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
                if (remainingMs != ms)
                {
                    LogUtilities.LogInfo("[SW] TimedLock - Still waiting [{0}]...", ++iterations);
                    didLog = true;
                }

                if (Monitor.TryEnter(o, chunkMs))
                {
                    break;
                }

                remainingMs -= chunkMs;
                if (remainingMs <= 0)
                {
                    break;
                }
            }

            if (remainingMs <= 0)
            {
                Thread.EndCriticalRegion();
                throw new LockTimeoutException();
            }

            if (didLog)
            {
                LogUtilities.LogInfo("[SW] Waiting completed in {0} iterations", iterations);
            }

            return result;
        }

        private TimedLock(object o)
        {
            target = o;
        }

        public void Dispose()
        {
            // Must run on the thread that took the lock, since Monitor.Exit throws
            // SynchronizationLockException otherwise.
            Monitor.Exit(target);
            Thread.EndCriticalRegion();
        }
    }
}
