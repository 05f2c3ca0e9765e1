namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Thos four types dictate which of the four axes of a XyPlotControl (bottom, left, right, and parametric axes)
    /// we need to use when bringing up the PlotControlNewExtension window (like we do when we want to create a new plot).
    /// This would then contain all of the prefilled information which would be added to the case study, as well,
    /// keep in sync with the assembler plot generator object model for use in output group
    /// </summary>
    public enum CaseStudyVariableParameterAxisType
    {
        /// <summary>
        /// Each value selects one of the four axes of the XY plot. The order matches bottom, left,
        /// right and parametric.
        /// </summary>
        Bottom,
        Left,
        Right,
        Parametric
    }
}
