using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shell.Base.View
{
    /// <summary>
    /// The client's file dialogs (<see cref="IFileDialogService"/>): WPF's open and save dialogs over the main
    /// window, with the filter, default extension, folder and file name set; the file name chosen, or an empty one
    /// when the dialog is cancelled. Each importer gets its own (they set their own filter).
    /// </summary>
    [Export(typeof(IFileDialogService))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class FileDialogService : IFileDialogService
    {
        public string DefaultExtType { get; set; }

        public string FilterCriteria { get; set; }

        public string InitialDirectory { get; set; }

        public string FileName { get; set; }

        public bool DeleteOnOverwrite { get; set; }

        public void OpenFile() => Show(new OpenFileDialog());

        public void SaveFile()
        {
            if (Show(new SaveFileDialog()) && DeleteOnOverwrite && File.Exists(FileName))
            {
                File.Delete(FileName);
            }
        }

        public Task<string> BeginSaveFile() =>
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                SaveFile();
                return FileName;
            }).Task;

        private bool Show(FileDialog dialog)
        {
            dialog.Filter = FilterCriteria ?? string.Empty;
            dialog.DefaultExt = DefaultExtType ?? string.Empty;
            dialog.InitialDirectory = InitialDirectory ?? string.Empty;
            dialog.FileName = FileName ?? string.Empty;
            var owner = Application.Current?.MainWindow;
            var chosen = (owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner)) == true;
            FileName = chosen ? dialog.FileName : string.Empty;
            return chosen;
        }
    }
}
