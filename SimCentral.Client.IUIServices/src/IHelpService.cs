using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.IUIServices
{
    public interface IHelpService
    {
        /// <summary>
        /// Launches help window with the corresponding context, which is the id in help file.
        /// </summary>
        /// <param name="context">string context</param>
        void LaunchHelp(string context);

        /// <summary>
        /// Launches help from model.
        /// </summary>
        /// <param name="simObject">simObject</param>
        void LaunchHelp(ISimObject simObject);

        /// <summary>
        /// Gets or sets whether offline or online help topics are to be accessed
        /// </summary>
        bool IsHelpModeOffline { get; set; }
    }
}
