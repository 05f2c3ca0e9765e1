using System;

namespace SimCentral.PlatformAbstractions.Interfaces.Threading
{
    public interface IEventWaitHandleWrapper : IDisposable
    {
        bool Set();

        bool Reset();

        bool WaitOne();

        bool WaitOne(int millisecondsTimeout);
    }
}
