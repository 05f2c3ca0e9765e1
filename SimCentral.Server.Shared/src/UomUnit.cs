namespace SimCentral.Server.Shared
{
    /// <summary>
    /// unit of measurement
    /// </summary>
    public class UomUnit
    {
        /// <summary>
        /// Gets or sets unit name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value Unit value addition
        /// </summary>
        public double AdditionConstant { get; set; }

        /// <summary>
        /// Gets or sets value Unit value multiplication
        /// </summary>
        public double MultiplicationConstant { get; set; }
    }
}
