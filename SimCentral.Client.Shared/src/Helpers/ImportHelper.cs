/*
 * Imports a file the user picks in a file dialog. ExecuteImport first sets up the dialog from the
 * options dictionary, then opens it. It reads the whole chosen file into a memory stream and hands
 * that stream to the context's ImportFromFile. An IOException raised while reading or importing is
 * shown as an error message box, and any other exception goes to the caller.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Action = System.Action;
using System.Collections.Generic;

namespace SimCentral.Client.Shared.Helpers
{
    public static class ImportHelper
    {
        public static async Task ExecuteImport(IImportFileContext contextObj, IDispatcherInvoke dispatcherInvoke, IFileDialogService fileDialogService, IDisplayMessageService displayMessageService, Dictionary<string, string> options)
        {
            // The dialog is set up before OpenFile so that the CSV extension, filter and folder
            // apply to this dialog.
            ConfigureFileDialogService(fileDialogService, options);

            try
            {
                fileDialogService.OpenFile();
                // If FileName is empty after the dialog closes, no stream is read and no import is
                // run.
                if (!string.IsNullOrEmpty(fileDialogService.FileName))
                {
                    using (var importFileDataStream = GetImportStream(fileDialogService.FileName))
                    {
                        await contextObj.ImportFromFile(importFileDataStream).ConfigureAwait(false);
                    }
                }
            }
            catch (IOException ioException)
            {
                // Because of ConfigureAwait(false), the catch may run on a different thread, so
                // the message box is shown through dispatcherInvoke.
                dispatcherInvoke.Execute(() =>
                {
                    displayMessageService.DisplayMessage(ioException.Message, "Import Error", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                });
            }
        }

        private static void ConfigureFileDialogService(IFileDialogService fileDialogService, Dictionary<string, string> options)
        {
            // Without an "ImportFormat" entry, the dialog keeps whatever settings it already had.
            if (!options.TryGetValue("ImportFormat", out string importFormat))
            {
                return;
            }

            // The check ignores case, so "csv" and "Csv" both match. Any other format leaves the
            // dialog unchanged.
            if (importFormat.ToUpperInvariant() == "CSV")
            {
                fileDialogService.DefaultExtType = ".csv";
                fileDialogService.FilterCriteria = "Import File (*.csv)|*.csv";
                fileDialogService.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        public static System.IO.MemoryStream GetImportStream(string importedFile)
        {
            // A null, empty or whitespace path returns null and opens no file.
            if (string.IsNullOrWhiteSpace(importedFile))
            {
                return null;
            }

            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

            // The file handle is closed once its bytes are in memory, so the import reads only the
            // in-memory copy.
            using (System.IO.Stream stream = System.IO.File.OpenRead(importedFile))
            {
                stream.CopyTo(memoryStream);
            }

            return memoryStream;
        }
    }
}
