using System.Threading;

namespace SimCentral.PlatformAbstractions.Interfaces.Threading
{
    /// <summary>
    /// Named events that other processes of the same user can open, set and wait on.
    /// </summary>
    public interface IThreadingFactory
    {
        IEventWaitHandleWrapper CreateEventWaitHandle(bool initialState, EventResetMode mode, string name, out bool createdNew);

        bool EventWaitHandleTryOpenExisting(string name, out IEventWaitHandleWrapper eventWaitHandle);
    }
}
