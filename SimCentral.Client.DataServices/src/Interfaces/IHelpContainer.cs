using System.Collections.Generic;

using NextGenServices.Proxy.ISimSessionService;

using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Used by IHelpService to create help requests. This is used because help requests
    /// could be sent to the server for various sim objects including models and libraries.
    /// </summary>
    public interface IHelpContainer
    {
        /// <summary>
        /// Display name of the help container, used when a help request is built for it.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Tells help requests which kind of sim object this container is, such as a model or a
        /// library.
        /// </summary>
        string HelpContainerType { get; }

        Help HelpInstance { get; set; }

        IHelpContainer HelpObjectContainer { get; }

        /// <summary>
        /// Returns false when the content could not be loaded into a help object.
        /// </summary>
        bool LoadHelpObject(IEnumerable<byte> content);

        /// <summary>
        /// Applies a server item change notice to this container's help data.
        /// </summary>
        void ProcessDirtyItemsForHelp(Messages.ItemMsg item);
    }
}
