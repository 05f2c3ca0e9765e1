namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System.Linq;

    /// <summary>
    /// Variant from Variable List Of Units Strategy for URL Extraction.
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableListOfUnitsStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">The item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>Marshaled Type of Slate Names in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // Unlike the sibling strategies, this read does not call Validate first.
            var varType = simObject.VarType;
            // Only the display names are sent, in the order of the type's display units; for
            // example two units give a two-entry string array.
            var unitNameArray = this.GetVariableTypeObject(varType).UomDisplayUnits.Select(item => item.DisplayName).ToArray();

            // The change check is given a new array on every read, so whether it reports no change
            // depends on how the comparer compares arrays.
            if (!VariantComparer.IsLastValueChanged(itemDescription, unitNameArray))
            {
                return null;
            }

            return VariantFactory.MakeVariantValue(unitNameArray);
        }

        /// <summary>
        /// While Data Flows through are getting External System Handling  this function is used to get the Variable Type Object in order to enable handling of External and local units
        /// </summary>
        /// <param name="variableType">The Variable Type.</param>
        /// <returns>The Variable Type Object.</returns>
        public virtual VariableType GetVariableTypeObject(string variableType)
        {
            // This is virtual so a subclass can resolve the type from a different source, for
            // example to handle external and local units.
            return SystemVariableTypes.GetVariableTypeObject(variableType);
        }
    }
}
