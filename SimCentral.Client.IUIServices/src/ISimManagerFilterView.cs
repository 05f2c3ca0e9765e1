namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Marker interface for Simulation Manager Filter User Control
    /// </summary>
    public interface ISimManagerFilterView
    {
        /// <summary>
        /// Exposes the binding context without depending on the concrete control.
        /// </summary>
        object DataContext { get; set; }
    }
}
