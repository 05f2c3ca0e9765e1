/*
 * Checks whether a parameter value suits its server type before it is sent, and can show a message
 * box when it does not. Converts a parameter's min and max values between internal and display
 * units. Strips a simulation prefix from a value for display. Builds two-level menus, one entry
 * per library with its items beneath, for fluid, curve, model, cut-set and assay types. Each
 * Update method clears its menu, adds the shared libraries first and then the simulation's own
 * libraries. Also maps invariant types to nullable booleans and back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.Parameters
{
    public static class ParameterHelper
    {
        /// <summary>
        /// Indicates whether a given value for a parameter
        /// can be sent to the server.
        /// </summary>
        /// <param name="value">The parameter's value.</param>
        /// <param name="parameterType">The parameter's type.</param>
        /// <returns>True if the value is valid, otherwise false.</returns>
        public static bool CanSendToServer(object value, string parameterType)
        {
            // The message box appears only on failure; the extension overload at the end of the
            // class runs the same check without showing anything.
            if (!CanSendParameterValueToServer(value, parameterType))
            {
                ShowMessageBox(parameterType);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Indicates whether a given value for a parameter can be sent to the server.
        /// </summary>
        /// <param name="value">The parameter's value.</param>
        /// <param name="parameterType">The parameter's type.</param>
        /// <returns>True if the value is valid, otherwise false.</returns>
        public static bool CanSendParameterValueToServer(object value, string parameterType)
        {
            // The type name picks the rule, and any name not listed falls to the numeric (double)
            // check. For Integer and default types a null or blank value is accepted without
            // parsing. The three reference types reject null and empty, but "  " is not empty and
            // goes on to the string check.
            switch (parameterType)
            {
                case "Integer":
                    return string.IsNullOrWhiteSpace(value?.ToString()) || DataTypeUtilities.IsValidValueToType<int>(value);
                case "Enumeration":
                case "Fluid Type":
                case "Curve Type":
                    return !string.IsNullOrEmpty(value?.ToString()) && DataTypeUtilities.IsValidValueToType<string>(value);
                case "String":
                    // This also covers an object whose ToString returns null, so a String
                    // parameter's null is checked as the empty string.
                    if (value?.ToString() == null)
                    {
                        value = string.Empty;
                    }

                    return DataTypeUtilities.IsValidValueToType<string>(value);
                default:
                    return string.IsNullOrWhiteSpace(value?.ToString()) || DataTypeUtilities.IsValidValueToType<double>(value);
            }
        }

        /// <summary>
        /// Gets the minimum value of the parameter in display units.
        /// </summary>
        public static string GetMinValue(IParameter parameter)
        {
            // The server min is used only when the user set it; otherwise the server default min
            // is shown, in both cases converted to display units.
            return parameter.IsMinSetByUser
                ? GetConvertedValue(parameter, parameter.ServerMinValue)
                : GetConvertedValue(parameter, parameter.ServerDefaultMinValue);
        }

        /// <summary>
        /// Sets the minimum value of the parameter, converted to internal units.
        /// </summary>
        public static void SetMinValue(IParameter parameter, string value)
        {
            // Invalid text is dropped silently; unlike CanSendToServer, no message box is shown.
            if (!CanSendParameterValueToServer(value, parameter.ServerParameterType))
            {
                return;
            }

            var internalValue = ConvertToInternalValue(parameter, value);
            // Nothing is assigned while GuiMinValue is null. A value that matches the current one,
            // ignoring case, is still written when IsMinSetByUser is false.
            if (parameter.GuiMinValue != null &&
                (!string.Equals(parameter.GuiMinValue.ToString(), internalValue, StringComparison.OrdinalIgnoreCase) || !parameter.IsMinSetByUser))
            {
                parameter.GuiMinValue = internalValue;
            }
        }

        /// <summary>
        /// Gets the maximum value of the parameter in display units.
        /// </summary>
        public static string GetMaxValue(IParameter parameter)
        {
            // Same choice as GetMinValue, using the user-set or default server max.
            return parameter.IsMaxSetByUser
                ? GetConvertedValue(parameter, parameter.ServerMaxValue)
                : GetConvertedValue(parameter, parameter.ServerDefaultMaxValue);
        }

        /// <summary>
        /// Sets the maximum value of the parameter, converted to internal units.
        /// </summary>
        public static void SetMaxValue(IParameter parameter, string value)
        {
            // Same silent rejection and write rule as SetMinValue, applied to GuiMaxValue and
            // IsMaxSetByUser.
            if (!CanSendParameterValueToServer(value, parameter.ServerParameterType))
            {
                return;
            }

            var internalValue = ConvertToInternalValue(parameter, value);
            if (parameter.GuiMaxValue != null &&
                (!string.Equals(parameter.GuiMaxValue.ToString(), internalValue, StringComparison.OrdinalIgnoreCase) || !parameter.IsMaxSetByUser))
            {
                parameter.GuiMaxValue = internalValue;
            }
        }

        /// <summary>
        /// Converts a value from internal units to the parameter's display units.
        /// </summary>
        public static string GetConvertedValue(IParameter parameter, object value)
        {
            // Without display units the value is not parsed; it is only passed to ConvertType as
            // is.
            if (string.IsNullOrEmpty(parameter.DisplayUnits))
            {
                return CommonUtilities.ConvertType<string>(value);
            }

            double convertedValue = 0d;
            // TryParse uses the current culture. A null or non-numeric value leaves convertedValue
            // at 0, so the result is the converted zero and not the original text. The units go to
            // Convert in the reverse order from ConvertToInternalValue.
            if (value != null && double.TryParse(value.ToString(), out convertedValue))
            {
                convertedValue = parameter.UomConverter().Convert(parameter.DisplayUnits, parameter.InternalUnit, parameter.ServerParameterType, convertedValue);
            }

            return CommonUtilities.ConvertType<string>(convertedValue);
        }

        /// <summary>
        /// Gets the parameter value without the simulation prefix.
        /// </summary>
        public static string GetParameterValue(out string toolTip, string parameterValue, string simName)
        {
            // A blank input yields an empty tooltip and the SelectType resource text in place of a
            // value.
            toolTip = string.Empty;
            if (string.IsNullOrWhiteSpace(parameterValue))
            {
                return StringResources.SelectType;
            }

            // The tooltip always holds the full value. With simName "Sim1", "sim1.Water" returns
            // "Water" because the match ignores case, while "Other.Water" comes back unchanged.
            toolTip = parameterValue;
            var prefix = simName + ".";
            if (!parameterValue.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
            {
                return parameterValue;
            }

            return parameterValue.Substring(prefix.Length);
        }

        /// <summary>
        /// Shared libraries always keep their keys' simulation prefix; only the simulation
        /// libraries follow discardSimulationPrefix. libraries must not be null, since Where is
        /// called on it, while simulationLibraries may be.
        /// </summary>
        public static void UpdateFluidTypesCollection(
            ObservableCollection<MenuItemViewModel> fluidTypesMenu,
            IEnumerable<ILibrary> libraries,
            IEnumerable<ILibrary> simulationLibraries,
            ICommand setFluidOrCurveType,
            bool discardSimulationPrefix = false,
            bool isMenuForLibraryModel = false)
        {
            fluidTypesMenu.Clear();
            AddFluidTypesToMenu(libraries, fluidTypesMenu, setFluidOrCurveType, false, isMenuForLibraryModel);
            if (simulationLibraries != null)
            {
                AddFluidTypesToMenu(simulationLibraries, fluidTypesMenu, setFluidOrCurveType, discardSimulationPrefix, isMenuForLibraryModel);
            }
        }

        /// <summary>
        /// Unlike the fluid menu, curve-type keys never drop the simulation prefix.
        /// </summary>
        public static void UpdateCurveTypesCollection(
            ObservableCollection<MenuItemViewModel> curveTypesMenu,
            IEnumerable<ILibrary> libraries,
            IEnumerable<ILibrary> simulationLibraries,
            ICommand setFluidOrCurveType,
            bool isMenuForLibraryModel = false)
        {
            curveTypesMenu.Clear();
            AddCurveTypesToMenu(libraries, curveTypesMenu, setFluidOrCurveType, isMenuForLibraryModel);
            if (simulationLibraries != null)
            {
                AddCurveTypesToMenu(simulationLibraries, curveTypesMenu, setFluidOrCurveType, isMenuForLibraryModel);
            }
        }

        /// <summary>
        /// ownerKey is passed down so that the object with that primary key is left out of its own
        /// menu.
        /// </summary>
        public static void UpdateModelTypesCollection(
            ObservableCollection<MenuItemViewModel> modelTypesMenu,
            IEnumerable<ILibrary> libraries,
            IEnumerable<ILibrary> simulationLibraries,
            ICommand setReferenceType,
            string ownerKey,
            bool isMenuForLibraryModel = false)
        {
            modelTypesMenu.Clear();
            AddModelTypesToMenu(libraries, modelTypesMenu, setReferenceType, ownerKey, isMenuForLibraryModel);
            if (simulationLibraries != null)
            {
                AddModelTypesToMenu(simulationLibraries, modelTypesMenu, setReferenceType, ownerKey, isMenuForLibraryModel);
            }
        }

        /// <summary>
        /// Same two-pass layout as the fluid menu: shared libraries keep prefixes, and simulation
        /// libraries follow discardSimulationPrefix.
        /// </summary>
        public static void UpdateCutSetTypesCollection(
            ICollection<MenuItemViewModel> cutSetTypesMenu,
            IEnumerable<ILibrary> libraries,
            IEnumerable<ILibrary> simulationLibraries,
            ICommand setCutSetType,
            bool discardSimulationPrefix = false)
        {
            cutSetTypesMenu.Clear();
            AddCutSetTypesToMenu(libraries, cutSetTypesMenu, setCutSetType, false);
            if (simulationLibraries != null)
            {
                AddCutSetTypesToMenu(simulationLibraries, cutSetTypesMenu, setCutSetType, discardSimulationPrefix);
            }
        }

        /// <summary>
        /// Same two-pass layout as the cut-set menu, using each library's AssayTypes.
        /// </summary>
        public static void UpdateAssayTypesCollection(
            ICollection<MenuItemViewModel> assayTypesMenu,
            IEnumerable<ILibrary> libraries,
            IEnumerable<ILibrary> simulationLibraries,
            ICommand setAssayType,
            bool discardSimulationPrefix = false)
        {
            assayTypesMenu.Clear();
            AddAssayTypesToMenu(libraries, assayTypesMenu, setAssayType, false);
            if (simulationLibraries != null)
            {
                AddAssayTypesToMenu(simulationLibraries, assayTypesMenu, setAssayType, discardSimulationPrefix);
            }
        }

        public static string GetInvariantTooltip(InvariantType invariantType)
        {
            // Any value other than Invariant and Revertible, None included, gets the generic
            // required tooltip.
            switch (invariantType)
            {
                case InvariantType.Invariant:
                    return StringResources.RequiredBadgeToolTipForInvariant;
                case InvariantType.Revertible:
                    return StringResources.RequiredBadgeToolTipForRevertible;
                default:
                    return StringResources.RequiredBadgeToolTip;
            }
        }

        /// <summary>
        /// Inverse of ConvertInvariantTypeToBool: null gives None, true gives Revertible, false
        /// gives Invariant.
        /// </summary>
        public static InvariantType ConvertBoolInvariantType(bool? invariantFlag)
        {
            if (!invariantFlag.HasValue)
            {
                return InvariantType.None;
            }

            return invariantFlag.Value ? InvariantType.Revertible : InvariantType.Invariant;
        }

        /// <summary>
        /// Every type other than Invariant and Revertible maps to null, so None round-trips through
        /// ConvertBoolInvariantType.
        /// </summary>
        public static bool? ConvertInvariantTypeToBool(InvariantType invariantType)
        {
            switch (invariantType)
            {
                case InvariantType.Invariant:
                    return false;
                case InvariantType.Revertible:
                    return true;
                default:
                    return null;
            }
        }

        #region Private methods

        /// <summary>
        /// Displays the message box for an invalid parameter value.
        /// </summary>
        private static void ShowMessageBox(string parameter)
        {
            // The text is built here and not taken from StringResources; only the type name
            // changes.
            var message = string.Format(CultureInfo.CurrentCulture, "The value entered is not valid for the selected parameter type '{0}'", parameter);
            // The display service is resolved from the dependency container on each call.
            DependencyContainer.ServiceProvider.GetService<IDisplayMessageService>(DependencyContainer.ServiceProvider.Instance).DisplayMessage(
                message,
                "Invalid Value",
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        private static string ConvertToInternalValue(IParameter parameter, string value)
        {
            // The value is returned unchanged when it is empty or when either unit is missing, so
            // no conversion is attempted.
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(parameter.InternalUnit) || string.IsNullOrEmpty(parameter.DisplayUnits))
            {
                return value;
            }

            // The number is formatted with the invariant culture, so a result of one and a half is
            // written "1.5" whatever the user's locale.
            return parameter.UomConverter()
                .Convert(parameter.InternalUnit, parameter.DisplayUnits, parameter.ServerParameterType, CommonUtilities.ConvertType<double>(value))
                .ToString(CultureInfo.InvariantCulture);
        }

        private static MenuItemViewModel CreateMenuItemViewModel(ISimObject library)
        {
            // Libraries in the simulation namespace are prefixed with the key's first name, e.g.
            // FirstName "Sim1" and Name "Lib" give the header "Sim1 Lib".
            var header = library.PrimaryKeyInfo.InSimulationNamespace
                ? library.PrimaryKeyInfo.FirstName + " " + library.Name
                : library.Name;
            return new MenuItemViewModel(header);
        }

        private static void AddFluidTypesToMenu(
            IEnumerable<ILibrary> libraries,
            ICollection<MenuItemViewModel> fluidTypesMenu,
            ICommand setReferenceType,
            bool discardSimulationPrefix,
            bool isMenuForLibraryModel = false)
        {
            // Only libraries with at least one fluid type get an entry.
            foreach (var library in libraries.Where(t => t.FluidTypes.Any()))
            {
                var menuItem = CreateMenuItemViewModel(library);
                AddItemsToSubMenu(library.FluidTypes, menuItem, setReferenceType, discardSimulationPrefix);
                if (menuItem.Children.Count > 0)
                {
                    fluidTypesMenu.Add(menuItem);
                }
            }
        }

        private static void AddCurveTypesToMenu(
            IEnumerable<ILibrary> libraries,
            ICollection<MenuItemViewModel> curveTypesMenu,
            ICommand setReferenceType,
            bool isMenuForLibraryModel = false)
        {
            foreach (var library in libraries.Where(t => t.CurveTypes.Any()))
            {
                var menuItem = CreateMenuItemViewModel(library);
                AddItemsToSubMenu(library.CurveTypes, menuItem, setReferenceType, false);
                if (menuItem.Children.Count > 0)
                {
                    curveTypesMenu.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Models are filtered twice, once to choose which libraries appear and again to choose
        /// their items, and both passes use the same rule.
        /// </summary>
        private static void AddModelTypesToMenu(
            IEnumerable<ILibrary> libraries,
            ICollection<MenuItemViewModel> modelTypesMenu,
            ICommand setReferenceType,
            string ownerKey,
            bool isMenuForLibraryModel)
        {
            // A library model menu lists every model; any other menu lists only models with
            // IsReplaceableModel set.
            var librariesWithModels = libraries.Where(t => isMenuForLibraryModel
                ? t.Models.Any()
                : t.Models.Any(model => model.IsReplaceableModel));

            foreach (var library in librariesWithModels)
            {
                var menuItem = CreateMenuItemViewModel(library);
                IEnumerable<IModel> models = isMenuForLibraryModel
                    ? library.Models
                    : library.Models.Where(model => model.IsReplaceableModel);
                AddItemsToSubMenu(models, menuItem, setReferenceType, false, ownerKey);
                // Needed because ownerKey may skip items: a library whose only eligible model is
                // the owner produces no entry.
                if (menuItem.Children.Any())
                {
                    modelTypesMenu.Add(menuItem);
                }
            }
        }

        private static void AddItemsToSubMenu(
            IEnumerable<ISimObject> simObjects,
            MenuItemViewModel item,
            ICommand setReferenceType,
            bool discardSimulationPrefix,
            string ownerKey = null)
        {
            foreach (var simObject in simObjects)
            {
                // The match is ordinal, so it is case-sensitive.
                if (!string.IsNullOrEmpty(ownerKey) && ownerKey.Equals(simObject.PrimaryKey, StringComparison.Ordinal))
                {
                    continue;
                }

                // This key, not the display name, is handed to each child item with the command. A
                // suffix from GetPrimaryKeySuffix(1) is used only when discarding is requested and
                // the key is in the simulation namespace.
                var key = discardSimulationPrefix && simObject.PrimaryKeyInfo.InSimulationNamespace
                    ? simObject.PrimaryKeyInfo.GetPrimaryKeySuffix(1)
                    : simObject.PrimaryKeyInfo.OriginalKey;
                item.Children.Add(new MenuItemViewModel(simObject.Name, setReferenceType, key));
            }
        }

        private static void AddCutSetTypesToMenu(
            IEnumerable<ILibrary> libraries,
            ICollection<MenuItemViewModel> cutSetTypesMenu,
            ICommand setReferenceType,
            bool discardSimulationPrefix)
        {
            // Libraries with no cut-set types are skipped before any entry is made.
            foreach (var library in libraries.Where(t => t.CutSetTypes.Count > 0))
            {
                var menuItem = CreateMenuItemViewModel(library);
                AddItemsToSubMenu(library.CutSetTypes, menuItem, setReferenceType, discardSimulationPrefix);
                if (menuItem.Children.Count > 0)
                {
                    cutSetTypesMenu.Add(menuItem);
                }
            }
        }

        private static void AddAssayTypesToMenu(
            IEnumerable<ILibrary> libraries,
            ICollection<MenuItemViewModel> assayTypesMenu,
            ICommand setReferenceType,
            bool discardSimulationPrefix)
        {
            // Libraries with no assay types are skipped before any entry is made.
            foreach (var library in libraries.Where(t => t.AssayTypes.Count > 0))
            {
                var menuItem = CreateMenuItemViewModel(library);
                AddItemsToSubMenu(library.AssayTypes, menuItem, setReferenceType, discardSimulationPrefix);
                if (menuItem.Children.Count > 0)
                {
                    assayTypesMenu.Add(menuItem);
                }
            }
        }
        #endregion

        /// <summary>Whether the text is a value the server takes for a parameter of the type (see <see cref="CanSendParameterValueToServer"/>).</summary>
        public static bool CanSendToServer(this string value, string parameterType)
        {
            // Runs the check without showing a message box, so callers can validate quietly.
            return CanSendParameterValueToServer(value, parameterType);
        }
    }
}
