/*
 * Debounces the notifications of a FileSystemWatcher that covers a folder and all of its
 * subfolders. A raw notification is queued as a DelayedEvent when its extension is on the list or
 * its path has a Scripts\System or Scripts\User part. A timer sweeps the queue every
 * ConsolidationInterval milliseconds. On each sweep it drops duplicates and holds back Created or
 * Changed files that are still locked, for up to 3 seconds. Entries that are let through are
 * raised as this class's own events on the timer's thread.
 */
using Ixvoto.Utilities.Logging;
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Timers;
using System.Linq;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

namespace lanvetra.core
{
    public class FileSystemSafeWatcher
    {
        /// <summary>
        /// Raised on a thread-pool thread of the timer, no sooner than the second tick after the
        /// notification was queued.
        /// </summary>
        public event FileSystemEventHandler Changed;

        public event FileSystemEventHandler Created;

        public event FileSystemEventHandler Deleted;

        public event ErrorEventHandler Error;

        public event RenamedEventHandler Renamed;

        /// <summary>
        /// Each entry in extensions is compared with the output of Path.GetExtension, so it needs
        /// the leading dot, as in ".txt". The match ignores case.
        /// </summary>
        public FileSystemSafeWatcher(string path, string[] extensions)
        {
            _extensions = extensions;
            // A new FileSystemWatcher starts with EnableRaisingEvents false, so nothing is queued
            // until that property is set to true.
            _fileSystemWatcher = new FileSystemWatcher(path);
            this.Initialize();
        }

        public bool EnableRaisingEvents
        {
            get
            {
                return this._fileSystemWatcher.EnableRaisingEvents;
            }

            set
            {
                this._fileSystemWatcher.EnableRaisingEvents = value;
                // Turning events off stops the sweep and clears the queue, so notifications that
                // were collected but not yet raised are discarded.
                if (value)
                {
                    this._serverTimer.Start();
                }
                else
                {
                   this._serverTimer.Stop();
                   this._events.Clear();
                }
            }
        }

        public NotifyFilters NotifyFilter
        {
            get
            {
                return this._fileSystemWatcher.NotifyFilter;
            }

            set
            {
               this._fileSystemWatcher.NotifyFilter = value;
            }
        }

        public void BeginInit()
        {
           this._fileSystemWatcher.BeginInit();
        }

        /// <summary>
        /// The class does not implement IDisposable, so a using statement cannot call this and it
        /// must be called directly. It leaves queued events and subscriptions in place.
        /// </summary>
        public void Dispose()
        {
            this.Uninitialize();
        }

        public void EndInit()
        {
           this._fileSystemWatcher.EndInit();
        }

        #region

        // Is this file extension part of our watchlist?
        private bool IsIncluded(string extension)
        {
            return _extensions.Any(a => string.Equals(a, extension , StringComparison.OrdinalIgnoreCase));
        }

        // Is this folder part of our watchlist?
        // The folder that holds file used in running calculations
        private bool IsAllowedFolderPath(string folderPath)
        {
            // An ordinal, case-sensitive substring test on the full path, using backslashes. So
            // a\Scripts\User\b.bin passes whatever its extension, and so does any path containing
            // Scripts\Users.
            return folderPath.Contains(@"Scripts\System") || folderPath.Contains(@"Scripts\User");
        }

        protected void OnChanged(FileSystemEventArgs e)
        {
             Changed?.Invoke(this, e);
        }

        protected void OnCreated(FileSystemEventArgs e)
        {
            Created?.Invoke(this, e);
        }

        protected void OnDeleted(FileSystemEventArgs e)
        {
            Deleted?.Invoke(this, e);
        }

        protected void OnError(ErrorEventArgs e)
        {
            LogUtilities.LogDebug("FileSystemSafeWatcher.OnError: {0}", e.GetException().Message);
            Error?.Invoke(this, e);
        }

        protected void OnRenamed(RenamedEventArgs e)
        {
            Renamed?.Invoke(this, e);
        }

        private void Initialize()
        {
            // The synchronized wrapper locks on its SyncRoot for each Add, so additions from the
            // watcher's thread wait while a sweep holds that same lock.
            this._events = ArrayList.Synchronized(new ArrayList(32));

            this._fileSystemWatcher.IncludeSubdirectories = true;
            this._fileSystemWatcher.Changed += this.FileSystemEventHandler;
            this._fileSystemWatcher.Created += this.FileSystemEventHandler;
            this._fileSystemWatcher.Deleted += this.FileSystemEventHandler;
            this._fileSystemWatcher.Error += this.ErrorEventHandler;
            this._fileSystemWatcher.Renamed += this.RenamedEventHandler;
            this._serverTimer               =  new System.Timers.Timer(this._consolidationInterval);
            this._serverTimer.Elapsed       += this.ElapsedEventHandler;
            this._serverTimer.AutoReset     =  true;
            // This is false for a newly built watcher, so the timer runs only once
            // EnableRaisingEvents is set to true.
            this._serverTimer.Enabled       =  this._fileSystemWatcher.EnableRaisingEvents;
        }

        private void Uninitialize()
        {
            this._fileSystemWatcher?.Dispose();
            this._serverTimer?.Dispose();
        }

        private void FileSystemEventHandler(object sender, FileSystemEventArgs e)
        {
            this.AddChangedEvent(e);
        }

        private void ErrorEventHandler(object sender, ErrorEventArgs e)
        {
            this.OnError(e);
        }

        private void RenamedEventHandler(object sender, RenamedEventArgs e)
        {
            // Renames go into the same queue as the other kinds and keep their RenamedEventArgs,
            // so RaiseEvents can pass them to Renamed later.
            this.AddChangedEvent(e);
        }

        private void AddChangedEvent(FileSystemEventArgs e)
        {
            string extension = Path.GetExtension(e.FullPath);
            if (IsIncluded(extension) || IsAllowedFolderPath(e.FullPath))
            {
                this._events.Add(new DelayedEvent(e));
             }
        }

        private void ElapsedEventHandler(object sender, ElapsedEventArgs e)
        {
            Queue deQueue = null;

            // With AutoReset on, the timer can fire again while a sweep is still running. The
            // overlapping tick skips the sweep and passes a null queue on, which RaiseEvents
            // ignores.
            if (Monitor.TryEnter(_enterThread))
            {
                try
                {
                    deQueue = new Queue(32);

                    lock (this._events.SyncRoot)
                    {
                        DelayedEvent current;
                        bool allow;

                        for (int index1 = 0; index1 < this._events.Count; ++index1)
                        {
                            current = (DelayedEvent) this._events[index1];

                            // An entry seen for the first time is only flagged. It therefore waits
                            // at least one tick, which lets a burst of notifications for one file
                            // gather before duplicates are removed.
                            if (current.Delayed)
                            {
                                for (int index2 = index1 + 1; index2 < this._events.Count; ++index2)
                                {
                                    // Only later entries are tested, and the index steps back
                                    // after each removal. For example, Created followed by Changed
                                    // on a.txt leaves just Created.
                                    if (current.IsDuplicate(this._events[index2]))
                                    {
                                        this._events.RemoveAt(index2);
                                        --index2;
                                    }
                                }

                                allow = true;

                                // Deleted and Renamed entries skip the probe and are released on
                                // the tick after they were flagged, as are directories.
                                if (current.Args.ChangeType == WatcherChangeTypes.Created || current.Args.ChangeType == WatcherChangeTypes.Changed)
                                {
                                    FileStream stream = null;

                                    try
                                    {
                                        if (Directory.Exists(current.Args.FullPath) == false)
                                        {
                                            // FileShare.None makes the open fail while any other
                                            // handle on the file is open. A file removed in the
                                            // meantime throws FileNotFoundException, which is an
                                            // IOException, so it is retried the same way.
                                            stream = File.Open(current.Args.FullPath, FileMode.Open, FileAccess.Read, FileShare.None);
                                        }
                                    }
                                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                                    {
                                        // The limit is measured from InitTime, when the
                                        // notification was queued. At the default 100 ms interval,
                                        // 3 seconds comes to about 30 retries.
                                        var elapsed = DateTime.UtcNow.Subtract(current.InitTime);

                                        LogUtilities.LogDebug("FileSystemWatcher - IOException - file being modified '{0}'.  {1}", current.Args.FullPath, elapsed);

                                        // Check for timeout. If file is not released, just terminate retry loop.
                                        if (elapsed > TimeSpan.FromSeconds(3))
                                            LogUtilities.LogDebug("Timespan expired.");
                                        else
                                        {
                                            LogUtilities.LogDebug("Timespan not expired.");
                                            allow = false;
                                        }
                                    }
                                    finally
                                    {
                                        stream?.Close();
                                    }
                                }

                                if (allow)
                                {
                                    deQueue.Enqueue(current);
                                    // Removal shifts later entries down by one, so the index steps
                                    // back to visit the entry that moved into this slot. An entry
                                    // that is held back stays in place, so another file's event
                                    // may be raised before it.
                                    this._events.RemoveAt(index1);
                                    --index1;
                                }
                            }
                            else
                                current.Delayed = true;
                        }
                    }
                }

                finally
                {
                    Monitor.Exit(_enterThread);
                }
            }

            // This runs after Monitor.Exit, so the next tick can sweep and raise while handlers
            // from this tick are still running. Handlers can therefore run at the same time on
            // different threads.
            this.RaiseEvents(deQueue);
        }

        public int ConsolidationInterval
        {
            get
            {
                return this._consolidationInterval;
            }

            set
            {
                this._consolidationInterval = value;
                this._serverTimer.Interval = value;
            }
        }

        protected void RaiseEvents(Queue deQueue)
        {
            if (deQueue == null || deQueue.Count <= 0)
                return;

            while (deQueue.Count > 0)
            {
                DelayedEvent delayedEvent = deQueue.Dequeue() as DelayedEvent;

                // Any ChangeType other than the four cases below is dropped without raising
                // anything.
                switch (delayedEvent.Args.ChangeType)
                {
                    case WatcherChangeTypes.Changed:

                        this.OnChanged(delayedEvent.Args);
                        break;

                    case WatcherChangeTypes.Created:

                        this.OnCreated(delayedEvent.Args);
                        break;

                    case WatcherChangeTypes.Deleted:

                        this.OnDeleted(delayedEvent.Args);
                        break;

                    case WatcherChangeTypes.Renamed:

                        // Entries with ChangeType Renamed arrive through RenamedEventHandler,
                        // whose argument is a RenamedEventArgs.
                        this.OnRenamed(delayedEvent.Args as RenamedEventArgs);
                        break;
                }
            }
        }
        #endregion

        private readonly FileSystemWatcher _fileSystemWatcher;
        private readonly object _enterThread = new object();
        private readonly string[] _extensions;

        private int _consolidationInterval = 100;
        private ArrayList _events;
        private System.Timers.Timer _serverTimer;
    }
}
