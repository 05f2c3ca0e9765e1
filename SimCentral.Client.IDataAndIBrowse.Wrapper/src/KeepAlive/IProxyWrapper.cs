namespace SimCentral.Client.IDataAndIBrowse.Wrapper.KeepAlive
{
/// <summary>
    /// Represents a wrapper around a data wrapper proxy.
    /// </summary>
    public interface IProxyWrapper
    {
        /// <summary>
        /// Gets a value indicating whether the wrapper is connected to its ASB V3 data service.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Connects the wrapper to its ASB V3 data service.
        /// </summary>
        void Connect();

        /// <summary>
        /// Issues a keep-alive request to the wrapper's ASB V3 channel.
        /// </summary>
        void KeepAlive();
}
}
