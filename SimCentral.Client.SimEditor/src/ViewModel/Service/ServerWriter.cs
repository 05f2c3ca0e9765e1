/*
 * Collects graphical item messages for the flowsheet, keeping one pending message per graphical
 * object in the order the objects were first queued, and sends them together as one unit of work.
 * Queue stores or replaces an object's message under the lock and moves the idle deadline back.
 * Only the first Queue while no loop runs starts WriteWhenIdle on the thread pool. That loop waits
 * through GetNextWriteTask until nothing has been queued for IdlePeriod, then Flush takes and
 * clears the queue outside the lock and hands the batch to the flowsheet. Dispose sends what is
 * pending, then makes later queuing a no-op.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// Collects the editor's graphical changes, one dirty item per graphical object (the latest
    /// state, with the styles queued before it), and sends them to the server as one unit of work
    /// of the flowsheet once the queue has been idle for <see cref="IdlePeriod"/>, or at once on
    /// <see cref="Flush"/>.
    /// </summary>
    internal sealed class ServerWriter : IServerWriter
    {
        /// <summary>
        /// Example: changes queued at 0 ms and 150 ms are written no earlier than 350 ms, because
        /// each change moves the deadline back.
        /// </summary>
        internal static readonly TimeSpan IdlePeriod = TimeSpan.FromMilliseconds(200);

        private readonly object sync = new object();
        private readonly ISimObject flowsheet;
        private readonly IItemMsgGeneratorForGraphicalUpdates generator;
        /// <summary>
        /// A re-queued object keeps its first place here, and Flush sends the messages in this
        /// order.
        /// </summary>
        private readonly List<IGraphicalObject> order = new List<IGraphicalObject>();
        private readonly Dictionary<IGraphicalObject, ItemMsg> queued = new Dictionary<IGraphicalObject, ItemMsg>();
        private DateTime lastQueued;
        private bool writing;
        private bool disposed;

        public ServerWriter(ISimObject flowsheet, IItemMsgGeneratorForGraphicalUpdates generator)
        {
            flowsheet.ThrowIfNullArgument(nameof(flowsheet));
            generator.ThrowIfNullArgument(nameof(generator));
            this.flowsheet = flowsheet;
            this.generator = generator;
        }

        public Task QueueModelForGraphicalChange(IGraphicalObject modifiedModel)
        {
            return Queue(modifiedModel, generator.GetItemMessages(modifiedModel));
        }

        public Task QueueModelForGraphicalChange(IGraphicalObject modifiedModel, string styleName, string styleValue)
        {
            // The style goes with this change only; a style the object holds under that name stays.
            var styles = modifiedModel.GraphicStylePair;
            var held = styles.TryGetValue(styleName, out var heldValue);
            styles[styleName] = styleValue;
            try
            {
                // The message is built while the temporary style is set, so it carries it; the
                // finally restores the held value even if building throws.
                return Queue(modifiedModel, generator.GetItemMessages(modifiedModel));
            }
            finally
            {
                if (held)
                {
                    styles[styleName] = heldValue;
                }
                else
                {
                    styles.Remove(styleName);
                }
            }
        }

        private Task Queue(IGraphicalObject model, ItemMsg item)
        {
            lock (sync)
            {
                if (disposed)
                {
                    return Task.CompletedTask;
                }

                if (queued.TryGetValue(model, out var earlier))
                {
                    // Styles queued earlier still go with the object's latest state.
                    foreach (var style in earlier.Strings ?? new Dictionary<string, string>())
                    {
                        // Keys already in the new message win, so an earlier style only fills
                        // names the latest state lacks; a null Strings takes none of them.
                        if (item.Strings != null && !item.Strings.ContainsKey(style.Key))
                        {
                            item.Strings[style.Key] = style.Value;
                        }
                    }
                }
                else
                {
                    order.Add(model);
                }

                queued[model] = item;
                lastQueued = DateTime.UtcNow;
                // A running loop will send this item, so only the call that starts the loop
                // returns its task; later callers get a completed task.
                if (writing)
                {
                    return Task.CompletedTask;
                }

                writing = true;
            }

            return Task.Run(WriteWhenIdle);
        }

        private async Task WriteWhenIdle()
        {
            while (await GetNextWriteTask().ConfigureAwait(false))
            {
                await Flush().ConfigureAwait(false);
            }
        }

        public async Task<bool> GetNextWriteTask()
        {
            while (true)
            {
                TimeSpan wait;
                lock (sync)
                {
                    if (queued.Count == 0 || disposed)
                    {
                        // This is cleared under the lock Queue checks, so any item queued
                        // afterwards starts a new loop.
                        writing = false;
                        return false;
                    }

                    // Example: with the last change queued 120 ms ago, wait is 80 ms; after the
                    // delay the loop checks again, since newer changes may have moved the
                    // deadline.
                    wait = lastQueued + IdlePeriod - DateTime.UtcNow;
                    if (wait <= TimeSpan.Zero)
                    {
                        return true;
                    }
                }

                await Task.Delay(wait).ConfigureAwait(false);
            }
        }

        public Task Flush()
        {
            ItemMsg[] items;
            lock (sync)
            {
                // Every object in order has exactly one entry in queued, since both are changed
                // together under the lock.
                items = order.Select(model => queued[model]).ToArray();
                order.Clear();
                queued.Clear();
            }

            return items.Length == 0 ? Task.CompletedTask : flowsheet.RequestServerUpdate(flowsheet.CreateUow(items));
        }

        public void Dispose()
        {
            // What the user changed last still reaches the server.
            Flush();
            lock (sync)
            {
                // After this, Queue drops new changes and a running loop ends at its next check.
                disposed = true;
            }
        }
    }
}
