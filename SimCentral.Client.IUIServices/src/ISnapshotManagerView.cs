namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Marker interface for SnapshotManager User Control
    /// </summary>
    public interface ISnapshotManagerView
    {
        /// <summary>
        /// Binding context of the snapshot manager.
        /// </summary>
        object DataContext { get; set; }
    }
}
