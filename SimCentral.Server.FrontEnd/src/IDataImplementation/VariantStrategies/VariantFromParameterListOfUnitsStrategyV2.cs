using System;
using System.Linq;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    /// <summary>
    /// Sends the display names of the units valid for the parameter's variable type.
    /// </summary>
    [CLSCompliant(false)]
    public class VariantFromParameterListOfUnitsStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // step1 validate precondition
            Validate(simObject, itemDescription);  
 
            // step2 get the type of the variable
            var parameterType = simObject.ParameterType;
            var variableType = GetVariableTypeObject(parameterType);

            if (variableType == null)
            {
                // Unknown variable types produce no unit list and leave the last value untouched.
                return null;
            }

            // step3 get the list of supported units
            var units = variableType.UomDisplayUnits
                .Select(displayUnit => displayUnit.DisplayName)
                .ToArray();

            // step4 check if the value of the variant was changed 

            // step 5 comparison if values passed are not null and they are identical (no need to send variant)
            if (itemDescription.LastObjectValue != null && units.SequenceEqual((string[]) itemDescription.LastObjectValue))
            {
                // Same names in the same order count as unchanged; a reordered list is resent.
                return null;
            }

            // step6 finally make a variant & store a new value

            itemDescription.LastObjectValue = units;
            return VariantFactory.MakeVariantValue(units);
        }

        /// <summary>
        /// Virtual so the variable type lookup can be replaced.
        /// </summary>
        public virtual VariableType GetVariableTypeObject(string type)
        {
            return SystemVariableTypes.GetVariableTypeObject(type);
        }
    }
}
