namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using Ixvoto.Utilities.Logging;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// Creating and importing libraries, and pasting copied objects.
    /// </summary>
    internal partial class ClientDataAccess
    {
        /// <summary>
        /// Asks the server for a new library (named by the server when the name is empty); once the
        /// command has run, the libraries are fetched again, which brings the new one.
        /// </summary>
        public void CreateLibrary(string libraryName)
        {
            if (proxy != null)
            {
                try
                {
                    int handle = proxy.CreateLibrary(libraryName);
                    LogUtilities.LogInfo("Command: Create Library: {0}.", libraryName);
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, CreateLibrary)", handle);

                    AddCommand(handle, cmd => ListLibraries());
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                }
            }
        }

        /// <summary>
        /// Imports a library file's data. The server refuses to replace a library of the same name
        /// unless the import is forced, and answers with a free library name; else it answers with
        /// the import command's handle: once it has run, the libraries are fetched again, and the
        /// result is empty.
        /// </summary>
        public string ImportLibrary(string libraryName, MemoryStream libDataStream, bool forceImport)
        {
            if (proxy == null)
            {
                return null;
            }

            try
            {
                LogUtilities.LogInfo("Command: Import Library: {0}.", libraryName);
                var result = proxy.CheckAndImportLibrary(libraryName, libDataStream, forceImport);
                if (!int.TryParse(result, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var handle))
                {
                    return result;
                }

                AddCommand(handle, cmd => ListLibraries());
                return string.Empty;
            }
            catch (CommunicationObjectFaultedException ex)
            {
                LogUtilities.LogError(ex);
                OnCommunicationException(ex);
                return null;
            }
        }

        /// <summary>
        /// Pastes the objects that the last copy put on the server's clipboard into the unit of
        /// work's owner.
        /// </summary>
        public void PasteSimObject(UnitOfWorkMsg work)
        {
            if (proxy != null)
            {
                try
                {
                    work.UserName = Environment.UserName;
                    int handle = proxy.PasteSimObject(work);
                    LogUtilities.LogInfo("Command: Paste.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, Paste)", handle);

                    AddCommand(handle, cmd => proxy.ClearCommandHandle(cmd));
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                }
            }
        }
    }
}
