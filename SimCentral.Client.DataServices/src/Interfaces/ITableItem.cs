namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The ITableItem interface.
    /// </summary>
    public interface ITableItem : IGridItem, ISequencible
    {
        /// <summary>
        /// Gets or sets the old position in the collection
        /// </summary>
        int PrevSequenceId { get; set; }
    }
}
