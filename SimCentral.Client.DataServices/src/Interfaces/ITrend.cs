/*
 * Describes a time trend plot: an IPlot that holds a collection of trend time series and a time
 * span, tick format and interval for its axis. It also has calls to read history points, clear
 * data and reset the time stamp. A series comes in either by being created from typed value maps
 * or by being added for a variable key.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITrend : IPlot
    {

        void ReadHistoryDataPoints();

        void ReadHistoryDataPoints(bool timeSeriesAdd);

        CommonConstants.TrendTickFormat TickFormat { get; set; }

        double TimeSpan { get; set; }

        /// <summary>
        /// Observable, so views are told as series are added or removed.
        /// </summary>
        ObservableCollection<ITrendTimeSeries> TrendTimeSeriesCollection { get; }

        int Interval { get; set; }

        string TimeDisplayUnit { get; set; }

        double ExcelTimeInterval { get; set; }

        void ClearTrendData();

        void ResetTimeStamp();

        /// <summary>
        /// Takes separate name-keyed maps of doubles, integers and strings, and returns a success
        /// flag.
        /// </summary>
        bool CreateTrendTimeSeries(string newObjectType, string trendType, Dictionary<string, double> doubles, Dictionary<string, int> integers, Dictionary<string, string> strings);

        /// <summary>
        /// Adds a series of the variable to the trend; false when the trend already has it.
        /// </summary>
        bool AddTrendTimeSeries(string variablePrimaryKey);
    }
}
