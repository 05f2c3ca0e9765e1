/*
 * Describes one plotted series of a trend. It names the variable it shows through a string primary
 * key plus model-object and reference ids, and the units it displays in, with a flag for units
 * chosen by the user.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITrendTimeSeries : IPlotPointSeries
    {

        /// <summary>
        /// DisplayUnit and SimObjectDisplayUnit are two separate settable units.
        /// </summary>
        string DisplayUnit { get; set; }

        bool IsUnitsSetByUser { get; set; }

        long ModelObjectKey { get; set; }

        void PreDelete();

        bool RequestDeleteItemFromCollection();

        long ReferenceKey { get; set; }

        string ReferencesType { get; set; }

        void RegisterPropertiesForIData();

        string SimObjectDisplayUnit { get; set; }

        /// <summary>
        /// Takes a new simulation name, while VariableElement and VariableName are read-only.
        /// </summary>
        void UpdateVariableKey(string newSimName);

        string VariablePrimaryKey { get; set; }

        string VariableElement { get; }

        string VariableName { get; }
    }
}
