using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Process-wide events, and a null-safe way to raise any event.
    /// </summary>
    public static class GlobalEvents
    {
        /// <summary>
        /// Raised when a dynamic simulation is reverted to an earlier revision.
        /// </summary>
        public static event EventHandler<DynamicResetRevisionEventArg> DynamicRevert;

        public static void OnDynamicRevert(object sender, long revertRevision)
        {
            FireEvent(DynamicRevert, sender, new DynamicResetRevisionEventArg(revertRevision));
        }

        public static void FireEvent(EventHandler handler, object sender, EventArgs e)
        {
            handler?.Invoke(sender, e);
        }

        public static void FireEvent<T>(EventHandler<T> handler, object sender, T e)
        {
            handler?.Invoke(sender, e);
        }
    }

    public class DynamicResetRevisionEventArg : EventArgs
    {
        public DynamicResetRevisionEventArg(long revision)
        {
            Revision = revision;
        }

        public long Revision { get; }
    }
}
