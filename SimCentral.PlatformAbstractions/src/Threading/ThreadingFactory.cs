using System;
using System.Threading;
using SimCentral.PlatformAbstractions.Interfaces.Threading;

namespace SimCentral.PlatformAbstractions.Threading
{
    /// <summary>
    /// Named kernel events on Windows. Elsewhere named events do not reach other processes, so a
    /// file-based event of the same name stands in (see <see cref="FileEventWaitHandle"/>).
    /// </summary>
    public class ThreadingFactory : IThreadingFactory
    {
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public IEventWaitHandleWrapper CreateEventWaitHandle(bool initialState, EventResetMode mode, string name, out bool createdNew)
        {
            if (IsWindows)
            {
                return new EventWaitHandleWrapper(new EventWaitHandle(initialState, mode, name, out createdNew));
            }
            return FileEventWaitHandle.Create(initialState, mode, name, out createdNew);
        }

        public bool EventWaitHandleTryOpenExisting(string name, out IEventWaitHandleWrapper eventWaitHandle)
        {
            eventWaitHandle = null;
            if (IsWindows)
            {
                if (!EventWaitHandle.TryOpenExisting(name, out var handle))
                {
                    return false;
                }
                eventWaitHandle = new EventWaitHandleWrapper(handle);
                return true;
            }
            eventWaitHandle = FileEventWaitHandle.TryOpenExisting(name);
            return eventWaitHandle != null;
        }

        private sealed class EventWaitHandleWrapper : IEventWaitHandleWrapper
        {
            private readonly EventWaitHandle handle;

            public EventWaitHandleWrapper(EventWaitHandle handle) => this.handle = handle;

            public bool Set() => handle.Set();

            public bool Reset() => handle.Reset();

            public bool WaitOne() => handle.WaitOne();

            public bool WaitOne(int millisecondsTimeout) => handle.WaitOne(millisecondsTimeout);

            public void Dispose() => handle.Dispose();
        }
    }
}
