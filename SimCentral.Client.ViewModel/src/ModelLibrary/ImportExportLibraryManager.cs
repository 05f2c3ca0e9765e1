/*
 * Lets the user pick a .libx file with a shared file dialog and passes the chosen path to the
 * client data model's library manager to import or export a library. The constructor sets up the
 * dialog once with the extension, filter and starting folder. Each operation then points the
 * dialog at the folder last used for that same operation, with export and import tracked
 * separately, and falls back to the libraries folder. Import first runs without overwriting; a
 * non-empty result leads to a confirmation dialog that, on OK, repeats the import with overwrite.
 * The class is exported to MEF as a shared part, so one instance and its remembered folders serve
 * every caller.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Utilities;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Windows;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    [Export(typeof(IImportExportLibraryManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImportExportLibraryManager : IImportExportLibraryManager
    {
        private readonly IApplicationEnvironment applicationEnvironment;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// The one dialog service is used for both saving and opening; each call changes
        /// InitialDirectory and FileName on it before showing it.
        /// </summary>
        private readonly IFileDialogService importExportFile;
        private readonly IDisplayMessageService displayMessageService;
        /// <summary>
        /// Set only after the user picks a file to import, and kept apart from the export folder so
        /// each dialog reopens where that operation last left off.
        /// </summary>
        private string lastImportedLibraryPath;
        private string lastExportedLibraryPath;

        [ImportingConstructor]
        public ImportExportLibraryManager(
            IClientDataModel clientDataModel,
            IFileDialogService fileDialogService,
            IApplicationEnvironment applicationEnvironment,
            IDisplayMessageService displayMessageService)
        {
            clientDataModel.ThrowIfNullArgument("clientDataModel");
            fileDialogService.ThrowIfNullArgument("fileDialogService");
            applicationEnvironment.ThrowIfNullArgument("applicationEnvironment");
            displayMessageService.ThrowIfNullArgument("displayMessageService");

            this.clientDataModel = clientDataModel;
            this.importExportFile = fileDialogService;
            this.applicationEnvironment = applicationEnvironment;
            this.displayMessageService = displayMessageService;

            // Only the starting values; both operations overwrite InitialDirectory before they
            // show the dialog.
            this.importExportFile.InitialDirectory = applicationEnvironment.MyLibrariesFolder;
            this.importExportFile.DefaultExtType = ".libx";
            this.importExportFile.FilterCriteria = ModelLibraryResources.ImportExportLibraryFilter;
        }

        // Export the selected library name into the provided user's desired file.
        public void ExportLibrary(string libraryName)
        {
            // Start in the last exported location if it is still valid, otherwise in the libraries folder.
            this.importExportFile.InitialDirectory = FileUtilities.IsDirectoryValid(lastExportedLibraryPath) ? lastExportedLibraryPath : this.applicationEnvironment.MyLibrariesFolder;

            // Suggests the library name as the file name, so the user can accept it as it is.
            this.importExportFile.FileName = libraryName;
            this.importExportFile.SaveFile();
            // The file name is read back from the dialog after SaveFile; an empty value is treated
            // as no choice, and nothing is exported.
            string userfilename = this.importExportFile.FileName;
            if (!string.IsNullOrEmpty(userfilename))
            {
                this.clientDataModel.LibraryManager.ExportLibrary(libraryName, userfilename);
                // Stored only after ExportLibrary returns, so if the export throws, the previous
                // folder is kept.
                lastExportedLibraryPath = Path.GetDirectoryName(userfilename);
            }
        }

        // Import the selected file to a library of the same name as a file. An existing library
        // is replaced only after the user confirms.
        public void ImportLibrary()
        {
            // Start in the last imported location if it is still valid, otherwise in the libraries folder.
            this.importExportFile.InitialDirectory = FileUtilities.IsDirectoryValid(this.lastImportedLibraryPath) ? this.lastImportedLibraryPath : this.applicationEnvironment.MyLibrariesFolder;

            this.importExportFile.OpenFile();
            string importFileName = this.importExportFile.FileName;
            if (!importFileName.IsNullOrEmpty())
            {
                // Stored before the import call, so the next dialog opens in this folder even if
                // the import fails or is cancelled at the overwrite prompt.
                this.lastImportedLibraryPath = Path.GetDirectoryName(importFileName);
                // A non-empty result means a library of that name already exists
                if (!string.IsNullOrEmpty(this.clientDataModel.LibraryManager.ImportLibrary(importFileName, false)))
                {
                    this.ShowLibraryExistMessage(importFileName);
                }
            }
        }

        /// <summary>
        /// Names the library after the file without folder or extension; for example, a path ending
        /// in "Pumps.libx" is shown as "Pumps".
        /// </summary>
        internal void ShowLibraryExistMessage(string importFileName)
        {
            string dialogMsg = string.Format(CultureInfo.CurrentCulture, ModelLibraryResources.LibraryExistsAndRename, Path.GetFileNameWithoutExtension(importFileName));
            MessageBoxResult msgResult = this.displayMessageService.DisplayMessage(
                dialogMsg,
                ModelLibraryResources.LibraryDialogTitle,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Asterisk,
                ModelLibraryResources.ImportDialogAction);

            if (msgResult == MessageBoxResult.OK)
            {
                // Second call with overwrite set to true; its return value is not checked.
                this.clientDataModel.LibraryManager.ImportLibrary(importFileName, true);
            }
        }
    }
}
