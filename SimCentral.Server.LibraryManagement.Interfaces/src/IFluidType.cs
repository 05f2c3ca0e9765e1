using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ThermoData;
using Newtonsoft.Json.Linq;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Interface representing the behaviors and attributes of a fluid type
    /// </summary>
    public interface IFluidType : IFluidComponentBase, ISimulationReferenceSupport, IDataExtension, IDisposable, IBasicWarningProvider
    {
        /// <summary>
        /// Name of the thermodynamic type chosen for this fluid.
        /// </summary>
        string ThermoType { get; set; }

        string ToolTip { get; set; }

        /// <summary>
        /// Error state of the fluid type as a whole; ToolTip carries the matching message.
        /// </summary>
        bool Error { get; set; }

        /// <summary>
        /// Subsets of the component collection for solids, Henry's components, ions and solvents;
        /// rebuilt by BuildReducedComponentsCollections.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IFluidComponent> SolidsFluidComponentDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidComponent> HenryFluidComponentDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidComponent> IonsFluidComponentDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidComponent> SolventsFluidComponentDictionary { get; }
        /// <summary>
        /// Rebuilds the reduced and subset component collections; call it after components change,
        /// before reading those dictionaries.
        /// </summary>
        void BuildReducedComponentsCollections();
        /// <summary>
        /// Display items for each settings section of the fluid type, keyed by item name.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IFluidDisplayItem> ParameterDisplayItemDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidDisplayItem> StartingValueDisplayItemDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidDisplayItem> MethodDisplayItemDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidDisplayItem> EquilibriumMethodDisplayItemDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidDisplayItem> PropertyMethodDisplayItemDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidDisplayItem> TransportDisplayItemDictionary { get; }
        ILmReadOnlySimObjectDictionary<IFluidDisplayItem> ModelDisplayItemDictionary { get; }

        /// <summary>
        /// Gets the user added data elements. If no elements have been entered, zero count.
        /// </summary>
        /// <value>
        /// The user added data elements.
        /// </value>
        IReadOnlyList<Tuple<string, string>> UserAddedElements { get; }

        /// <summary>
        /// Gets a value indicating whether the [henry solute visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [henry solute visibility]; otherwise, <c>false</c>.
        /// </value>
        bool HenrySoluteVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether the [henry activity visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [henry activity visibility]; otherwise, <c>false</c>.
        /// </value>
        bool HenryActivityVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether the [user added thermo settings field visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [user added thermo settings field visibility]; otherwise, <c>false</c>.
        /// </value>
        bool UserAddedThermoFieldVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether the [key components visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [key components visibility]; otherwise, <c>false</c>.
        /// </value>
        bool KeyComponentVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether the [enthalpy route visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enthalpy route visibility]; otherwise, <c>false</c>.
        /// </value>
        bool EnthalpyRouteVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [reference temperature visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reference temperature visibility]; otherwise, <c>false</c>.
        /// </value>
        bool RefTVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [reference enthalpy visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reference enthalpy visibility]; otherwise, <c>false</c>.
        /// </value>
        bool RefHVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [phase change temperature visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [phase change temperature visibility]; otherwise, <c>false</c>.
        /// </value>
        bool PhaseChangeTVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [parameter visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [parameter visibility]; otherwise, <c>false</c>.
        /// </value>
        bool ParameterVisibility { get; }
        
        /// <summary>
        /// Gets a value indicating whether [method visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [method visibility]; otherwise, <c>false</c>.
        /// </value>
        bool MethodVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [equilibrium method visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [equilibrium method visibility]; otherwise, <c>false</c>.
        /// </value>
        bool EquilibriumMethodVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [property method visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [property method visibility]; otherwise, <c>false</c>.
        /// </value>
        bool PropertyMethodVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [transport visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [transport visibility]; otherwise, <c>false</c>.
        /// </value>
        bool TransportVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [starting value visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [starting value visibility]; otherwise, <c>false</c>.
        /// </value>
        bool StartingValueVisibility { get; }

        /// <summary>
        /// Gets a value indicating whether [solid visibility].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [solid visibility]; otherwise, <c>false</c>.
        /// </value>
        bool SolidVisibility { get; }

        /// <summary>
        /// Gets the published value.
        /// </summary>
        double? PublishedValue(string name);

        /// <summary>
        /// Gets the published text.
        /// </summary>
        string PublishedText(string name);

        /// <summary>
        /// True when fluid is reference from an unit operation.
        /// </summary>
        bool IsFluidUsedInSimulation { get; }
        /// <summary>
        /// Clears the dirty flag on this fluid type and its children, once a unit of work has been
        /// applied.
        /// </summary>
        void ClearAllDirtyFlag();
        /// <summary>
        /// Applies a new fluid class named by messageValue; it must not be null.
        /// </summary>
        void ProcessFluidClassChange([NotNull] string messageValue);
        /// <summary>
        /// Renames a child from oldName to newName and returns the renamed child.
        /// </summary>
        ISimObject RenameChild(string oldName, string newName);

        /// <summary>
        /// Gets the published condition dictionary.
        /// </summary>
        Dictionary<string, object> PublishedConditionDictionary { get; }

        /// <summary>
        /// Determine if one fluid has the same components as another or is a subset or superset of another.
        /// </summary>
        /// <param name="another">The other fluid type.</param>
        /// <returns><c>true</c> if they are the same.</returns>
        bool EqualsOrHasSameComponentNamesAs([NotNull] IFluidType another);

        /// <summary>
        /// Checks if the specified fluid type is subset or superset of this fluid type
        /// </summary>
        /// <param name="another">The specified fluid type.</param>
        /// <returns><c>true</c> if specified fluid type is subset or superset, <c>false</c> otherwise.</returns>
        bool IsSubsetOrSuperSet(IFluidType another);

        /// <summary>
        /// Gets the numeric value of the named parameter, or null when it has none.
        /// </summary>
        double? GetParameterValue(string name);

        /// <summary>
        /// Adds a blend with the given name and returns it.
        /// </summary>
        IBlend AddBlend(string name);

        /// <summary>
        /// Removes the blend.
        /// </summary>
        void RemoveBlend(IBlend blend);

        /// <summary>
        /// Gets the blends.
        /// </summary>
        /// <value>
        /// The blends.
        /// </value>
        ILmReadOnlySimObjectDictionary<IBlend> Blends { get; }
        /// <summary>
        /// True when any blend carries a warning.
        /// </summary>
        bool HasBlendSectionWarning { get; }

        /// <summary>
        /// Shows whether the method data section is visible.
        /// </summary>
        bool MethodDataVisibility { get; }
        /// <summary>
        /// Methods listed in the method data section.
        /// </summary>
        string MethodDataSectionMethods { get; }
        /// <summary>
        /// Method data and binary interaction parameter data serialized as JSON strings for the
        /// client.
        /// </summary>
        string FluidTypeMethodDataJson { get; }
        string FluidTypeBipDataJson { get; }
        /// <summary>
        /// Data the user has overridden in place of bank values: binary interaction parameters,
        /// temperature-dependent data and constants.
        /// </summary>
        FluidTypeOverriddenBipData OverriddenBipData { get; }
        TemperatureDependentOverriddenDataCollection OverriddenTempDepData { get; }
        ConstantOverriddenDataCollection OverriddenConstantData { get; }
        /// <summary>
        /// Adds the pseudo components produced by a blend, recording changes in compsModified;
        /// blendAlreadyProcessed skips blend processing already done. Returns whether components
        /// were added.
        /// </summary>
        bool AddPseudoComponentsFromBlend(IBlend blend, WorkInProgress compsModified, bool blendAlreadyProcessed = false);
        /// <summary>
        /// Default temperature-dependent and constant data applied to user-added components.
        /// </summary>
        TemperatureDependentOverriddenDataCollection UserComponentDefaultTempDepData { get; }
        ConstantOverriddenDataCollection UserComponentDefaultConstantData { get; }
        /// <summary>
        /// Index of the named overridden coefficient in the overridden data.
        /// </summary>
        int GetOverridenCoeffIndex(string coeff);
        /// <summary>
        /// Setup calls build the method data and binary interaction parameter sections for the
        /// given method; a correlationNumber of -1 means none was given.
        /// </summary>
        void SetupMethodDataSection();
        void SetupBinaryInteractionParameterDataSourceSection(string methodName);
        void SetupBinaryInteractionParameterDataSection(string methodName, int correlationNumber = -1);
        /// <summary>
        /// Gathers one thermo property across components for tables and plots; compNames null means
        /// all components, and plotComponent limits what is plotted.
        /// </summary>
        AggregatedThermoData<T, TV> GetAggregatedThermoProperty<T, TV>(Enum propertyName, string groupName = "Temperature Dependent",
            QueryTypeProperties query = QueryTypeProperties.Temperature, IEnumerable<string> compNames = null, bool plotAllComp = false,
            IList<string> plotComponent = null) where T : ThermoProperty where TV : IThermoPropertyData;
        /// <summary>
        /// Equation text of a method, or of a numbered correlation.
        /// </summary>
        string[] GetMethodEquations(string methodName);
        string[] GetCorrelationEquations(int correlationNumber);
        /// <summary>
        /// Column layout of the component data table for one property group and property.
        /// </summary>
        PropertyColumnData[] GetCompDataTableFormat(string groupName, Enum propertyValue, IThermoData thermoDataInterface);
        /// <summary>
        /// Properties available in a group; groupName must not be null.
        /// </summary>
        IReadOnlyList<ThermoProperty> GetPropertyList([NotNull] string groupName, IThermoData thermoDataInterface);
        /// <summary>
        /// Binary parameter info for a method, keyed by name; a parameterIndex of -1 means none was
        /// given.
        /// </summary>
        Dictionary<string, FluidTypeBinaryParameterInfo> GetBinaryParameterInfo(string methodName, IThermoData thermoDataInterface, int parameterIndex = -1);
        /// <summary>
        /// Sets a method or equilibrium display item by key, either as text or as a number.
        /// </summary>
        void SetMethodDisplayItemDictionaryValue(string itemKey, string value);
        void SetMethodDisplayItemDictionaryValue(string itemKey, double value);
        void SetEquilibriumMethodDisplayItemDictionaryValue(string itemKey, double value);

        /// <summary>
        /// Set when components have been reordered, so index mappings and caches are rebuilt before
        /// reuse.
        /// </summary>
        bool ComponentsHaveBeenReordered { get; set; }

        /// <summary>
        /// Error and warning flags for each settings section, used to mark sections in the UI.
        /// </summary>
        bool HasSystemSectionError { get; }
        bool HasSystemSectionWarning { get; }
        bool HasEquilibriumSectionError { get; }
        bool HasEquilibriumSectionWarning { get; }
        bool HasPropertySectionError { get; }
        bool HasPropertySectionWarning { get; }
        bool HasParametersSectionError { get; }
        bool HasParametersSectionWarning { get; }
        bool HasModelsSectionError { get; }
        bool HasModelsSectionWarning { get; }
    }

}
