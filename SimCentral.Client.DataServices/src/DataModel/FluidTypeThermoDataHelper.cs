/*
 * Turns fluid-type edits into ItemMsg payloads and sends them to the server. The edits covered are
 * binary interaction parameters, temperature-dependent overrides, plot options and constant
 * summary values. Most methods check their arguments, start from UowUtilities.CreateItemMsg and
 * put the property index in Ints under the group name. They then add component names, plot
 * components and the plot option flag, and await a UowUtilities request. GetPropertyType and
 * ClearTempDependentOverride yield the same two group names, ConstantProperty and
 * TemperatureDependentProperty. The class keeps no state, so calls are independent of each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Ixvoto.Utilities.Utilities.Extensions;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel {

    public static class FluidTypeThermoDataHelper {
        /// <summary>
        /// Returns the bool from RequestServerUpdate; value is not checked and may be null or
        /// empty.
        /// </summary>
        public static async Task<bool> UpdateBIPParameter(IFluidType fluidType, string componentPairKey, string bipParameterName, string methodName, string value) {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            componentPairKey.ThrowIfStringNullOrEmptyArgument(nameof(componentPairKey));
            bipParameterName.ThrowIfStringNullOrEmptyArgument(nameof(bipParameterName));
            methodName.ThrowIfStringNullOrEmptyArgument(nameof(methodName));

            // Sends one item identified by the fluid type's ObjectId, EOType and Name, with the
            // cell value and its pair, parameter and method names as four string entries.
            var unitOfWork = fluidType.CreateUow(new[] {
                new ItemMsg {
                    ObjectId = fluidType.ObjectId,
                    ItemType = fluidType.EOType,
                    Name = fluidType.Name,
                    Strings = new Dictionary<string, string> {
                        { "UpdateBipCellValue", value },
                        { "ComponentPairKey", componentPairKey },
                        { "BipParameterName", bipParameterName },
                        { "MethodName", methodName },
                    },
                },
            });

            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context.
            return await fluidType.RequestServerUpdate(unitOfWork).ConfigureAwait(false);
        }

        public static string GetPropertyType(IFluidType fluidType) {
            // First throws InvalidOperationException when no group has a nonempty PropertyList;
            // otherwise only the first such group decides the result.
            var firstProperty = fluidType.AggregatedData.First(a => a.PropertyList.Any());
            // A "Temperature Dependent" first group yields "TemperatureDependentProperty" and any
            // other yields "ConstantProperty".
            if (firstProperty.Group.Equals("Temperature Dependent", StringComparison.Ordinal)) {
                return "TemperatureDependentProperty";
            }
            return "ConstantProperty";
        }

        public static async Task UpdateTempDependentOverridePlot(ISimObject fluidType, string groupName, int property, string componentName, bool isPlotOptionEnabled = false) {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            // Unlike the other update methods, this one accepts any ISimObject and uses the
            // separate plot request below.
            var item = UowUtilities.CreateItemMsg(fluidType);

            // groupName is not checked; a null groupName throws ArgumentNullException when the
            // dictionary is built.
            item.Ints = new Dictionary<string, int> { { groupName, property } };

            if (!string.IsNullOrEmpty(componentName)) {
                // When componentName is empty, the Strings produced by CreateItemMsg are left
                // untouched.
                item.Strings = new Dictionary<string, string> { { "PlotComponents", componentName } };
            }

            item.Bools = new Dictionary<string, bool> { { "PlotOption", isPlotOptionEnabled } };
            await UowUtilities.RequestChangeViaUnitOfWorkForTempDependentOverridePlot(fluidType, item).ConfigureAwait(false);
        }

        public static async Task UpdateTempDependentOverrideCorrelation(IFluidType fluidType, string groupName, int property, string componentName, string parameterName, int value, string selectedComponents, bool canIncludeAllComponents) {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            componentName.ThrowIfStringNullOrEmptyArgument(nameof(componentName));
            parameterName.ThrowIfStringNullOrEmptyArgument(nameof(parameterName));

            var item = UowUtilities.CreateItemMsg(fluidType);
            // The selected equation number travels as a second int next to the group entry; a
            // groupName of "Equation" would be a duplicate key and throw ArgumentException.
            item.Ints = new Dictionary<string, int> { { groupName, property }, { "Equation", value } };
            item.Strings = new Dictionary<string, string> { { "CompName", componentName } };
            if (!string.IsNullOrEmpty(selectedComponents)) {
                // Indexer assignment adds the key, so PlotComponents is sent only for a nonempty
                // selection.
                item.Strings["PlotComponents"] = selectedComponents;
            }

            // The plot option flag is always sent, false included.
            item.Bools = new Dictionary<string, bool> { { "PlotOption", canIncludeAllComponents } };
            await UowUtilities.RequestChangeViaUnitOfWorkForTempDependentOverride(fluidType, item).ConfigureAwait(false);
        }

        public static async Task UpdateTempDependentOverrideLogType(IFluidType fluidType, string groupName, int property, string componentName, string parameterName, string value, string selectedComponents, bool canIncludeAllComponents) {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            componentName.ThrowIfStringNullOrEmptyArgument(nameof(componentName));
            parameterName.ThrowIfStringNullOrEmptyArgument(nameof(parameterName));

            var item = UowUtilities.CreateItemMsg(fluidType);
            item.Ints = new Dictionary<string, int> { { groupName, property } };
            // The log choice is sent as a string under "Log" next to the component name.
            item.Strings = new Dictionary<string, string> {
                { "Log", value }, { "CompName", componentName }
            };

            if (!string.IsNullOrEmpty(selectedComponents)) {
                item.Strings["PlotComponents"] = selectedComponents;
            }

            item.Bools = new Dictionary<string, bool> { { "PlotOption", canIncludeAllComponents } };
            await UowUtilities.RequestChangeViaUnitOfWorkForTempDependentOverride(fluidType, item).ConfigureAwait(false);
        }

        public static async Task UpdateTempDependentOverride(IFluidType fluidType, string groupName, int property, string componentName, string parameterName, double value, string selectedComponents, bool canIncludeAllComponents) {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            componentName.ThrowIfStringNullOrEmptyArgument(nameof(componentName));
            parameterName.ThrowIfStringNullOrEmptyArgument(nameof(parameterName));

            var item = UowUtilities.CreateItemMsg(fluidType);
            item.Ints = new Dictionary<string, int> { { groupName, property } };
            item.Strings = new Dictionary<string, string> { { "CompName", componentName } };
            if (!string.IsNullOrEmpty(selectedComponents)) {
                item.Strings["PlotComponents"] = selectedComponents;
            }

            item.Bools = new Dictionary<string, bool> { { "PlotOption", canIncludeAllComponents } };
            // The parameter name is the key for the new numeric value, e.g. parameterName "A" and
            // value 1.5 send Doubles {"A": 1.5}.
            item.Doubles = new Dictionary<string, double> { { parameterName, value } };
            await UowUtilities.RequestChangeViaUnitOfWorkForTempDependentOverride(fluidType, item).ConfigureAwait(false);
        }

        public static async Task UpdateConstantSummaryData(IFluidType fluidType, string groupName, int property, string componentName, string parameterName, string value) {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            componentName.ThrowIfStringNullOrEmptyArgument(nameof(componentName));
            parameterName.ThrowIfStringNullOrEmptyArgument(nameof(parameterName));

            var item = UowUtilities.CreateItemMsg(fluidType);
            item.Ints = new Dictionary<string, int> { { groupName, property } };
            item.Strings = new Dictionary<string, string> { { "CompName", componentName } };

            // Uses the indexer, so the parameter value is stored under its own name; no Bools or
            // PlotComponents are sent for constant data.
            item.Strings[parameterName] = value;
            
            await UowUtilities.RequestChangeViaUnitOfWorkForTempDependentOverride(fluidType, item).ConfigureAwait(false);
        }

        public static async Task ClearTempDependentOverride(IFluidType fluidType, int property, string componentName, string parameterName, string selectedComponents = null, bool canIncludeAllComponents = false) {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            componentName.ThrowIfStringNullOrEmptyArgument(nameof(componentName));
            parameterName.ThrowIfStringNullOrEmptyArgument(nameof(parameterName));

            // Parameter names starting with "Data[" (for example "Data[3]") map to
            // ConstantProperty and all others to TemperatureDependentProperty, matched
            // case-sensitively.
            string groupName =  parameterName.StartsWith("Data[", StringComparison.Ordinal) ? "ConstantProperty" : "TemperatureDependentProperty";

            var item = UowUtilities.CreateItemMsg(fluidType);
            item.Ints = new Dictionary<string, int> { { groupName, property } };
            // The parameter is sent with an empty string value, and PlotComponents is added only
            // when selectedComponents is nonempty.
            item.Strings = string.IsNullOrEmpty(selectedComponents)
                            ? new Dictionary<string, string> { { "CompName", componentName }, { parameterName, string.Empty } }
                            : new Dictionary<string, string> { { "PlotComponents", selectedComponents }, { "CompName", componentName }, { parameterName, string.Empty } };

            item.Bools = new Dictionary<string, bool> { { "PlotOption", canIncludeAllComponents } };
            await UowUtilities.RequestChangeViaUnitOfWorkForTempDependentOverride(fluidType, item).ConfigureAwait(false);
        }
    }
}
