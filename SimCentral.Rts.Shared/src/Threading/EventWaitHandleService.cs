/*
 * Creates or opens a named auto-reset event wait handle through the injected threading factory,
 * logging access failures before rethrowing them. As a Shared MEF export, one instance serves
 * every importer in a container.
 */
using System;
using System.Composition;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.Rts.Shared.Logging;

namespace SimCentral.Rts.Shared.Threading
{
    [Export(typeof(EventWaitHandleService)), Shared]
    public class EventWaitHandleService
    {
        private readonly IThreadingFactory threadingFactory;
        private readonly LoggerUtilities loggerUtilities;

        [ImportingConstructor]
        public EventWaitHandleService(IThreadingFactory threadingFactory, LoggerUtilities loggerUtilities)
        {
            this.threadingFactory = threadingFactory;
            this.loggerUtilities = loggerUtilities;
        }

        public IEventWaitHandleWrapper CreateOrGetEventHandle(string eventName)
        {
            try
            {
                // The out flag saying whether the handle was newly created is discarded, so
                // callers cannot tell a fresh event from an existing one.
                var result = threadingFactory.CreateEventWaitHandle(false, System.Threading.EventResetMode.AutoReset, eventName, out var createdWaitHandleNew);
                return result;
            }
            catch (UnauthorizedAccessException e)
            {
                loggerUtilities.LogException(e, "Could not create EventWaitHandle");
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
    }
}
