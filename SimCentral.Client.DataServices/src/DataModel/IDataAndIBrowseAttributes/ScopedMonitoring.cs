namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using Interfaces;
    using Ixvoto.Utilities.IBrowse;

    /// <summary>
    /// This object implements <see cref="IDisposable"/> and the sole reason that it does so is so that it
    /// can be wrapped in a using statement.  This by way of the constructor, monitors a sim object
    /// for the lifespan of the using block.  When the using block exits the monitor is immediately deactivated.
    /// </summary>
    /// <typeparam name="T">The type of the monitored sim object.</typeparam>
    public class ScopedMonitoring<T>
        : IDisposable
        where T : ISimObject
    {
        private readonly IMonitoringService monitoringService;
        private readonly T simObject;
        private readonly IBrowseMonitors monitor;

        public ScopedMonitoring(IMonitoringService monitoringService, T simObject, IBrowseMonitors monitor)
        {
            this.monitoringService = monitoringService;
            this.simObject = simObject;
            this.monitor = monitor;

            monitoringService.GenericSetupMonitorForObject(simObject, monitor);
        }

        public void Dispose()
        {
            // Dispose does not guard against being called twice, so disposing again sends another
            // unsubscribe.
            monitoringService.GenericUnsubscribeMonitorForObject(simObject, monitor);
        }
    }
}
