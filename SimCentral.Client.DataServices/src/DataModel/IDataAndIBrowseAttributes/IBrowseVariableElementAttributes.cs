/*
 * Declares the variable-element monitor collection, which BrowseVariableElementAttributes
 * implements to keep a variable's elements in step with a browse monitor's entity changes.
 */
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Logging.Measure;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseVariableElementAttributes : IBrowseMonitorCollection<IVariable>
    {

        /// <summary>
        /// In that implementation, the CollectionChanged handler is attached before the monitor
        /// starts under the variable's Name, and it adds, removes or updates elements matched by
        /// element name.
        /// </summary>
        void SetupMonitor(IVariable variable, IBrowseMonitors dataType);
    }
}
