/*
 * Reports a parameter's unit of measure in the slate named by the item's UnitQualifier, returned
 * only when the unit text changes. GetUnit returns the internal unit for a null name or "No
 * Slate". It returns an empty string when there is no lookup function or the slate is not found,
 * and null when the slate has no entry for the parameter's type. GetVariant turns that null into
 * an empty string.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromParameterUomStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        /// <summary>
        /// This function may be null, in which case every named slate behaves as not found.
        /// </summary>
        private readonly Func<string, UomSlate> uomSlateNameFunc;

        public VariantFromParameterUomStrategyV2(Func<string, UomSlate> uomSlateNameFunc)
        {
            this.uomSlateNameFunc = uomSlateNameFunc;
        }

        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // A null unit from GetUnit becomes an empty string, so the variant never holds null.
            var unit = GetUnit(simObject, itemDescription.UnitQualifier) ?? string.Empty;
               
            return !VariantComparer.IsLastValueChanged(itemDescription, unit)
                ? null
                : VariantFactory.MakeVariantValue(unit);
        }

        /// <summary>
        /// A null slateName is treated like "No Slate" and returns the internal unit.
        /// </summary>
        public string GetUnit(IParameterInstance simObject, string slateName)
        {
            // Return internal Unit, if no slate AND do not convert 
            if (slateName == null || slateName.Equals("No Slate", StringComparison.Ordinal))
            {
                // The internal unit is returned as is, with no conversion.
                return simObject.InternalUnit;
            }
            // Convert to input slate UOM
            var uomSlate = uomSlateNameFunc?.Invoke(slateName);
            if (uomSlate == null)
            {
                // An unknown slate, or a missing lookup function, gives an empty unit.
                return string.Empty;
            }

            // The slate maps parameter type names to units. A type the slate does not list gives
            // null here.
            return !uomSlate.VariableTypes.TryGetValue(simObject.ParameterType, out var retUnits)
                ? null
                : retUnits;
        }
    }
}
