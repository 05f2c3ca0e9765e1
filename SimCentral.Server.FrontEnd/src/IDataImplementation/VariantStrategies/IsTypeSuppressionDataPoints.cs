/*
 * Reports a simulation's type suppression flag as a boolean variant, but only when the flag
 * differs from the value last stored on the item description. GetVariant rejects null arguments
 * and returns null for objects that are not simulations. ReadValue reads the flag and runs the
 * change check while holding lockValue, so callers sharing that lock see the read and the update
 * of LastObjectValue as one step.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using NewCode;
  using SimCentral.Server.SimulationBuilding.Interfaces;
  using System;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;

    /// <summary>
    /// Reads the type suppression flag of a simulation.
    /// </summary>
    public class IsTypeSuppressionDataPoints : IVariantStrategyV2<ISimObject>
    {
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

            return !(simObject is ISimulation simulation) ? null : ReadValue(lockValue, simulation, itemDescription);
        }

        private static Variant ReadValue(object lockValue, ISimulation simulation, ItemDescriptionV2 itemDescription)
        {
            lock (lockValue)
            {
                bool propertyValue = simulation.IsTypeSuppression;

                // A null result means the flag has not changed since the last read, not that it is
                // false.
                return VariantComparer.IsLastValueChanged(itemDescription, propertyValue) ? VariantFactory.MakeVariantValue(propertyValue) : null;
            }
        }

        // ReSharper disable once UnusedParameter.Local
        public string GetObjectType(ISimObject simObject)
        {
            // The type string comes through ISimulationInternal, so a simulation that does not
            // implement it gives null.
            return (simObject as ISimulationInternal)?.ItemTypeString;
        }
    }
}
