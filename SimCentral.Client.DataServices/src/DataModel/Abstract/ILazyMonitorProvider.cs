/*
 * Declares a provider that hands out a monitored object through Resolve, reports an instantiation
 * flag and clears references tied to a given simulation.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    public interface ILazyMonitorProvider
    {
        bool IsInstantiated { get; }

        void CleanReferences(ISimulation simulation);

        IMonitoredObject Resolve();
    }
}
