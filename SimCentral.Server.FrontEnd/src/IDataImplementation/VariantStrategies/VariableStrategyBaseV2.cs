namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System;
  using System.Linq;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Class for simulation's related logic that could reused by all variable's strategies.
    /// </summary>
    [System.CLSCompliant(false)]
    public abstract class VariableStrategyBaseV2 : IVariantStrategyV2<IVariableInstance>
    {
        public abstract Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue);

        /// <summary>
        /// Validates the object and the item description.
        /// </summary>
        /// <param name="simObject">The object to validate.</param>
        /// <param name="itemDescription">The item description to validate.</param>
        protected static void Validate(IVariableInstance simObject, ItemDescriptionV2 itemDescription)
        {
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject");
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException("itemDescription");
            }
        }

        protected static IVariableData GetArrayElement(IVariableInstance simObject, string arrayElementName)
        {
            // Matches element names without regard to case; elements with no component name are
            // skipped, and null is returned when nothing matches.
            return simObject.VariableDataList.FirstOrDefault(element => element.ComponentName != null && element.ComponentName.Equals(arrayElementName, StringComparison.OrdinalIgnoreCase));
        }
        // ReSharper disable once UnusedParameter.Local
        public string GetObjectType(IVariableInstance simObject)
        {
            // A null variable throws here, since no null check is made.
            return simObject.VarType;
        }
    }
}
