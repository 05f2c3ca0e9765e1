/*
 * Keeps per-process Windows performance counters for one of two counter groups, gated by the
 * EnableCounters app setting. The first Increment, Decrement or Set call initializes everything in
 * one step. It picks the client or server group that lists the counter name and creates the
 * multi-instance category when needed. It then opens one instance per counter in that group, named
 * after this process, and hooks unload and unhandled-exception events. Later calls look up the
 * counter in PerformanceCountersDictionary and adjust it. Dispose, reached directly, through
 * RemoveAllCounterInstance or through those events, zeroes, removes and closes every instance and
 * unhooks the events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;

namespace Ixvoto.Utilities
{
    public class ZaldeLinPerformanceCounters : CriticalFinalizerObject, IZaldeLinPerformanceCounters, IZaldeLinPerfCounterSettings, IDisposable
    {
        /// <summary>
        /// Guards only the double-checked initialization in Initialize.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Set at the end of Dispose(bool), so later calls from the unload, unhandled-exception or
        /// explicit paths return at once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Set once after the first successful Initialize and never reset. After Dispose the
        /// dictionary stays empty, so the counter methods then throw ArgumentException instead of
        /// recreating counters.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// The whole client or server definition list chosen by the first counter name; it drives
        /// both category creation and instance creation.
        /// </summary>
        private List<string> counterList;

        internal ZaldeLinPerformanceCounters() : this(new AppSettings())
        {
        }

        /// <summary>
        /// Keyed by counter name; holds only the counters of the group chosen at initialization.
        /// </summary>
        internal Dictionary<string, PerformanceCounter> PerformanceCountersDictionary { get; } = new Dictionary<string, PerformanceCounter>();

        public ZaldeLinPerformanceCounters(IAppSettings appSettings)
        {
            this.AppSettings = appSettings;
        }

        internal IAppSettings AppSettings { get; set; }

        /// <summary>
        /// For a process named "app" with id 1234 this yields "app-1234", which gives each process
        /// its own instance in the multi-instance category.
        /// </summary>
        private static string InstanceName
        {
            get
            {
                using (var proc = Process.GetCurrentProcess())
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", proc.ProcessName, proc.Id);
                }
            }
        }

        /// <summary>
        /// Reads and writes through to AppSettings, so a change affects the very next counter call.
        /// </summary>
        public bool EnableCounters
        {
            get { return this.AppSettings.EnableCounters; }

            set { this.AppSettings.EnableCounters = value; }
        }

        /// <summary>
        /// Does nothing when disabled. The first call may throw ArgumentNullException for a null or
        /// empty name, or ArgumentException for a name in neither group. The null check below
        /// catches names outside the group picked first.
        /// </summary>
        public void IncrementCounter(string counterName)
        {
            if (this.AppSettings.EnableCounters)
            {
                this.Initialize(counterName);
                PerformanceCounter counter;
                PerformanceCountersDictionary.TryGetValue(counterName, out counter);
                if (counter == null)
                {
                    throw new ArgumentException("counter doesn't exists", "counterName");
                }

                counter.Increment();
            }
        }

        public void DecrementCounter(string counterName)
        {
            if (this.AppSettings.EnableCounters)
            {
                this.Initialize(counterName);
                PerformanceCounter counter;
                PerformanceCountersDictionary.TryGetValue(counterName, out counter);
                if (counter == null)
                {
                    throw new ArgumentException("counter doesn't exists", "counterName");
                }

                counter.Decrement();
            }
        }

        public void IncrementCounterBy(string counterName, long count)
        {
            if (this.AppSettings.EnableCounters)
            {
                this.Initialize(counterName);
                PerformanceCounter counter;
                PerformanceCountersDictionary.TryGetValue(counterName, out counter);
                if (counter == null)
                {
                    throw new ArgumentException("counter doesn't exists", "counterName");
                }

                counter.IncrementBy(count);
            }
        }

        /// <summary>
        /// Skips Initialize and does not throw: a name with no created counter is silently ignored.
        /// IncrementBy with the negated count, so a count of 3 lowers the value by 3.
        /// </summary>
        public void DecrementCounterOnFinalize(string counterName, long count)
        {
            if (this.AppSettings.EnableCounters)
            {
                if (PerformanceCountersDictionary.TryGetValue(counterName, out PerformanceCounter counter))
                {
                    counter.IncrementBy(- count);
                }
            }
        }

        public void DecrementCounterBy(string counterName, long count)
        {
            if (this.AppSettings.EnableCounters)
            {
                this.Initialize(counterName);
                PerformanceCounter counter;
                PerformanceCountersDictionary.TryGetValue(counterName, out counter);
                if (counter == null)
                {
                    throw new ArgumentException("counter doesn't exists", "counterName");
                }

                counter.IncrementBy(-count);
            }
        }

        /// <summary>
        /// Returns the value replaced, or 0 when counters are disabled.
        /// </summary>
        public long SetCounterRawValue(string counterName, long value)
        {
            long oldValue = 0;

            if (this.AppSettings.EnableCounters)
            {
                this.Initialize(counterName);
                PerformanceCounter counter;
                PerformanceCountersDictionary.TryGetValue(counterName, out counter);
                if (counter == null)
                {
                    throw new ArgumentException("counter doesn't exists", "counterName");
                }

                oldValue = counter.RawValue;
                counter.RawValue = value;
            }

            return oldValue;
        }

        /// <summary>
        /// Deletes the whole category, with every process's instances, whether or not counters are
        /// enabled.
        /// </summary>
        public void RemoveCounterCategory(string categoryName)
        {
            if (PerformanceCounterCategory.Exists(categoryName))
            {
                PerformanceCounterCategory.Delete(categoryName);
            }
        }

        /// <summary>
        /// Only disposes when counters are enabled; otherwise the call has no effect.
        /// </summary>
        public void RemoveAllCounterInstance()
        {
            if (this.AppSettings.EnableCounters)
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not read; the same cleanup runs either way. Unsubscribing all
        /// three handlers is harmless even where only one unload event was subscribed, because
        /// removing an absent delegate does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            foreach (var counter in PerformanceCountersDictionary.Values)
            {
                counter.RawValue = 0;
                counter.RemoveInstance();
                counter.Close();
            }

            PerformanceCountersDictionary.Clear();

            AppDomain.CurrentDomain.ProcessExit -= this.OnApplicationUnload;
            AppDomain.CurrentDomain.DomainUnload -= this.OnApplicationUnload;
            AppDomain.CurrentDomain.UnhandledException -= this.CurrentDomainUnhandledException;

            this.disposed = true;
        }

        /// <summary>
        /// Checks initialized before and again inside the lock, so only the first thread builds the
        /// counters and later calls skip the lock.
        /// </summary>
        private void Initialize(string counterName)
        {
            if (string.IsNullOrEmpty(counterName))
            {
                throw new ArgumentNullException("counterName");
            }

            if (!this.initialized)
            {
                lock (this.syncRoot)
                {
                    if (!this.initialized)
                    {
                        this.GetCategoryAndDescription(counterName, out string groupName, out string description);

                        // When no reinstall is needed, the existing category is reused and only
                        // this process's instances are created.
                        if (IsReinstallRequired(groupName, this.counterList))
                        {
                            this.SetupCounters(groupName, description);
                        }

                        this.CreateCounterInstances(groupName);

                        this.RegisterEvents();
                        this.initialized = true;
                    }
                }
            }
        }

        private void CreateCounterInstances(string groupName)
        {
            foreach (var item in this.counterList)
            {
                // Each instance is writable (readOnly false) and starts at zero.
                PerformanceCountersDictionary[item] = new PerformanceCounter(groupName, item, InstanceName, false)
                {
                    RawValue = 0
                };
            }
        }

        /// <summary>
        /// A missing category always needs creating. An existing one is rebuilt only when no
        /// process has instances in it and some listed counter is not installed. For example, with
        /// the list {A, B}, installed {A} and no instances, the intersection count 1 differs from
        /// 2, so it returns true.
        /// </summary>
        private static bool IsReinstallRequired(string groupName, List<string> counterList)
        {
            if (PerformanceCounterCategory.Exists(groupName))
            {
                var counterCategory = new PerformanceCounterCategory(groupName);
                return counterCategory.GetInstanceNames().Length == 0 && IsCounterListUpdated(counterList, counterCategory);
            }

            return true;
        }

        private static bool IsCounterListUpdated(List<string> counterList, PerformanceCounterCategory counterCategory)
        {
            try
            {
                // Any failure reading the installed counters is treated as "not updated", so no
                // rebuild happens.
                return counterList.Intersect(GetInstalledCounters(counterCategory)).Count() != counterList.Count;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static IEnumerable<string> GetInstalledCounters(PerformanceCounterCategory counterCategory)
        {
            return counterCategory.GetCounters().Select(c => c.CounterName);
        }

        private void SetupCounters(string groupName, string description)
        {
            this.SetupCounters(groupName, description, this.counterList);
        }

        /// <summary>
        /// The category is deleted first because PerformanceCounterCategory.Create fails when the
        /// category already exists.
        /// </summary>
        private void SetupCounters(string groupName, string description, IEnumerable<string> counters)
        {
            this.RemoveCounterCategory(groupName);

            CounterCreationDataCollection counterCreationCollection = new CounterCreationDataCollection();
            foreach (var counter in counters)
            {
                CounterCreationData counterData = new CounterCreationData
                {
                    CounterType = PerformanceCounterType.NumberOfItems64,
                    CounterName = counter
                };

                counterCreationCollection.Add(counterData);
            }

            PerformanceCounterCategory.Create(
                groupName,
                description,
                PerformanceCounterCategoryType.MultiInstance,
                counterCreationCollection);
        }

        private void GetCategoryAndDescription(string counterName, out string groupName, out string description)
        {
            // The client list is checked first, so a name present in both lists resolves to the
            // client group.
            if (PerformanceCounterDefinitions.ClientCounters.Contains(counterName))
            {
                this.counterList = PerformanceCounterDefinitions.ClientCounters;
                groupName = "ZaldeLinClientCounters";
                description = "SimCentral client counters.";
            }
            else if (PerformanceCounterDefinitions.ServerCounters.Contains(counterName))
            {
                this.counterList = PerformanceCounterDefinitions.ServerCounters;
                groupName = "ZaldeLinServerCounters";
                description = "SimCentral server counters.";
            }
            else
            {
                throw new ArgumentException("counter doesn't exists", nameof(counterName));
            }
        }

        private void RegisterEvents()
        {
            // Exit cleanup uses ProcessExit in the default domain and DomainUnload in any other
            // domain.
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                AppDomain.CurrentDomain.ProcessExit += this.OnApplicationUnload;
            }
            else
            {
                AppDomain.CurrentDomain.DomainUnload += this.OnApplicationUnload;
            }

            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomainUnhandledException;
        }

        /// <summary>
        /// Removes this process's instances even when the process ends through an unhandled
        /// exception.
        /// </summary>
        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            this.Dispose();
        }

        private void OnApplicationUnload(object sender, EventArgs e)
        {
            this.Dispose();
        }
    }
}
