namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// Represents a binary operation between two Filter Entities
    /// </summary>
    public class CompoundExpression : FilterEntity
    {
        /// <summary>
        /// Gets or sets Left part of the binary operation
        /// </summary>
        public FilterEntity Left { get; set; }

        /// <summary>
        /// Gets or sets the binary Operator in the operation
        /// </summary>
        public BinaryOperator Operator { get; set; }

        /// <summary>
        /// Gets or sets Right part of the binary operation
        /// </summary>
        public FilterEntity Right { get; set; }
    }
}
