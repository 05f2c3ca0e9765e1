namespace SimCentral.Server.Engineering.GibbsReactorTools.Lagrange
{
    /// <summary>
    /// Same values as the LagrConfig enum, so the two are kept in step when either changes.
    /// </summary>
    internal enum ExpansionType
    {
        /// <summary>
        /// The elemt list
        /// </summary>
        ElemtList = 0,
        /// <summary>
        /// The comp list
        /// </summary>
        CompList = 1,
        /// <summary>
        /// The scalar
        /// </summary>
        Scalar = 2
    }
}
