using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.ViewModel.Parameters;

namespace SimCentral.Client.SimEditor.Table.ValueProviders
{
    /// <summary>
    ///     Provides the IBrowse value for the table parameter
    /// </summary>
    public class ParameterValueProvider : DynamicNotificationObject
    {
        /// <summary>
        /// Only the internal-value monitor is set up, and Dispose removes that same monitor, so
        /// both sides must keep using this constant.
        /// </summary>
        private const IBrowseMonitors PreferredMonitor = IBrowseMonitors.InternalValueMonitor;
        private IMonitoringService monitoringService;
        private IUomController uomController;
        private IParameter parameter;
        /// <summary>
        /// Parameters whose server type is one of these names are shown but never written back from
        /// the table.
        /// </summary>
        private readonly string[] invalidParameterReference = { "Fluid Type", "Enumeration", "Curve Type", "Model Type" };

        /// <summary>
        ///     Registers to the Parameter events
        /// </summary>
        public ParameterValueProvider(IParameter parameter, IMonitoringService monitoringService, IUomController uomController) : base(parameter)
        {
            parameter.ThrowIfNullArgument(nameof(parameter));
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));
            uomController.ThrowIfNullArgument(nameof(uomController));

            this.monitoringService = monitoringService;
            this.uomController = uomController;
            this.parameter = parameter;

            // A new handler instance is created on every call to ParameterOnPropertyChanged, so
            // Dispose detaches a different delegate from the one attached here.
            parameter.PropertyChanged += ParameterOnPropertyChanged();

            monitoringService.GenericSubscribeIDataPoints(parameter);

            // Only array parameters get element tracking and a monitor; Dispose checks IsScalar
            // again to undo exactly these steps.
            if (!parameter.IsScalar)
            {
                // Changes to the element list raise the indexer change so that bindings to element
                // columns refresh.
                parameter.ParameterElements.CollectionChanged += RaiseIndexerChanged;
                monitoringService.GenericSetupMonitorForObject(parameter, PreferredMonitor);
            }

            this.uomController.UomChanged += UomControllerUomChanged;
        }

        /// <summary>
        ///     Returns the event handler that will handle the PropertyChanged event of the <see cref="IParameter"/>
        /// </summary>
        /// <returns><see cref="EventHandler"/> that handles the PropertyChanged event of the <see cref="IParameter"/></returns>
        private PropertyChangedEventHandler ParameterOnPropertyChanged()
        {
            // Value, scalar state, internal unit and server type all change the displayed text, so
            // each of them re-raises Value.
            return (_, arg) =>
            {
                switch (arg.PropertyName)
                {
                    case nameof(IParameter.Value):
                    case nameof(IParameter.IsScalar):
                    case nameof(IParameter.InternalUnit):
                    case nameof(IParameter.ServerParameterType):
                        OnPropertyChanged(nameof(Value));
                        break;
                    case nameof(IParameter.Description):
                        OnPropertyChanged(nameof(Tooltip));
                        break;
                }
            };
        }

        /// <summary>
        ///     Event handler used to raise the property changed event for Value
        /// </summary>
        private void UomControllerUomChanged(object sender, EventArgs e)
        {
            // The table unit comes from the controller, so a unit change alters the displayed
            // number even though the parameter itself is unchanged.
            OnPropertyChanged(nameof(Value));
        }

        /// <summary>
        ///     Gets the unit used by the table for the parameter type
        /// </summary>
        private string GetTableUnit()
        {
            return uomController.GetUnitForDataType(parameter.GuiParameterType);
        }

        /// <summary>
        ///     Gets/Sets the Value depending on type of variable
        /// </summary>
        public object Value
        {
            get
            {
                return GetParameterValue();
            }

            set
            {
                // This reads the bound object rather than the field, so a set that arrives after
                // Dispose still reaches the parameter.
                var parameterObj = (IParameter) CurrentSimObject;

                // Sets the value only if it is not one of the special parameter types
                // and the value can be sent to the server
                if (!invalidParameterReference.Contains(parameterObj.ServerParameterType) &&
                    ParameterHelper.CanSendParameterValueToServer(value, parameterObj.ServerParameterType))
                {
                    var setValue = value;

                    // Nothing is set if the current value is null or the same value was already set by the user
                    if (parameterObj.Value == null || (object.Equals(GetParameterValue(), setValue) && parameterObj.IsSetByUser))
                    {
                        return; // nothing new to set
                    }

                    // sets the value
                    parameterObj.SetParameterValue(value, GetTableUnit());
                }
            }
        }

        /// <summary>
        ///     Provides the tooltip of the IVariable
        /// </summary>
        public object Tooltip
        {
            get
            {
                // The first access has no null check, so the later ?. checks never protect against
                // a null object.
                return $"{CurrentSimObject.GetCompleteModelPath()}.{CurrentSimObject?.Name}\n{CurrentSimObject?.Description}";
            }
        }

        /// <summary>
        ///     Provides the value of the parameter.
        /// </summary>
        /// <returns></returns>
        private object GetParameterValue()
        {
            // Array parameters have no single value; the cell shows "-" and the elements are
            // reached through the indexer.
            if (!parameter.IsScalar)
            {
                return "-";
            }

            // Without a table unit for this type the raw value is shown as a string with no
            // conversion.
            if (string.IsNullOrEmpty(GetTableUnit()))
            {
                return ((IParameter)CurrentSimObject).Value.ConvertType<string>();
            }

            // A value that is null or does not parse as a number is shown as 0.
            double internalValue = 0;
            if (parameter.Value != null && double.TryParse(parameter.Value.ToString(), out internalValue))
            {
                // The value is converted from the internal unit to the table unit; the target unit
                // is the first argument.
                internalValue = parameter.UomConverter().Convert(GetTableUnit(), parameter.InternalUnit, parameter.ServerParameterType, internalValue);
            }

            return internalValue.ConvertType<string>();
        }

        /// <summary>
        ///     Overrides the Default TryGetIndex(GetBinder) to provide a wrapper for an element inside IParameter
        /// </summary>
        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            // A string index looks an element up by name, ignoring case. An int index must lie
            // between 0 and Count-1. Both kinds of index share one cache keyed by element name, so
            // asking for the same element by name or by position returns the same wrapper.
            var obj = (IParameter)this.CurrentSimObject;

            // Checking to see if the parameter is array and the only indexer is of type string
            if (!obj.IsScalar && indexes.Length == 1)
            {
                if (indexes[0] is string elementName && !string.IsNullOrEmpty(elementName))
                {
                    if (GetFromCache(elementName, out var value))
                    {
                        result = value;
                        return true;
                    }

                    var parameterElement = obj.ParameterElements.FirstOrDefault(m => m.Name.Equals(elementName, StringComparison.OrdinalIgnoreCase));

                    if (parameterElement != null)
                    {
                        Cache[elementName] = new ArrayParameterValueProvider(parameterElement, this.uomController);
                        result = Cache[elementName];
                        return true;
                    }
                }

                if (indexes[0] is int index && index >= 0 && index < obj.ParameterElements.Count)
                {
                    var parameterElement = obj.ParameterElements[index];

                    if (parameterElement != null)
                    {
                        if (GetFromCache(parameterElement.Name, out var value))
                        {
                            result = value;
                            return true;
                        }

                        Cache[parameterElement.Name] = new ArrayParameterValueProvider(parameterElement, this.uomController);
                        result = Cache[parameterElement.Name];
                        return true;
                    }
                }
            }

            // Scalar parameters, several indexes, or no matching element fall through to the base
            // lookup.
            return base.TryGetIndex(binder, indexes, out result);
        }

        /// <summary>
        ///     Calls the object being disposed to dispose itself from subscriptions from a dynamic view
        /// </summary>
        public override void Dispose()
        {
            // The field is cleared at the end, so a second Dispose does nothing.
            if (this.parameter != null)
            {
                this.monitoringService.GenericUnsubscribeIDataPoints(this.parameter);

                if (!this.parameter.IsScalar)
                {
                    this.monitoringService.GenericUnsubscribeMonitorForObject(this.parameter, PreferredMonitor);
                    this.parameter.ParameterElements.CollectionChanged -= this.RaiseIndexerChanged;
                }

                this.parameter.PropertyChanged -= ParameterOnPropertyChanged();
                this.parameter = null;

                this.uomController.UomChanged -= UomControllerUomChanged;
                this.uomController = null;
                this.monitoringService = null;
                base.Dispose();
            }
        }
    }
}
