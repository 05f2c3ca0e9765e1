/*
 * Shows a save dialog for picking an Excel output path. The dialog starts in the last directory
 * the caller recorded, or else in a folder under the user's application-data folder. The method
 * does not update LastOpenDirPath itself: it returns the chosen directory through an out
 * parameter, and the caller must store it there for the next dialog to open in that directory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace TDMPlot
{
    public class PlotUtil
    {
        private string m_UserAppDataFolder;
        private string m_LastOpenDirPath;

        public string LastOpenDirPath
        {
            get
            {
                return m_LastOpenDirPath;
            }
            set
            {
                m_LastOpenDirPath = value;
            }
        }

        public PlotUtil()
        {
            // This is the fallback initial directory when no usable last directory is set; it is
            // not created here.
            m_UserAppDataFolder = (string)System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ZALDELIN\\TDM";
            m_LastOpenDirPath = null;
        }

        public string GetExcelFilePathFromSaveFileDlg(out bool isDialogResultOK,out string directoryPath)
        {
            string filePath = "";
            directoryPath = "";

            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.AddExtension = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.DefaultExt = ".xls";

            // A stale or deleted last directory falls back to the application-data folder instead
            // of being passed to the dialog.
            if (m_LastOpenDirPath != null && Directory.Exists(m_LastOpenDirPath))
                saveFileDialog.InitialDirectory = m_LastOpenDirPath;
            else
                saveFileDialog.InitialDirectory = m_UserAppDataFolder;

            saveFileDialog.Filter = "Excel files (*.xls)|*.xls|All files (*.*)|*.*";

            saveFileDialog.FilterIndex = 1;
            saveFileDialog.Title = "Save Excel file as";

            // On cancel, both the returned path and directoryPath stay empty strings.
            isDialogResultOK = (saveFileDialog.ShowDialog() == DialogResult.OK);

            if (isDialogResultOK)
            {
                filePath = saveFileDialog.FileName;

                // The match is case-insensitive and looks anywhere in the name, so "data" becomes
                // "data.xls", while "a.XLS" and "a.xlsx" stay unchanged.
                if (filePath.IndexOf(".xls", StringComparison.OrdinalIgnoreCase) == -1) // .xls extension is not there
                    filePath += ".xls";

                directoryPath = Path.GetDirectoryName(saveFileDialog.FileName);                
            }

            // The dialog is disposed on both the OK and cancel paths before returning.
            saveFileDialog.Dispose();

            return filePath; 
        }
    }
}
