/*
 * Declares the model-level handler that reacts to collection changes on models and exposes the
 * flowsheet and sub-model handlers beneath it. It sets up data subscriptions and monitors for a
 * model per monitor type, with sub-models optionally included, and attaches an internal monitor.
 * It also applies parsed entities to add, update or remove a model's child objects.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    internal interface IBrowseModelAttributes : IBrowseCollectionAttributes<IModel>
    {
        IBrowseFlowsheetAttributes BrowseFlowsheetAttributes { get; }

        IBrowseSubModelAttributes BrowseSubModelAttributes { get; }

        void SetupIDataForModel(IModel model, IBrowseMonitors monitorType);

        void SetupMonitorForModel(IMonitoringService monitoringService, IModel model, IBrowseMonitors datatype, bool includeSubModel);

        void SetupIBrowseMonitor(IInternalMonitor viewModelMonitor, IModel model, IBrowseMonitors dataType);

        void UpdateObject(IModel model, EntityParser entityParser);

        void RemoveObject(IModel parentModel, EntityParser entityParser);

        /// <summary>
        /// Unlike the generic type handler's AddObject, this one takes a previous type string and
        /// returns a string.
        /// </summary>
        string AddObject(IModel parentModel, EntityParser entityParser, string previousType);
    }
}
