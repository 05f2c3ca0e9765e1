/*
 * Exception type that carries only a message for model conversion failures.
 */
using System;
namespace SimCentral.Server.SimulationBuilding.Engineering.Exceptions
{
    public class ModelConversionException : Exception
    {
        public ModelConversionException(string errorMsg)
            : base(errorMsg) { }
    }
}
