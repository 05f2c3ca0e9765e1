namespace SimCentral.Server.Engineering.GibbsReactorTools.LagrConfig
{
    /// <summary>
    /// Expansion kind for a name list. The numbering differs from the 0/1/2 type codes used in
    /// ElemBalance.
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
