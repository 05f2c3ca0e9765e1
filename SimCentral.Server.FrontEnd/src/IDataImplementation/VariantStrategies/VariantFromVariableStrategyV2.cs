namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IData;
    using Ixvoto.Utilities.Logging;

    using System;
    using System.Collections.Generic;

    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.LibraryManagement.Shared.Uom;

    /// <summary>
    /// Variant from Variable Strategy for IData Integration
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// The variant Strategy.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<IVariableInstance>> variantStrategies = new Dictionary<SupportedKeywords, IVariantStrategyV2<IVariableInstance>>();

        /// <summary>
        /// UomSlateName with uomServices
        /// </summary>
        /// <param name="uomSlateNameFunc">The UomSlateName Func.</param>
        public VariantFromVariableStrategyV2(Func<string, UomSlate> uomSlateNameFunc)
        {
            // The general strategies are added first and the unit strategies second; Add throws on
            // a duplicate keyword, so each keyword may appear only once across both methods.
            this.AddStrategies();
            // A null function is allowed here, as the parameterless constructor shows; the Uom
            // strategy then cannot look up shared slates.
            this.AddUnitsStrategies(uomSlateNameFunc);
        }

        /// <summary>
        /// Creates the VariantFromVariableStrategy without a Uom Slate provider.
        /// </summary>
        public VariantFromVariableStrategyV2()
            : this(null)
        {
        }

        /// <summary>
        /// Creates the VariantFromVariableStrategy with a Uom Slate provider.
        /// Method provides the IUomManager defined by DependancyContainer
        /// </summary>
        public static IVariantStrategyV2<ISimObject> Create()
        {
            // The manager is looked up on every slate request rather than once, so it is resolved
            // from the container when the slate is read.
            return new VariantFromVariableStrategyV2(s => DependencyContainer.ServiceProvider.GetService<IUomManager>(DependencyContainer.ServiceProvider.Instance).FetchSlate(s));
        }

        /// <summary>
        /// Gets the Variant of Variable Object.
        /// </summary>
        /// <param name="simObject">The Simulation Object.</param>
        /// <param name="itemDescription">The Item Description.</param>
        /// <param name="lockValue">the lock value</param>
        /// <returns>The Variant of Variable based on the itemDescription.</returns>
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject");
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException("itemDescription");
            }

            // Objects that are not variables give null rather than an error, so this strategy can
            // be asked about any sim object.
            IVariableInstance variable = simObject as IVariableInstance;
            if (variable == null)
            {
                return null;
            }

            return this.ReadVariantValue(itemDescription, lockValue, variable);
        }

        /// <summary>
        /// Gets the VarType of Variable Instance as object type.
        /// </summary>
        /// <param name="simObject"> The Variable Instance for which object type is to be retrieved.</param>
        /// <returns>The Variable Type.</returns>
        public string GetObjectType(ISimObject simObject)
        {
            // A non-variable object gives a null object type rather than an exception.
            return (simObject as IVariableInstance)?.VarType;
        }

        /// <summary>
        /// This method call based on itemDescription against the used key using below dictionary.
        /// </summary>
        /// <param name="itemDescription">The DescriptionItem.</param>
        /// <param name="lockValue">The lockValue.</param>
        /// <param name="variable">The Variant of Variable.</param>
        /// <returns>The Variant.</returns>
        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, IVariableInstance variable)
        {
            Variant variant = null;
            // The dictionary is keyed by the item property, so an unregistered property only logs
            // a warning and returns null.
            if (this.variantStrategies.TryGetValue(itemDescription.Property, out var variantStrategy))
            {
                variant = variantStrategy.GetVariant(variable, itemDescription, lockValue);
            }
            else
            {
                LogUtilities.LogWarning($"VariantFromVariableStrategy: IData Strategy not available for item property:{itemDescription.Property} Variable:{variable.Name} Item:{itemDescription.ObjectName}");
            }

            return variant;
        }
        #region Private Methods
        /// <summary>
        /// Gets the strategy for the supported keyword.
        /// </summary>
        private void AddStrategies()
        {
            this.variantStrategies.Add(SupportedKeywords.VALUE, new VariantFromVariableValueStrategyV2());
            this.variantStrategies.Add(SupportedKeywords.ERRORLIST, new VariantFromVariableErrorListStrategyV2());
            this.variantStrategies.Add(SupportedKeywords.BADGE, new VariantFromVariableBadgeStrategyV2());
            this.variantStrategies.Add(SupportedKeywords.SOLVEDSTATUS, new VariantFromVariableSolvedStatusStrategyV2());
            this.variantStrategies.Add(SupportedKeywords.FIXABLEORFREEABLE, new VariantFromVariableFixableOrFreeableStrategyV2());
            this.variantStrategies.Add(SupportedKeywords.SPECIFICATION, new VariantFromVariableSpecificationStrategyV2());
            this.variantStrategies.Add(SupportedKeywords.ISSPECIFIEDOVERRIDDENDIRECTLY, new VariantFromVariableSpecifiedOverriddenStrategyV2());
            // Tracking-off data points are served by a strategy with a different naming pattern,
            // but it sits in the same variable keyword table.
            this.variantStrategies.Add(SupportedKeywords.ISTRACKINGGLOBALOFF, new VariableIsTrackingGlobalOffDataPoint());
        }

        /// <summary>
        /// Gets the units strategy notice for the supported keyword.
        /// </summary>
        /// <param name="uomSlateNameFunc">UomSlateName Function.</param>
        private void AddUnitsStrategies(Func<string, UomSlate> uomSlateNameFunc)
        {
            this.variantStrategies.Add(SupportedKeywords.LISTOFUNITS, new VariantFromVariableListOfUnitsStrategyV2());
            // The unit strategy gets the slate function passed to the constructor, which may be
            // null.
            this.variantStrategies.Add(SupportedKeywords.UOM, new VariantFromVariableUomStrategyV2(uomSlateNameFunc));
        }
        #endregion
    }
}
