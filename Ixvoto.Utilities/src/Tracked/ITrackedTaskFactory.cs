using System;
using System.Threading.Tasks;

namespace Ixvoto.Utilities.Tracked
{
    /// <summary>
    /// Starts tasks and keeps count of those pending; Add and Remove track work started elsewhere.
    /// </summary>
    public interface ITrackedTaskFactory
    {
        int Add(string name = null);
        bool Remove(int modid);
        Task StartNew(Action action);
        Task<TResult> StartNew<TResult>(Func<TResult> function);
        Task<TResult> StartNew<TResult>(Func<object, TResult> function, object state);
        Task<TResult> Run<TResult>(Func<TResult> function);
        Task Run(Action action);
    }

    /// <summary>
    /// The contract under which the factory for fire-and-forget work (saves) is exported.
    /// </summary>
    public interface IFFTrackedTaskFactory : ITrackedTaskFactory
    {
    }

    /// <summary>
    /// What <see cref="AppSettingsManager"/> builds: a factory that serves under both contracts.
    /// </summary>
    public interface ITrackedTaskFactoryInternal : IFFTrackedTaskFactory
    {
    }

    /// <summary>
    /// How work is spread over tasks. Single is another name for SingleTask.
    /// </summary>
    public enum ParallelChoice
    {
        Undefined,
        SingleTask,
        MultiTask,
        ForceSequential,
        staticSomeDefer,
        dynamicSomeDefer,
        Single = SingleTask
    }

    /// <summary>
    /// Used while performance counters are off: starts the tasks the same way but counts nothing.
    /// </summary>
    public class NoOpTrackedTaskFactory : ITrackedTaskFactoryInternal
    {
        public int Add(string name = null) => 0;

        public bool Remove(int modid) => false;

        public Task StartNew(Action action) => Task.Factory.StartNew(action, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);

        public Task<TResult> StartNew<TResult>(Func<TResult> function) => Task.Factory.StartNew(function, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);

        public Task<TResult> StartNew<TResult>(Func<object, TResult> function, object state) => Task.Factory.StartNew(function, state, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);

        public Task<TResult> Run<TResult>(Func<TResult> function) => Task.Run(function);

        public Task Run(Action action) => Task.Run(action);
    }

    /// <summary>
    /// A list whose count is published as the performance counter of the same name.
    /// </summary>
    public class MonitoredCollection<T> : System.Collections.ObjectModel.Collection<T>
    {
        private readonly string counterName;

        public MonitoredCollection(string counterName)
        {
            this.counterName = counterName;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Publish();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Publish();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Publish();
        }

        private void Publish()
        {
            AppSettingsManager.PerformanceCounters.SetCounterRawValue(counterName, Count);
        }
    }

    /// <summary>
    /// A dictionary whose count is published as the performance counter of the same name.
    /// </summary>
    public class MonitoredDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
        private readonly string counterName;

        public MonitoredDictionary(string counterName)
        {
            this.counterName = counterName;
        }

        public new TValue this[TKey key]
        {
            get => base[key];
            set
            {
                base[key] = value;
                Publish();
            }
        }

        public new void Add(TKey key, TValue value)
        {
            base.Add(key, value);
            Publish();
        }

        public new bool Remove(TKey key)
        {
            var removed = base.Remove(key);
            Publish();
            return removed;
        }

        public new void Clear()
        {
            base.Clear();
            Publish();
        }

        private void Publish()
        {
            AppSettingsManager.PerformanceCounters.SetCounterRawValue(counterName, Count);
        }
    }
}
