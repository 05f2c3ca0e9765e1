using System;

namespace SimCentral.ExcelAddIn.Utilities.View.Exceptions
{
    /// <summary>
    /// A cell's formula is not one of the add-in's formulas in the form =NAME(arguments).
    /// </summary>
    [Serializable]
    public class InvalidFormulaException : Exception
    {
        public InvalidFormulaException(string message) : base(message)
        {
        }

        protected InvalidFormulaException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
