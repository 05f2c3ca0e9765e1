namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// CLASS Variant from Variable UOM Strategy for IData Integration
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableUomStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// UomSlate Name Delegate Member Property.
        /// </summary>
        private readonly Func<string, UomSlate> uomSlateNameFunc;

        /// <summary>
        /// New Constructor to set the uomSlateNameFunc delegate
        /// </summary>
        /// <param name="uomSlateNameFunc">The UomSlate Name Func</param>
        public VariantFromVariableUomStrategyV2(Func<string, UomSlate> uomSlateNameFunc)
        {
            this.uomSlateNameFunc = uomSlateNameFunc;
        }

        /// <summary>
        /// Method provides all the uoms related to the Simulation Builder
        /// </summary>
        /// <param name="uomManager">The UomManager Instance.</param>
        /// <returns>New Instance of VariableStrategyUOM.</returns>
        public static VariantFromVariableUomStrategyV2 Create(IUomManager uomManager)
        {
            // The manager's FetchSlate becomes the lookup for every slate name that does not start
            // with the Sim prefix.
            return new VariantFromVariableUomStrategyV2(uomManager.FetchSlate);
        }

        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns> Marshaled Type of Unit in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // A change check is not done here, so the unit is sent on every read. itemDescription
            // is used directly first and only then with ?., so a null item throws before the
            // conditional access matters.
            return VariantFactory.MakeVariantValue(this.GetUnit(itemDescription.UnitQualifier, simObject.InternalUnit, simObject.VarType, itemDescription?.ObjectFullKeyName?.FirstName));
        }

        /// <summary>
        /// Get the Unit for this variable, based on unit Qualifier and variable Internal Unit.
        /// </summary>
        /// <param name="slateName"> UOM Slate Name of the associated variable </param>
        /// <param name="internalUnit"> Interal unit of measure of the variable</param>
        /// <param name="varType">The variable type.</param>
        /// <param name="simName">Sim Name of the associated variable.</param>
        /// <param name="localSlates">collection of caller sim local slates.</param>
        /// <returns> UOM/text based on variable details </returns>
        public string GetUnit(string slateName, string internalUnit, string varType, string simName, IEnumerable<ISlate> localSlates = null)
        {
            // An empty slate name or the exact, case-sensitive text "No Slate" means the
            // variable's internal unit is sent unchanged.
            if (!string.IsNullOrEmpty(slateName) && !slateName.Equals("No Slate", StringComparison.Ordinal))
            {
                ISlate dataSrv = this.GetUOMSlate(slateName, simName, localSlates);

                if (dataSrv != null)
                {
                    // When the slate has no entry for this variable type the result is null, which
                    // is different from the empty string returned when no slate is found.
                    return dataSrv.VariableTypes.TryGetValue(varType, out var unitName) ? unitName : null;
                }

                return string.Empty;
            }
            else
            {
                return internalUnit;
            }
        }

        /// <summary>
        /// Retrieves Slate for Sim specific and Basic localization slates.
        /// </summary>
        /// <param name="slateName">The name of the Slate to be retrieved.</param>
        /// <param name="simName">The Simulation Name.</param>
        /// <param name="localSlates">The Sim Local Slates.</param>
        /// <returns>The Slate.</returns>
        private ISlate GetUOMSlate(string slateName, string simName, IEnumerable<ISlate> localSlates)
        {
            ISlate dataSrv = null;
            // A name such as "Sim:Metric" is read from the named simulation's own slates; the
            // prefix match is case-sensitive, while the later name matches are not.
            if (string.Equals(slateName.Split(':')[0], "Sim", StringComparison.Ordinal))
            {
                // Only the text after the last colon is kept, so "Sim:a:b" looks up slate "b".
                slateName = slateName.Split(':').LastOrDefault();
                var simulations = DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).Simulations;
                var sim = simulations.FirstOrDefault(c => string.Equals(c.Item1.Name, simName, StringComparison.OrdinalIgnoreCase));
                var simulation = sim?.Item1 as ISimulation;
                // A passed-in set of local slates is always replaced here, so the parameter has no
                // effect on the result.
                localSlates = simulation?.Slates;
                dataSrv = localSlates?.FirstOrDefault(s => string.Equals(s.Name, slateName, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // A strategy built without a slate function finds no shared slate.
                dataSrv = this.uomSlateNameFunc?.Invoke(slateName);
            }

            return dataSrv;
        }
    }
}
