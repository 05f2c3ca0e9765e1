namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// The following are the possible binary filter operators in Archestra:
    /// </summary>
    public enum BinaryOperator : int
    {
        /// <summary>
        /// Logical and
        /// </summary>
        And = 0,
        /// <summary>
        /// Logical or
        /// </summary>
        Or
    }
}
