using static Ixvoto.Utilities.Tasks.TimedLock;
using Ixvoto.Utilities.Logging;
using System;
using System.Threading;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding
{
    /// <summary>
    /// This class contains a public API for SimulationLocker
    /// </summary>
    internal class SimulationLock : ISimulationLock
    {
        /// <summary>
        /// Recursion is allowed so a thread holding the lock can re-enter it, but each Enter must
        /// be matched by its own Exit.
        /// </summary>
        private readonly ReaderWriterLockSlim lockObject = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private Thread threadEnteredInDowngradeableMode;

        public bool IsSimLockerFree
        {
            get
            {
                // Free only when no reader holds or waits and no writer holds or waits; a held
                // upgradeable read is not counted here.
                return lockObject.CurrentReadCount == 0
                    && lockObject.RecursiveWriteCount == 0
                    && lockObject.WaitingReadCount == 0
                    && lockObject.WaitingWriteCount == 0;
            }
        }

        public LockSource AnalyzeSolveLock { get; } = new LockSource();

        private const string LockerProfiler = "🔒Simulation";

        /// <summary>
        /// If you must have a helper function with a bunch of reads, it should of form: private void helper_ReadLock()
        /// and it should be the first thing the public function does:
        ///        SimLocker.EnterRead()
        ///        helper___ReadLock()
        ///        SimLocker.Exit()
        /// </summary>
        /// <param name="timeOut"></param>
        /// <returns>true if the lock obtains, if lock is not obtain within timeout return false</returns>
        public bool EnterRead(int timeOut = 100)
        {
            // Returns false on timeout; the caller must pass that result to ExitRead so an
            // unobtained lock is never released.
            var gotALock = lockObject.TryEnterReadLock(timeOut);
            // Only the first reader starts a measurement; it is kept open until the read count
            // drops back to zero.
            if (gotALock && LogUtilities.DiagLock.IsDiagnosticFlagsOn)
            {
                lock (readMeasurementSync)
                {
                    if (readLockMeasurement == null)
                        readLockMeasurement = (LogUtilities.DiagLock.Measure.Block(null, LockerProfiler + ".ReaderLock"));
                }
            }

            return gotALock;
        }

        private IDisposable readLockMeasurement;
        private readonly object readMeasurementSync = new object();
        private IDisposable writeLockMeasurement;
        public object SyncRoot { get; } = new object();
        public object MainSimSync { get; } = new object();

        /// <summary>
        /// Exit: (for any mode) If Lock mode is SUPPORTSRECURSION for each Enter*** one needs to call Exit() the same number of times
        /// </summary>
        public void ExitRead(bool isLockAcquired)
        {
            if (isLockAcquired)
            {
                lockObject.ExitReadLock();

                // Closes the shared read measurement only when the last reader leaves, so nested
                // or concurrent readers share one block.
                lock (readMeasurementSync)
                {
                    if (readLockMeasurement != null && lockObject.CurrentReadCount == 0)
                    {
                        readLockMeasurement.Dispose();
                        readLockMeasurement = null;
                    }
                }
            }
        }

        /// <summary>
        /// used to protect sim during sim object manipulation
        /// In this mode, sim can not be accessed for reading or writing.
        /// It is different from PauseRead as "write" can rebuild a whole sim to upgrade sim objects to later version.  
        ///    While, in paused mode, sim solution engine can continue solving, however, we may want to switch to 
        ///       IVariable class whenever needed to read the value.
        /// </summary>
        public void EnterWrite()
        {
            // Blocks with no timeout until every reader and writer has left.
            lockObject.EnterWriteLock();

            if (LogUtilities.DiagLock.IsDiagnosticFlagsOn)
                writeLockMeasurement = (LogUtilities.DiagLock.Measure.Block(null, LockerProfiler + ".WriterLock"));
        }

        public void ExitWrite()
        {
            // The measurement is disposed before the lock is released, so the timed block covers
            // only the time the write lock was held.
            if (writeLockMeasurement != null)
            {
                writeLockMeasurement.Dispose();
                writeLockMeasurement = null;
            }

            lockObject.ExitWriteLock();

        }

        /// <summary>
        /// Takes the upgradeable read lock first so this thread can drop to read and go back to
        /// write without letting another writer in between.
        /// </summary>
        public void EnterDowngradeableWriteLock()
        {
            lockObject.EnterUpgradeableReadLock();

            threadEnteredInDowngradeableMode = Thread.CurrentThread;

            EnterWrite();
        }

        public void ExitDowngradeableWriteLock()
        {
            // Cleared before releasing, so DowngradeToRead and UpgradeToWrite become no-ops for
            // this thread once the mode ends.
            threadEnteredInDowngradeableMode = null;
            if (lockObject.IsWriteLockHeld)
                ExitWrite();

            // Must come after ExitWrite; releasing the upgradeable lock while still holding write
            // would throw.
            lockObject.ExitUpgradeableReadLock();
        }

        public void DowngradeToRead()
        {
            // Only the thread that entered downgradeable mode may drop to read; calls from other
            // threads are ignored.
            if (Thread.CurrentThread == threadEnteredInDowngradeableMode)
                ExitWrite();
        }

        public void UpgradeToWrite()
        {
            if (Thread.CurrentThread == threadEnteredInDowngradeableMode)
                EnterWrite();
        }

        public bool IsInDowngradeableMode
        {
            get
            {
                return Thread.CurrentThread == threadEnteredInDowngradeableMode;
            }
        }

        public void Dispose()
        {
            lockObject.Dispose();
        }

        /// <summary>
        /// Some async solve/analyze flows do not respect locks and will ignore them, so we run this to block until all work is done
        /// </summary>
        public void WaitForAsyncExecutionToComplete()
        {
            //Small little trick here: - this will block until any async solve/analyze operations are completed since they aquire locks.
            //Once we have the lock, immediately exit.  Bit of a hack, but it's better than nothing
            this.EnterWrite();
            this.ExitWrite();
        }
    }
}
