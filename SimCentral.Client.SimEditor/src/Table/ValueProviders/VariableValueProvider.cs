/*
 * Wraps an IVariable as a dynamic, change-notifying object for table cells. Value converts between
 * the variable's internal unit and the unit that the IUomController holds for the variable's
 * GuiVarType, and Tooltip builds the model path text. The constructor subscribes to the variable's
 * PropertyChanged and its monitored data points, and for array variables also to element
 * collection changes and a monitor. Indexing by element name or position returns a cached
 * ArrayVariableValueProvider for each element. Dispose reverses these subscriptions and nulls the
 * fields, so the object cannot be used afterwards.
 */
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Windows.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;

namespace SimCentral.Client.SimEditor.Table.ValueProviders
{
    /// <summary>
    ///     Provides the IBrowse value for the table variable
    /// </summary>
    public class VariableValueProvider : DynamicNotificationObject
    {
        /// <summary>
        /// The same monitor kind is used to set up array monitoring and to remove it in Dispose;
        /// the two calls must match.
        /// </summary>
        private const IBrowseMonitors PreferredMonitor = IBrowseMonitors.InternalValueMonitor;
        private IMonitoringService monitoringService;

        private readonly VariableValueValidationRule variableValueRule = new VariableValueValidationRule();

        /// <summary>
        /// Set to null by Dispose, which checks it before doing the variable-side teardown.
        /// </summary>
        private IVariable variable;

        private IUomController uomController;

        /// <summary>
        ///     Registers to the Variable events
        /// </summary>
        public VariableValueProvider(IVariable variable, IMonitoringService monitoringService, IUomController uomController)
            : base(variable)
        {
            this.monitoringService = monitoringService;
            this.variable = variable;
            this.uomController = uomController;

            // variable and uomController are dereferenced here without checks, so neither may be
            // null.
            variable.PropertyChanged += VariablePropertyChanged;

            monitoringService.GenericSubscribeIDataPoints(variable);

            // IsScalar is read once here and again in Dispose; the teardown mirrors this setup
            // only while the flag keeps its value.
            if (!variable.IsScalar)
            {
                variable.VariableElements.CollectionChanged += RaiseIndexerChanged;
                monitoringService.GenericSetupMonitorForObject(variable, PreferredMonitor);
            }

            this.uomController.UomChanged += ControllerUomChanged;
        }

        /// <summary>
        ///     Event handler used to handle the property changed event for IVariable
        /// </summary>
        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Properties that feed the displayed number re-raise Value; ServerFixed and
            // Description re-raise Tooltip, because the tooltip shows the specified prefix and the
            // description.
            switch (e.PropertyName)
            {
                case nameof(IVariable.GuiValue):
                case nameof(IVariable.IsScalar):
                case nameof(IVariable.GuiVarType):
                case nameof(IVariable.InternalUnit):
                case nameof(IVariable.GuiDisplayUnits):
                    OnPropertyChanged(nameof(Value));
                    break;
                case nameof(IVariable.ServerFixed):
                case nameof(IVariable.Description):
                    OnPropertyChanged(nameof(Tooltip));
                    break;
            }
        }

        /// <summary>
        ///     Event handler used to raise the property changed event for Value
        /// </summary>
        private void ControllerUomChanged(object sender, EventArgs e)
        {
            // A unit change alters what GetTableUnit returns, so the displayed Value must be read
            // again even though the variable itself did not change.
            OnPropertyChanged(nameof(Value));
        }

        /// <summary>
        ///     Gets an instance of <see cref="IUomConverter"/>
        /// </summary>
        private IUomConverter UomConverter => this.variable?.UomConverter();

        /// <summary>
        ///     Gets/Sets the Value depending on type of variable
        /// </summary>
        public object Value
        {
            get
            {
                // Array variables show a "-" placeholder; their elements are reached through the
                // indexer instead.
                if (!variable.IsScalar)
                {
                    return "-";
                }

                // Converts GuiValue from the internal unit to the table unit; the setter passes
                // the two units in swapped order to go the other way.
                return UomConverter.Convert(GetTableUnit(), variable.InternalUnit, variable.GuiVarType, variable.GuiValue).ConvertType();
            }

            set
            {
                // Reads the variable through CurrentSimObject; this local hides the field of the
                // same name.
                var variable = (IVariable)CurrentSimObject;

                // ignore changing the value of instance parameters.
                if (variable.Owner is ConnectorInstance)
                {
                    // Values of variables owned by a ConnectorInstance are never written, so edits
                    // there leave Value unchanged.
                    return;
                }

                // Null, empty or whitespace-only input such as "  " resets the variable to its
                // DefaultValue instead of being validated.
                if (string.IsNullOrWhiteSpace(value?.ToString()))
                {
                    variable.SetGuiValue(variable.DefaultValue, true, false);
                    return;
                }

                var validationResult = this.variableValueRule.Validate(value, null);
                // Array variables and input that fails the rule are ignored without any message.
                if (variable.IsScalar && validationResult.IsValid)
                {
                    // Input such as "12.5" is converted to the double 12.5, then from the table
                    // unit into the internal unit before it is stored.
                    double val = string.IsNullOrWhiteSpace(value.ToString())
                                         ? variable.DefaultValue
                                         : UomConverter.Convert(variable.InternalUnit, GetTableUnit(), variable.GuiVarType, value.ConvertType<double>());
                    variable.SetGuiValue(val, false, true);
                }
            }
        }

        /// <summary>
        ///     Gets the unit used by the table for the variable type
        /// </summary>
        private string GetTableUnit()
        {
            // The unit depends on the controller's current setting for the data type, which is why
            // UomChanged refreshes Value.
            return uomController.GetUnitForDataType(variable.GuiVarType);
        }

        /// <summary>
        ///     Provides the tooltip of the IVariable
        /// </summary>
        public object Tooltip
        {
            get
            {
                var tooltip = string.Empty;

                // Variables marked ServerFixed get the resource text for "specified" as a first
                // tooltip line.
                if (variable.ServerFixed)
                {
                    tooltip = TableResources.Specified + "\n";
                }

                tooltip += $"{CurrentSimObject.GetCompleteModelPath()}.{CurrentSimObject?.Name}";
                var description = CurrentSimObject?.Description;

                // The description line is appended only when it is non-empty, so the tooltip has
                // no trailing newline.
                if (!string.IsNullOrEmpty(description))
                {
                    tooltip += $"\n{description}";
                }

                return tooltip;
            }
        }

        /// <summary>
        ///     Overrides the Default TryGetIndex(GetBinder) to provide a wrapper for an element inside IVariable
        /// </summary>
        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            var obj = (IVariable)CurrentSimObject;

            // Checking to see if the variable is array and the only indexer is of type string
            if (!obj.IsScalar && indexes.Length == 1)
            {
                // Name lookups are case-insensitive and take the first matching element.
                if (indexes[0] is string elementName && !string.IsNullOrEmpty(elementName))
                {
                    // The cache is keyed by element name, so repeated lookups return the same
                    // provider without subscribing again.
                    if (GetFromCache(elementName, out var value))
                    {
                        result = value;
                        return true;
                    }

                    var variableElement = obj.VariableElements.FirstOrDefault(m => m.Name.Equals(elementName, StringComparison.OrdinalIgnoreCase));

                    if (variableElement != null)
                    {
                        // Each element's data points are subscribed only when its provider is
                        // created; Dispose unsubscribes the elements whose names are in the cache.
                        this.monitoringService.GenericSubscribeIDataPoints(variableElement);
                        Cache[elementName] = new ArrayVariableValueProvider(variableElement, this.uomController);
                        result = Cache[elementName];
                        return true;
                    }
                }

                // A position is accepted only inside 0 to Count - 1; other positions, other index
                // types and several indexes fall through to the base lookup.
                if (indexes[0] is int index && index >= 0 && index < obj.VariableElements.Count)
                {
                    var variableElement = obj.VariableElements[index];

                    if (variableElement != null)
                    {
                        // Positional lookups share the name-keyed cache, so an element reached by
                        // position or by its exact name yields one provider.
                        if (this.GetFromCache(variableElement.Name, out var value))
                        {
                            result = value;
                            return true;
                        }

                        this.monitoringService.GenericSubscribeIDataPoints(variableElement);
                        Cache[variableElement.Name] = new ArrayVariableValueProvider(variableElement, this.uomController);
                        result = Cache[variableElement.Name];
                        return true;
                    }
                }
            }

            // Scalar variables, unmatched names and rejected indexes are handled by the base
            // implementation.
            return base.TryGetIndex(binder, indexes, out result);
        }

        /// <summary>
        ///     Calls the object being disposed to dispose itself from subscriptions from a dynamic view
        /// </summary>
        public override void Dispose()
        {
            if (this.variable != null)
            {
                this.monitoringService.GenericUnsubscribeIDataPoints(this.variable);

                if (!this.variable.IsScalar)
                {
                    this.monitoringService.GenericUnsubscribeMonitorForObject(this.variable, PreferredMonitor);

                    // Unsubscribes only the elements that have a cached provider, matching the
                    // subscriptions made in TryGetIndex.
                    foreach (var variableElement in this.variable.VariableElements)
                    {
                        if (Cache.ContainsKey(variableElement.Name))
                        {
                            this.monitoringService.GenericUnsubscribeIDataPoints(variableElement);
                        }
                    }

                    base.Dispose();
                    this.monitoringService = null;
                }

                // Removed as the same method group that was added, so the variable no longer
                // raises events into this provider.
                this.variable.PropertyChanged -= VariablePropertyChanged;
                this.variable = null;
            }

            // Unhooking from the controller stops unit changes from reaching this provider.
            this.uomController.UomChanged -= this.ControllerUomChanged;
            this.uomController = null;
        }
    }
}
