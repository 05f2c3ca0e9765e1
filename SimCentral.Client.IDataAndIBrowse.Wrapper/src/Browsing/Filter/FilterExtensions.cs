/*
 * Builds browse filters from a simulation name, a data type and an optional model key, as an
 * extension method on the simulation name string.
 */
namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// Filter extension methods
    /// </summary>
    public static class FilterExtensions
    {

        /// <summary>
        /// Returns a new Filter whose criteria are ((SimName equals simName) And (DataType equals
        /// dataType)) And (ObjectKey equals modelKey); sort attributes, selected attributes and
        /// MaxEntities keep the Filter defaults.
        /// </summary>
        public static Filter Make(this string simName, string dataType, string modelKey = null)
        {
            var filter = new Filter();

            var simNameInequalityExpression = new InequalityExpression()
            {
                Attribute = "SimName",
                Operator = Operator.Equal,
                Operand = simName
            };

            var dataTypeInequalityExpression = new InequalityExpression()
            {
                Attribute = "DataType",
                Operator = Operator.Equal,
                Operand = dataType
            };

            // Built even when modelKey is left null, so the ObjectKey term is always present, with
            // a null operand in that case.
            var modelKeyInequalityExpression = new InequalityExpression()
            {
                Attribute = "ObjectKey",
                Operator = Operator.Equal,
                Operand = modelKey
            };

            var simNameAndDataTypeCompoundExpression = new CompoundExpression()
            {
                Left = simNameInequalityExpression,
                Operator = BinaryOperator.And,
                Right = dataTypeInequalityExpression
            };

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
