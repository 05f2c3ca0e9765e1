using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Holds the handler's target only weakly, so subscribing does not keep the subscriber alive. A
    /// static handler has no target and counts as always alive.
    /// </summary>
    public class WeakDelegate<TDelegate> : IEquatable<TDelegate>
    {
        private readonly WeakReference targetReference;
        private readonly MethodInfo method;

        public WeakDelegate(Delegate realDelegate)
        {
            targetReference = realDelegate.Target != null ? new WeakReference(realDelegate.Target) : null;
            method = realDelegate.Method;
        }

        /// <summary>
        /// A null reference means a static method, which can never be collected.
        /// </summary>
        public bool IsAlive => targetReference == null || targetReference.IsAlive;

        /// <summary>
        /// Matches on the same target instance and the same method. A collected target reads as
        /// null, so it only matches another delegate with a null target.
        /// </summary>
        public bool Equals(TDelegate other)
        {
            var otherDelegate = other as Delegate;
            return otherDelegate != null &&
                otherDelegate.Target == targetReference?.Target &&
                otherDelegate.Method.Equals(method);
        }

        /// <summary>
        /// Calls the method by reflection. If the target has just been collected, the call is
        /// skipped.
        /// </summary>
        internal void Invoke(params object[] args)
        {
            var target = targetReference?.Target;
            if (targetReference != null && target == null)
            {
                return;
            }
            method.Invoke(target, args);
        }
    }

    /// <summary>
    /// Generates an event based on a delegate type that does not prevent garbage collection of event handlers
    /// May be used in place of .NET events, where events are removed, or on serializable objects, where .NET events are removed
    /// </summary>
    /// <typeparam name="TEventHandler">delegate type</typeparam>
    public class WeakEvent<TEventHandler>
    {
        private readonly List<WeakDelegate<TEventHandler>> handlers;

        public WeakEvent()
        {
            handlers = new List<WeakDelegate<TEventHandler>>();
        }

        /// <summary>
        /// handler must be a delegate. Adding the same handler twice registers it twice.
        /// </summary>
        public virtual void AddHandler(TEventHandler handler)
        {
            var asDelegate = handler as Delegate;
            handlers.Add(new WeakDelegate<TEventHandler>(asDelegate));
        }

        public virtual void RemoveHandler(TEventHandler handler)
        {
            // Removes every entry equal to handler, and also prunes any entries whose targets have
            // died.
            handlers.RemoveAll(wd => !wd.IsAlive || wd.Equals(handler));
        }

        public virtual void Raise(object sender, EventArgs e)
        {
            // Iterates over a copy, so handlers may add or remove subscriptions during Raise, and
            // dead entries can be removed mid-loop.
            foreach (var weakDelegate in handlers.ToArray())
            {
                if (weakDelegate.IsAlive)
                {
                    // Arguments are passed as (sender, e), so the delegate type must accept
                    // exactly that pair.
                    weakDelegate.Invoke(sender, e);
                }
                else
                {
                    handlers.Remove(weakDelegate);
                }
            }
        }

        /// <summary>
        /// The count can include entries whose targets have died but have not yet been pruned.
        /// </summary>
        public int GetHandlersCount() { return handlers.Count; }
        public bool HasHandler => handlers.Count > 0;
    }
}
