namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// The outcome of a query to an external historian.
    /// </summary>
    public class HistorianQueryResult
    {
        public HistorianQueryStatus Status { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>Whether the AF root element of the query was found.</summary>
        public AFRootStatus AFRootStatus { get; set; }
    }

    public enum HistorianQueryStatus
    {
        None,
        Success,
        Failed,
        ServerError,
        UnsupportedError
    }

    public enum AFRootStatus
    {
        NotChecked,
        Success,
        Error
    }
}
