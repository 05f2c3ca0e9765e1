namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Engineering.Models;

    /// <summary>
    /// Class for simulation's related logic that could reused by all model's strategies.
    /// </summary>
    public abstract class ModelStrategyBaseV2
    {
        /// <summary>
        /// Validates the object and the item description.
        /// </summary>
        /// <param name="simObject">The object to validate.</param>
        /// <param name="itemDescription">The item description to validate.</param>
        protected static void Validate(ISimObject simObject, ItemDescriptionV2 itemDescription)
        {
            // Both checks run before any strategy reads the object, so a null argument fails here
            // with its own parameter name.
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject");
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException("itemDescription");
            }
        }

        // ReSharper disable once UnusedParameter.Local
        public string GetObjectType(ISimObject simObject)
        {
            // Objects that are not models give a null type string rather than throwing.
            return (simObject as ModelBase)?.ItemTypeString;
        }
    }
}
