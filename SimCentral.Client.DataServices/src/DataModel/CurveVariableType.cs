namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// An enumeration used to represent the types used for column headings in the Data table.
    /// Needs to stay in sync with StreamConstants.maxCurveVariableIndex.
    /// </summary>
    public enum CurveVariableType
    {
        /// <summary>
        /// The value names are used as column heading types, and the count must match the maximum
        /// curve variable index.
        /// </summary>
        Independent,
        Dependent,
        Parametric
    }
}
