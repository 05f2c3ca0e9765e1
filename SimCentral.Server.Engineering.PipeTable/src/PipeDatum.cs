namespace SimCentral.Server.Engineering.PipeTable
{
    /// <summary>
    /// Datum for a pipe sch
    /// </summary>
    public class PipeDatum
    {
        #region Public Properties

        /// <summary>
        /// Nominal pipe size.
        /// </summary>
        public string Size;

        /// <summary>
        /// Nominal pipe size.
        /// </summary>
        public string DnSize;

        /// <summary>
        /// Diameter.
        /// </summary>
        public double Diameter;

        /// <summary>
        /// Thickness.
        /// </summary>
        public double Thickness;

        /// <summary>
        /// Skip.
        /// </summary>
        public bool Skip;

        #endregion
    }
}
