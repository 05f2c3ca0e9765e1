/*
 * Presents a simulation model to the table as a dynamic object. Member names resolve to providers
 * for the model's submodels, variables, parameters and connectors, to array-submodel providers, or
 * to the model's own "$"-prefixed properties. Providers are cached by member name. When a change
 * arrives for an array element, the cached entry for the whole array is removed. Construction
 * starts value monitoring for the model and registers its four child collections with the base
 * class, and Dispose reverses both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;

namespace SimCentral.Client.SimEditor.Table.ValueProviders
{
    public class ModelValueProvider : DynamicNotificationObject
    {
        /// <summary>
        /// The same monitor kind is used to set up monitoring and to unsubscribe it in Dispose.
        /// </summary>
        private const IBrowseMonitors PreferedMonitor = IBrowseMonitors.Value;

        private IMonitoringService monitoringService;

        /// <summary>
        /// Accessors for the model's own properties are keyed with a "$" prefix, so "$Description"
        /// stays apart from a child that happens to be named Description.
        /// </summary>
        private readonly Dictionary<string, Func<object>> modelProperties;
        private IUomController uomController;

        public ModelValueProvider(IMonitoringService monitoringService, IModel currentSimObject, IUomController uomController) : base(currentSimObject)
        {
            monitoringService.ThrowIfNullArgument("monitoringService");
            currentSimObject.ThrowIfNullArgument("currentModel");
            uomController.ThrowIfNullArgument("uomController");
            this.uomController = uomController;
            this.monitoringService = monitoringService;

            monitoringService.SetupMonitorForModel(currentSimObject, PreferedMonitor, true);

            // propagate
            modelProperties = new Dictionary<string, Func<object>>();

            RegisterProperty("Description", () => this.CurrentSimObject.Description);
            RegisterProperty("FullModelType",
                () => this.CurrentSimObject.FullModelType.ExtractFields(ExtractInformation.Field.TypeOnly));

            // Dispose unregisters these four collections in the reverse order.
            this.RegisterCollectionMonitoring(currentSimObject.Submodels);
            this.RegisterCollectionMonitoring(currentSimObject.Variables);
            this.RegisterCollectionMonitoring(currentSimObject.Parameters);
            this.RegisterCollectionMonitoring(currentSimObject.Connectors);
        }


        private void RegisterProperty(string propertyName, Func<string> propertyAccessor)
        {
            modelProperties["$" + propertyName] = propertyAccessor;
            // The weak event manager listens only for this property name. ModelPropertyChanged
            // then raises the change again under the "$" key used for lookups.
            PropertyChangedEventManager.AddHandler(this.CurrentSimObject, ModelPropertyChanged, propertyName);
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            OnPropertyChanged("$" + args.PropertyName);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // short circuit
            if (GetFromCache(binder.Name, out result))
                return true;

            // Model properties are evaluated on every access and are not stored in the cache, so
            // they reflect the current value of the model.
            if (modelProperties.TryGetValue(binder.Name, out var propertyAccessor))
            {
                result = propertyAccessor();
                return true;
            }

            // get model
            Cache[binder.Name] = null;
            // A null entry is stored under the name before the searches. A successful search
            // overwrites it, and when nothing matches the null entry stays. The order sets
            // precedence: a name that exists both as a submodel and as a variable resolves to the
            // submodel.
            if (GetModelValueProvider(binder, out result))
                return true;

            // or get Variable
            if (GetVariableValueProvider(binder, out result))
                return true;

            // or get parameter
            if (GetParameterValueProvider(binder, out result))
                return true;

            // or get connector
            if (GetConnectorValueProvider(binder, out result))
                return true;

            // or get Array  sub model
            if (GetArraySubModelProvider(binder, out result))
                return true;

            // or give up and send empty
            result = null;
            return false;
        }

        protected override void RemoveAndInvalidateCache(ISimObject simObject)
        {
            // Array elements carry names like "Tray[2]". A change to one of them removes the
            // provider cached for "Tray", or, if none is cached, raises a change for "Tray" so
            // that bindings query it again.
            var arrayIndex = simObject.Name.IndexOf('[');
            if (arrayIndex != -1)
            {
                var firstPart = simObject.Name.Substring(0, arrayIndex);
                if (Cache.ContainsKey(firstPart))
                {
                    // The matching entry is located with a case-insensitive comparison.
                    ForceCacheRemoval(Cache.First(a => a.Key.Equals(firstPart, StringComparison.OrdinalIgnoreCase)));
                }
                else
                {
                    OnPropertyChanged(firstPart);
                }
            }
            else
            {
                // Objects without brackets in their name use the normal per-name invalidation.
                base.RemoveAndInvalidateCache(simObject);
            }
        }

        private bool GetParameterValueProvider(GetMemberBinder binder, out object result)
        {
            // Note: this model could also be a boundary submodel
            var parameter = ((IModel)this.CurrentSimObject).Parameters.GetSimObject(binder.Name);
            if (parameter != null)
            {
                result = Cache[binder.Name] = new ParameterValueProvider(parameter, monitoringService, uomController);
                return true;
            }

            result = null;
            return false;
        }

        private bool GetVariableValueProvider(GetMemberBinder binder, out object result)
        {
            // Note: this model could also be a boundary submodel
            var variable = ((IModel)this.CurrentSimObject).Variables.GetSimObject(binder.Name);
            if (variable != null)
            {
                result = Cache[binder.Name] = new VariableValueProvider(variable, monitoringService, uomController);
                return true;
            }

            result = null;
            return false;
        }

        private bool GetModelValueProvider(GetMemberBinder binder, out object result)
        {
            // Note: this model could also be a boundary submodel
            var subModel = ((IModel)this.CurrentSimObject).Submodels.GetSimObject(binder.Name);
            if (subModel != null)
            {
                result = Cache[binder.Name] = new ModelValueProvider(monitoringService, subModel, uomController);
                return true;
            }

            result = null;
            return false;
        }

        private bool GetArraySubModelProvider(GetMemberBinder binder, out object result)
        {
            var hasValue = GetFromCache(binder.Name, out result);
            if (hasValue)
                return true;

            // Check if any submodels start with this name
            var subModelPrefix = binder.Name + "[";
            // A submodel whose name starts with the member name plus "[", ignoring case, marks the
            // member as an array. For example, "Tray" matches "Tray[1]" but not "TrayA".
            if (((IModel)this.CurrentSimObject).Submodels.Any(a => a.Name.StartsWith(subModelPrefix, StringComparison.OrdinalIgnoreCase)))
            {
                result = Cache[binder.Name] = new ArraySubModelProvider(monitoringService, (IModel)this.CurrentSimObject, binder.Name, uomController);
                return true;
            }

            result = null;
            return false;
        }

        private bool GetConnectorValueProvider(GetMemberBinder binder, out object result)
        {
            // Note: this model could also be a boundary submodel
            var connector = ((IModel)this.CurrentSimObject).Connectors.GetSimObject(binder.Name);
            if (connector != null)
            {
                // The connector is resolved to a model and wrapped in a full ModelValueProvider,
                // so that model's children become reachable as further members.
                result = Cache[binder.Name] = new ModelValueProvider(monitoringService, connector.Resolve(), uomController);
                return true;
            }

            result = null;
            return false;
        }

        public override void Dispose()
        {
            // When the model reference is already null, nothing is released, including the base
            // disposal. Otherwise collection monitoring and the value monitor from the constructor
            // are torn down before base.Dispose runs.
            if (this.CurrentSimObject != null)
            {
                var currentModel = (IModel)this.CurrentSimObject;
                
                this.UnregisterCollectionMonitoring(currentModel.Connectors);
                this.UnregisterCollectionMonitoring(currentModel.Parameters);
                this.UnregisterCollectionMonitoring(currentModel.Variables);
                this.UnregisterCollectionMonitoring(currentModel.Submodels);
                monitoringService.UnsubscribeIBrowse(currentModel, PreferedMonitor);
                monitoringService = null;
                uomController = null;
                base.Dispose();
            }
        }
    }
}
