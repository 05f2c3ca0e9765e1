/*
 * Adds subscribe and unsubscribe extension methods on the monitoring service for a binary diagram,
 * forwarding to the generic IData point calls through the internal diagram interface.
 */
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    public static class BVLEDiagramHelper
    {
        public static void SubscribeIDataForPlot(this IMonitoringService service, IBVLEDiagram diagram)
        {
            // A diagram object that does not implement IInternalBVLEDiagram throws
            // InvalidCastException here.
            service.GenericSubscribeIDataPoints((IInternalBVLEDiagram)diagram);
        }

        public static void UnsubscribeIDataForPlot(this IMonitoringService service, IBVLEDiagram diagram)
        {
            service.GenericUnsubscribeIDataPoints((IInternalBVLEDiagram)diagram);
        }
    }
}
