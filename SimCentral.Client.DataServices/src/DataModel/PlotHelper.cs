/*
 * PlotHelper provides extension methods that cast an IPlot to IInternalPlot and hand it to the
 * monitoring service's generic subscribe or unsubscribe.
 */
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public static class PlotHelper
    {
        public static void SubscribeIDataForPlot(this IMonitoringService service, IPlot plot)
        {
            // The cast throws InvalidCastException if the plot does not implement IInternalPlot.
            service.GenericSubscribeIDataPoints((IInternalPlot)plot);
        }
        public static void UnsubscribeIDataForPlot(this IMonitoringService service, IPlot plot)
        {
            service.GenericUnsubscribeIDataPoints((IInternalPlot)plot);
        }


    }
}
