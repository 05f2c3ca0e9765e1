/*
 * Adds an import command to the library view: the user picks a file, it is checked and read as
 * text, and the text is forwarded to the server. The constructor points the injected file dialog
 * at the migration filter and at a start folder taken from the add-in's DefaultImportPath setting,
 * and binds the command to ImportFromPPDX. When the command runs, the chosen path goes to the
 * source reader for permission, extension and content checks. It then goes to the unit-of-work
 * sender together with the library passed as the command parameter. A failed check produces a
 * warning message rather than an exception.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Windows.Input;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Migration.Resources;
using SimCentral.Client.Shared.ExtensibilityPoints;
using SimCentral.Client.Shared.Helpers;
using System.ComponentModel.Composition;
using System.Windows;
using SimCentral.Client.Migration.Interfaces;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Client.Migration
{
    /// <summary>
    /// Since we use MEF, make these classes into metadata so we can find it in the MEF catalog
    /// </summary>
    [LibraryViewExtension]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MigrationExtensions
    {
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService messageService;
        private readonly IMigrationSourceReader migrationSourceReader;
        private readonly IMigrationUOWSender migrationUOWSender;

        /// <summary>
        /// Every dependency is null-checked before any of them is used, so a missing MEF export
        /// fails here rather than when the command runs.
        /// </summary>
        [ImportingConstructorAttribute]
        public MigrationExtensions([Import("Migration")]IAddin addin, 
            IFileDialogService fileDialogService,
            IDisplayMessageService messageService,
            IMigrationSourceReader migrationSourceReader,
            IMigrationUOWSender migrationUOWSender)
        {
            (addin).ThrowIfNullArgument(nameof(addin));
            fileDialogService.ThrowIfNullArgument(nameof(fileDialogService));
            messageService.ThrowIfNullArgument(nameof(messageService));
            migrationSourceReader.ThrowIfNullArgument(nameof(migrationSourceReader));
            migrationUOWSender.ThrowIfNullArgument(nameof(migrationUOWSender));

            // The command parameter is typed as ILibrary, and the bound library becomes the target
            // of the import.
            this.ImportFromPPDXCommand = new DelegateCommand<ILibrary>(this.ImportFromPPDX);
            this.fileDialogService = fileDialogService;
            this.messageService = messageService;
            this.fileDialogService.FilterCriteria = MigrationResources.FilterCriteria;
            // Environment tokens are expanded, so "%USERPROFILE%\Imports" becomes a path under the
            // current user's profile; a null setting would make ExpandEnvironmentVariables throw.
            var importDirectory = (string)addin.Configuration["DefaultImportPath"];
            var importDirectoryPath = Environment.ExpandEnvironmentVariables(importDirectory);
            this.fileDialogService.InitialDirectory = importDirectoryPath;
            this.migrationSourceReader = migrationSourceReader;
            this.migrationUOWSender = migrationUOWSender;
        }

        [CommandInformation(100, "ImportFromPPDX", typeof(MigrationResources), Group = "Library")]
        public ICommand ImportFromPPDXCommand { get; }

        /// <summary>
        /// Holds the text of the last file read; it keeps that value after the method returns.
        /// </summary>
        internal string MigrationFileString { get; set; }

        public void ImportFromPPDX(ILibrary context)
        {
            // A null or empty FileName after the dialog ends the import without any message.
            this.fileDialogService.OpenFile();           
            string filepath = this.fileDialogService.FileName;

            if (!string.IsNullOrEmpty(filepath))
            {
                // Both checks run on the full path; SupportFileType only tests its suffix, so
                // "C:\data\Water.IKC" passes.
                bool fileCanRead = this.migrationSourceReader.CheckFilePermission(filepath);
                bool canHandle = this.migrationSourceReader.SupportFileType(filepath);

                if (canHandle && fileCanRead)
                {
                    // A null result means the file vanished or could not be read, and it gets the
                    // same warning as a rejected file.
                    this.MigrationFileString = this.migrationSourceReader.ConvertToString(this.fileDialogService.FileName);
                    if (this.MigrationFileString == null)
                    {
                        this.messageService.DisplayMessage(Resources.MigrationResources.ValidPPDXMsg, Resources.MigrationResources.ImportFromPPDX, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    // Path.GetFileName keeps the extension, so "C:\data\Water.ikc" is sent as
                    // "Water.ikc". The returned task is not awaited, so this method returns once
                    // sending has started.
                    this.migrationUOWSender.SendMigrationDataToServer(Path.GetFileName(this.fileDialogService.FileName), this.MigrationFileString, context);
                }
                else
                {
                    this.messageService.DisplayMessage(Resources.MigrationResources.ValidPPDXMsg, Resources.MigrationResources.ImportFromPPDX, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }
}
