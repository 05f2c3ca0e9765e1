namespace SimCentral.Client.IUIServices
{
    public interface IFileDialogService
    { 
        /// <summary>
        /// Sets and gets the default extension to be used for opening and saving files.
        /// </summary>
        string DefaultExtType { get;  set; }

        /// <summary>
        /// Sets and gets the filter to be used for opening and saving files.
        /// </summary>
        string FilterCriteria { get; set; }

        /// <summary>
        /// Sets and gets the initial directory of the file dialog.
        /// </summary>
        string InitialDirectory { get; set; }

        /// <summary>
        /// Set after OpenFile or SaveFile. Setting it beforehand also sets the initial name shown
        /// in the dialog.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// OpenFileDialog
        /// </summary>
        void OpenFile();

        /// <summary>
        /// SaveFileDialog
        /// </summary>
        void SaveFile();

        /// <summary>
        /// The SaveFileDialog on the UI thread; the task gives the file name chosen (empty when cancelled).
        /// </summary>
        System.Threading.Tasks.Task<string> BeginSaveFile();

        /// <summary>
        /// When true, an existing file is deleted before it is overwritten.
        /// </summary>
        bool DeleteOnOverwrite { get; set; }
    }
}
