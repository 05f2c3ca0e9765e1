namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Threading.Tasks;

    using NextGenServices.Proxy.ISimSessionService;

    /// <summary>
    /// Tracks all open libraries and which one is active.
    /// </summary>
    public interface ILibraryManager
    {
        /// <summary>
        /// This counter is used to give new tab names unique numbers when a tab is renamed.
        /// </summary>
        int RenameTabCounter { get; set; }
        ObservableCollection<ILibrary> Libraries { get; }
        ILibrary ActiveLibrary { get; set; }

        /// <summary>
        /// Raised when manager properties such as ActiveLibrary change, so bound views refresh.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Processes a unit of work for the LibraryManager which processes the unit of work
        /// for all libraries.
        /// </summary>
        void ProcessUnitOfWorkOnLibraries(
            Messages.UnitOfWorkMsg work, 
            //// ReSharper disable once UnusedParameter.Global
            System.Lazy<IReadOnlyList<ILibrary>> customLibs);

        /// <summary>
        ///     Find a library by its name
        /// </summary>
        /// <param name="libraryName"> name of the library </param>
        /// <returns> The found library </returns>
        ILibrary FindLibrary(string libraryName);

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        void OnPropertyChanged(string propertyName);

        /// <summary>
        /// Asks the server to delete the library; the result tells whether the deletion succeeded.
        /// </summary>
        Task<bool> DeleteLibrary(string libraryName);

        /// <summary>
        /// Setting canForceImport allows an import that would otherwise be refused.
        /// </summary>
        string ImportLibrary(string importFileName, bool canForceImport = false);

        /// <summary>
        /// The export path must include the file name and extension.
        /// </summary>
        Task ExportLibrary(string libraryName, string exportFileWithPathAndExtension);
    }
}
