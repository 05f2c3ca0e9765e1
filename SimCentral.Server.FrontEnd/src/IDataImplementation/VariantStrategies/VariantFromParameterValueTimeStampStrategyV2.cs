/*
 * Produces a two-element array variant of time stamp and value for trending integer and real
 * parameters. GetVariant reads the time from the item's TimeVariableReference and reads the
 * instance value as a double. It converts the value to the requested unit when a qualifier is
 * present, and returns null only when the value is NaN. There is no last-value comparison, so
 * every read of a number yields a variant.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromParameterValueTimeStampStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                // A null parameter yields null instead of throwing.
                return null;
            }

            var dataPoint = GetDataPoint(simObject, itemDescription, out double parameterValue);
            parameterValue = ConvertValue(simObject, itemDescription, parameterValue);            
            return GetVariant(parameterValue, dataPoint);
        }

        private static double GetDataPoint(IParameterInstance simObject, ItemDescriptionV2 itemDescription, out double parameterValue)
        {
            // The time stamp is read from the item's time variable reference on every call.
            var dataPoint = itemDescription.TimeVariableReference.Value;
            parameterValue = GetParameterValue(simObject);
            return dataPoint;
        }

        private static double GetParameterValue(IParameterInstance simObject)
        {
            double parameterValue = 0;

            // Data types other than integer and real leave the value at 0.
            switch (simObject.ParameterDataType)
            {
                case ParameterDataType.ldtInteger:
                    // The boxed value is unboxed as int and then widened to double. InstanceValue
                    // must hold an int, or the cast throws.
                    parameterValue = (int)simObject.InstanceValue;
                    break;
                case ParameterDataType.ldtReal:
                    parameterValue = (double)simObject.InstanceValue;
                    break;
            }

            return parameterValue;
        }

        private static Variant GetVariant(double parameterValue, double timeStep)
        {
            // For example, time 12.5 and value 3.0 give the array [12.5, 3.0]. A NaN value gives
            // null.
            return double.IsNaN(parameterValue) ? null : VariantFactory.MakeVariantValue(new[] { timeStep, parameterValue });
        }

        private static double ConvertValue(IParameterInstance simObject, ItemDescriptionV2 itemDescription, double parameterValue)
        {
            // Without a unit qualifier, or with a NaN value, the value passes through unchanged.
            if (string.IsNullOrEmpty(itemDescription.UnitQualifier) || double.IsNaN(parameterValue))
            {
                return parameterValue;
            }

            // Converts between the qualifier's unit and the parameter's internal unit for the
            // parameter's type.
            return UomConverter.Convert(itemDescription.UnitQualifier, simObject.InternalUnit, parameterValue, simObject.ParameterType, true);
        }
    }
}
