namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The ISequencible interface.
    /// </summary>
    public interface ISequencible
    {
        /// <summary>
        /// Gets or sets the SequenceId.
        /// </summary>
        int SequenceId { get; set; }
    }
}
