namespace SimCentral.Client.Shared.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.Helpers;

    /// <summary>
    /// Exports a view's content to a file the user picks: the user chooses where to save it (the
    /// view's file name offered), the content is asked of the view (the server makes the file in
    /// the requested format) and written there; a failure is shown to the user.
    /// </summary>
    public static class ExportHelper
    {
        private const string ExcelFilter = "Excel Workbook (*.xlsx)|*.xlsx";

        public static async Task ExecuteExport(
            IExportToFileContext context,
            IFileDialogService fileDialogService,
            IDisplayMessageService displayMessageService,
            Dictionary<string, string> options)
        {
            try
            {
                fileDialogService.FileName = context.FileName;
                if (options != null && options.TryGetValue("ExportFormat", out string format) && format == "Excel")
                {
                    fileDialogService.DefaultExtType = ".xlsx";
                    fileDialogService.FilterCriteria = ExcelFilter;
                }

                fileDialogService.SaveFile();
                string path = fileDialogService.FileName;
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                using (Stream content = await context.ExportToFile(options).ConfigureAwait(false))
                {
                    if (content == null)
                    {
                        throw new IOException($"Nothing was exported to {path}.");
                    }

                    using (Stream file = context.Environment.FileCreate(path))
                    {
                        await content.CopyToAsync(file).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                await ClientExceptionManagerHelper.NotifyExportException(context.DispatcherInvoke, displayMessageService, ex).ConfigureAwait(false);
            }
        }
    }
}
