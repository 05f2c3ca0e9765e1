/*
 * Base for view models that tracks how many instances of each concrete type are alive.
 * Construction increments a per-type counter, finalization decrements it, and LogViewModelCounts
 * reports what remains after a collection. It also supplies IDataErrorInfo for the Name column and
 * a name-change check.
 */
using System;
using System.ComponentModel;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Special;

namespace Ixvoto.Utilities.ViewModel
{
    public abstract partial class IxvotoViewModelBase : NotificationObjectMapper, IDataErrorInfo
    {
        protected IxvotoViewModelBase() : this(ViewModelInstanceCounterSingleton)
        {
        }

        protected IxvotoViewModelBase(IDictionaryCounter<Type> viewModelInstanceCounter)
        {
            this.viewModelInstanceCounter = viewModelInstanceCounter;

            int instanceCount;
            // A counting failure is logged and construction still completes, with 0 recorded as
            // the instance count.
            try
            {
                Type type = GetType();
                instanceCount = viewModelInstanceCounter.Increment(type);
            }
            catch (Exception exception)
            {
                instanceCount = 0;
                LogUtilities.WriteLine("A failure occurred in IxvotoViewModelBase() while counting subclass instances.");
                LogUtilities.WriteLine(exception);
            }

            DiagnosticUtilities.LogConstruction(GetType(), instanceCount);
        }

        /// <summary>
        /// This runs on the finalizer thread, so the counter must tolerate concurrent access.
        /// Exceptions are caught because one escaping a finalizer would end the process.
        /// </summary>
        ~IxvotoViewModelBase()
        {
            try
            {
                AssertUtilities.IsTrue(viewModelInstanceCounter.Decrement(GetType()) >= 0);
            }
            catch (Exception exception)
            {
                LogUtilities.WriteLine("A failure occurred in IxvotoViewModelBase() while counting subclass instances.");
                LogUtilities.WriteLine(exception);
            }
        }

        /// <summary>
        /// A collection is requested first so that unreachable instances can be finalized and drop
        /// out of the counts. Only the shared counter is logged, not counters passed in by callers.
        /// </summary>
        public static void LogViewModelCounts()
        {
            LogUtilities.WriteLine("GC.Collect()");
            GarbageCollectionSupport.Collect();

            LogUtilities.WriteLine("The following view models remain in memory:");
            ViewModelInstanceCounterSingleton.LogCounts();
        }

        public virtual void CleanUp()
        {
        }

        protected static bool NameCanBeChanged(string newModelName, string oldModelName)
        {
            // Returns true only for a non-blank new name that differs under ordinal,
            // case-sensitive comparison. For example, "Pump" to "pump" is allowed, but "Pump" to "
            // " is not.
            return !string.IsNullOrWhiteSpace(newModelName) && !oldModelName.Equals(newModelName, StringComparison.Ordinal);
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Only the Name column reports an error, and it returns the whole-object Error text.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    return Error;
                }
                return null;
            }
        }

        public virtual string Error { get; set; }

        #endregion IDataErrorInfo Members

        private readonly IDictionaryCounter<Type> viewModelInstanceCounter;
        private static readonly IDictionaryCounter<Type> ViewModelInstanceCounterSingleton = new ConcurrentDictionaryCounter<Type>();
    }
}
