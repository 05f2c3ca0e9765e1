namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The IPortGraphicalObject interface.
    /// </summary>
    public interface IPortGraphicalObject : IModel
    {
        /// <summary>
        /// Gets or sets the X2.
        /// </summary>
        double X2 { get; set; }

        /// <summary>
        /// Gets or sets the Y2.
        /// </summary>
        double Y2 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsPointPort.
        /// </summary>
        bool IsPointPort { get; set; }
    }
}
