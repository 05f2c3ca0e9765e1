using System;
using Ixvoto.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    /// <summary>
    /// Sends a real parameter's value, converted to the qualifier's unit and sent only when
    /// changed.
    /// </summary>
    [CLSCompliant(false)]
    public class VariantFromRealParameterStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        /// <summary>
        /// Resolved from the container when each instance is built.
        /// </summary>
        private readonly IVarTypeUtils varTypeUtils = DependencyContainer.ServiceProvider.GetService<IVarTypeUtils>(DependencyContainer.ServiceProvider.Instance);

        public Variant GetVariant(
            IParameterInstance simObject,
            ItemDescriptionV2 itemDescription,
            object lockValue)
        {
            // step1 validate precondition
            Validate(simObject, itemDescription);

            // step2 read the value of the variable from the underlying model
            return GetVariantValue(simObject, itemDescription);
        }

        private Variant GetVariantValue(IParameterInstance simObject, ItemDescriptionV2 itemDescription)
        {
            // An array element that cannot be read yields no variant.
            double variableValue;
            // step2 read value of the variable from the underlying model we have to check for array and non array values
            if (string.IsNullOrEmpty(itemDescription.ArrayElementName))
            {
                // The instance value must be boxed as a double; a boxed int here throws
                // InvalidCastException.
                variableValue = (double)simObject.InstanceValue;
            }
            else if (((ITrackable)simObject).TryGetArrayElementValue(
                        itemDescription.ArrayElementName, out object value))
            {
                variableValue = (double)value;
            }
            else
            {
                return null;
            }

            // step3 get the unit qualifier, that's passed in the meta broswe / read v2.

            // step4 If we have unitqualifier is not empty
            // find the variable type from unit qualifier and then do a unit conversion fo that variable type
            if (!string.IsNullOrEmpty(itemDescription.UnitQualifier))
            {
                // Variable type comes from the item and parameter together; the object's first
                // name goes to the converter as context.
                var varType = varTypeUtils.GetVariableTypeObject(itemDescription, simObject);
                variableValue = UomHelper.GetConvertedValue(itemDescription.UnitQualifier, simObject.InternalUnit, variableValue,
                    varType, false, itemDescription.ObjectFullKeyName?.FirstName);
            }

            // step5 - See if value has changed since last read. Send variant if changed.
            if (double.IsNaN(variableValue) || !VariantComparer.IsLastValueChanged(itemDescription, variableValue))
            {
                return null;
            }
            return VariantFactory.MakeVariantValue(variableValue);
        }
    }
}
