namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Interface to MiniPiManager. Used for Dependency Injection
    /// </summary>
    public interface IMiniPiManager
    {
        /// <summary>
        /// Launches the Mini Pi Window for the process view.
        /// </summary>
        void OpenMiniPiWithClick();
    }
}
