namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Provides methods to invoke MELNOVO Help Viewer
    /// </summary>
    public interface IAVEVAHelpViewerService
    {
        /// <summary>
        /// Launches the MELNOVO Help Viewer depending upon the specified context
        /// </summary>
        /// <param name="context">The context - Activator or Portal</param>
        void LaunchMELNOVOHelpViewer(string context);
    }
}
