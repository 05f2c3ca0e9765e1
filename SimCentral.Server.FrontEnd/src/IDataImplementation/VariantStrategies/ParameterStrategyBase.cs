namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using NewCode;
  using System;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Class for parameter's related logic that could reused by all model's strategies.
    /// </summary>
    public abstract class ParameterStrategyBase
    {
        /// <summary>
        /// Validates the object and the item description.
        /// </summary>
        /// <param name="simObject">
        /// The object to validate.
        /// </param>
        /// <param name="itemDescription">
        /// The item description to validate.
        /// </param>
        protected static void Validate(IParameterInstance simObject, ItemDescriptionV2 itemDescription)
        {
            // Both checks run before a parameter is read, so a null argument fails with its own
            // parameter name.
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
        public string GetObjectType(IParameterInstance simObject)
        {
            // Unlike the other base classes, a null parameter throws here instead of returning a
            // null type.
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject");
            }
            return simObject.ParameterType;
        }
    }
}
