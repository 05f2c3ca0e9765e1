namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A class to hold and X and Y point.
    /// </summary>
    public class NamedPoint
    {
        /// <summary>
        /// Gets or sets the Name of the object
        /// </summary>
        /// <value>
        /// The name
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Position in X, when used for PointPorts it is the offset from the sim block go this point.
        /// </summary>
        /// <value>
        /// The X position
        /// </value>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the Position in Y, when used for PointPorts it is the offset from the sim block go this point.
        /// </summary>
        /// <value>
        /// The Y position
        /// </value>
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the X2 Position in X
        /// </summary>
        /// <value>
        /// The X2 position
        /// </value>
        public double X2 { get; set; }

        /// <summary>
        /// Gets or sets the Y2 Position in Y
        /// </summary>
        /// <value>
        /// The Y2 position
        /// </value>
        public double Y2 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the object being represented by this point is a point port.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is point port; otherwise, <c>false</c>.
        /// </value>
        public bool IsPointPort { get; set; }

        /// <summary>
        /// Gets or sets the orientation (has meaning only if <see cref="IsPointPort"/> has a value of true).
        /// </summary>
        /// <value>
        /// The orientation. (Meaing only if this object <see cref="IsPointPort"/> value is true.
        /// </value>
        public Orientation Orientation { get; set; }
    }
}
