/*
 * Lets a caller block until the subscription manager reports no pending updates. The constructor
 * starts listening for PendingUpdatesCount changes. When a change reports zero, the event is
 * signalled and stays signalled. Dispose waits for that signal for at most timeOut milliseconds
 * and then stops listening. So the monitor is created before the work it watches and disposed
 * after it.
 */
using System;
using System.ComponentModel;
using System.Threading;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.Test.API
{
    public sealed class SolverStatusMonitor : IDisposable
    {
        private readonly IDataItemAttributes dataItemAttributes;
        private readonly ManualResetEventSlim blockedEvent = new ManualResetEventSlim(false);
        private readonly int timeOut;

        public SolverStatusMonitor(ISimulation simulation, int timeOut)
        {
            dataItemAttributes = simulation.ContainerMonitoring.DataModelAttributes;
            this.timeOut = timeOut;
            dataItemAttributes.SubscriptionManager.PropertyChanged += SubscriptionManagerPropertyChanged;
        }

        public void Dispose()
        {
            // The Wait result is ignored, so Dispose returns normally after a timeout. If the
            // signal came earlier, Wait returns at once.
            blockedEvent.Wait(timeOut);
            blockedEvent.Dispose();
            dataItemAttributes.SubscriptionManager.PropertyChanged -= SubscriptionManagerPropertyChanged;
        }

        private void SubscriptionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(dataItemAttributes.SubscriptionManager.PendingUpdatesCount)
                && dataItemAttributes.SubscriptionManager.PendingUpdatesCount == 0)
                blockedEvent.Set();
        }
    }
}
