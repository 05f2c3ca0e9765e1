/*
 * Builds a fixed browse filter with the same shape as FilterExtensions.Make, but with no values
 * supplied by the caller.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// Filter helper methods
    /// </summary>
    public static class FilterHelper
    {
        /// <summary>
        /// This function constructs a filter suitable for browsing the IBrowse
        /// </summary>
        /// <returns>The constructed filter</returns>
        public static Filter BuildIBrowseFilter()
        {
            var filter = new Filter();

            // The operands are literal strings equal to the attribute names themselves, so these
            // terms compare SimName with the text SimName and DataType with the text DataType.
            var simNameInequalityExpression = new InequalityExpression()
            {
                Attribute = @"SimName",
                Operator = Operator.Equal,
                Operand = @"SimName"
            };

            var dataTypeInequalityExpression = new InequalityExpression()
            {
                Attribute = @"DataType",
                Operator = Operator.Equal,
                Operand = @"DataType"
            };

            // The ObjectKey operand is the boxed int -1, whereas Make passes a string, or null,
            // here.
            var modelKeyInequalityExpression = new InequalityExpression()
            {
                Attribute = @"ObjectKey",
                Operator = Operator.Equal,
                Operand = -1
            };

            var simNameAndDataTypeCompoundExpression = new CompoundExpression()
            {
                Left = simNameInequalityExpression,
                Operator = BinaryOperator.And,
                Right = dataTypeInequalityExpression
            };

            // Nested left-first as in Make: the SimName/DataType pair is the left operand of the
            // outer And, and ObjectKey is the right.
            filter.FilterCriteria = new CompoundExpression()
            {
                Left = simNameAndDataTypeCompoundExpression,
                Operator = BinaryOperator.And,
                Right = modelKeyInequalityExpression
            };

            return filter;
        }
    }
}
