using Ixvoto.Utilities.Env;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Utilities;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Provides a way to define additional arguments needed for Export to File
    /// </summary>
    public interface IExportToFileContext
    {
        /// <summary>
        /// The filename to export the content of the popup panel to.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Export may run off the UI thread, so UI work goes through this dispatcher.
        /// </summary>
        IDispatcherInvoke DispatcherInvoke { get; }

        ISystemEnvironment Environment { get; }

        /// <summary>
        /// Takes in options and exports the content to a stream.
        /// </summary>
        /// <param name="options">Handed in by the Export Panel as a Named GUID which corresponds to the specific exportable element</param>
        Task<Stream> ExportToFile(Dictionary<string, string> options);
    }
}
