namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Describes a simulation server log object
    /// </summary>
    public interface ILog : ISimObject
    {
        /// <summary>
        /// Full text of the server log entry.
        /// </summary>
        string LogDetails { get; set; }
    }
}
