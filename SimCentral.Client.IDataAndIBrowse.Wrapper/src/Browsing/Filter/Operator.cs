namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// The following are the possible filter operators in Archestra:
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// Equal to filter
        /// </summary>
        Equal = 0,
        /// <summary>
        /// Not equal to filter
        /// </summary>
        NotEqual,
        /// <summary>
        /// Less than filter
        /// </summary>
        LessThan ,
        /// <summary>
        /// Less than or equal to filter
        /// </summary>
        LessThanOrEqual,
        /// <summary>
        /// Greater than filter
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Greater than or equal to filter
        /// </summary>
        GreaterThanOrEqual,
        /// <summary>
        /// Like filter
        /// </summary>
        Like,
        /// <summary>
        /// Not like filter
        /// </summary>
        NotLike,
        /// <summary>
        /// Between filter
        /// </summary>
        Between,
        /// <summary>
        /// Not between filter
        /// </summary>
        NotBetween,
        /// <summary>
        /// In filter
        /// </summary>
        In,
        /// <summary>
        /// Not in filter
        /// </summary>
        NotIn,
        /// <summary>
        /// Match Filter
        /// </summary>
        Match,

        // The client's name for Equal.
        Equals = Equal
    }
}
