using System;


namespace SimCentral.Client.IDataAndIBrowse.Wrapper.KeepAlive
{
    /// <summary>
    /// Defines the members required of a keep-alive helper.
    /// </summary>
    public interface IKeepAliveHelper
    {
        /// <summary>
        /// Raised when the connection is lost.
        /// </summary>
        event System.EventHandler ConnectionLost;

        /// <summary>
        /// Sends a keep alive request to the current site.
        /// </summary>
        void KeepAlive();

        /// <summary>
        /// Kills the helper, possibly making it unusable.
        /// </summary>
        void Kill();
    }
}
