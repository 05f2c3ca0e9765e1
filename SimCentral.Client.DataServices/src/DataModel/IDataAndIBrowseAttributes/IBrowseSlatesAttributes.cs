/*
 * Declares a slate handler on top of the ISimulation type attributes; its one added member
 * receives a collection change for a given slate and monitor type.
 */
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseSlatesAttributes : IBrowseTypeAttributes<ISimulation>
    {

        /// <summary>
        /// e holds the change's Action together with its new or old items.
        /// </summary>
        void EntitiesCollectionChanged(IBrowseMonitors monitorType, IUomSlate slate, NotifyCollectionChangedEventArgs e);
    }
}
