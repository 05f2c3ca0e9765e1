/*
 * Declares the service that starts and stops monitoring for models, flowsheets, equation keywords,
 * simulation templates and UoM slates. Most setup methods have a matching unsubscribe call that
 * takes the same object. The generic members accept only IContainerObject or IDataPointsEntity
 * types.
 */
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System;
using static Ixvoto.Utilities.Entities.BrowseFilters;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IMonitoringService
    {

        /// <summary>
        /// Paired with GenericUnsubscribeMonitorForObject, which takes the same container and
        /// monitor kind.
        /// </summary>
        void GenericSetupMonitorForObject<T>(T containerObject, IBrowseMonitors browseMonitor) where T : IContainerObject;

        /// <summary>
        /// Paired with GenericUnsubscribeIDataPoints. Any IDataPointsEntity qualifies, including
        /// IInternalPlot.
        /// </summary>
        void GenericSubscribeIDataPoints<T>(T entity) where T : IDataPointsEntity;

        void GenericUnsubscribeIDataPoints<T>(T entity) where T : IDataPointsEntity;

        void GenericUnsubscribeMonitorForObject<T>(T containerObject, IBrowseMonitors browseMonitor) where T : IContainerObject;

        /// <summary>
        /// Monitors children by default and leaves sub-models out unless includeSubModel is true.
        /// The bool result reports how the setup went.
        /// </summary>
        bool SetupMonitorForModel(IModel model, IBrowseMonitors dataType = IBrowseMonitors.Children, bool includeSubModel = false);

        void UnsubscribeIBrowse(IModel model, IBrowseMonitors type = IBrowseMonitors.Children);

        void SetupEquationElementKeywordMonitor(IEquationElement equationElement);

        void SetupEquationKeywordMonitor(ISimObject simObject);

        void SetupIDataForModel(IModel model);

        void SetupMonitorForMainFlowSheet(IFlowsheet flowsheet, Filter[] filters);

        /// <summary>
        /// Takes one filter and an enabled flag, unlike SetupMonitorForMainFlowSheet, which takes a
        /// whole filter array.
        /// </summary>
        void UpdateMonitorIfRunning(IFlowsheet flowsheet, Filter filter, bool isEnabled);

        void SetupMonitorForSimulationTemplates(SimulationTemplates simulationTemplates);

        /// <summary>Monitors a repository or an open simulation's UoM slate.</summary>
        void SetupMonitorForUomSlate(IUomSlate slate);

        void UnsubscribeForUomSlate(IUomSlate openUomSlate);
    }
}
