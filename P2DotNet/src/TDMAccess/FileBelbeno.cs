using System.IO;

namespace TDMAccess
{
    /// <summary>
    /// Interface class for file wrapper class.
    /// </summary>
    public interface FileBelbeno
    {
         /// <summary>
         /// Returns the file wrapper instance used by callers.
         /// </summary>
         FileBelbeno getInstance();
        
        // File class related functions
        bool FileExists(string path);
        bool DirectoryExists(string path);

        // old mode
        bool CompatibleMode();
       
        // all application dependent paths.
        string GetCommonAppFolderPath();
        /// <summary>
        /// Library and config paths here are expected to match what TDMAppConfigUtil reads from the
        /// application settings.
        /// </summary>
        string GetUserFolderPath();
        string GetCorporateConfigFilesFolderPath();
        string GetSystemLibraryFolderPath();
        string GetUserLibraryFolderPath();
        string GetSystemConfigFilesFolderPath();
        string GetUserConfigFilesFolderPath();
        // end to all application specific paths

        string GetAppProductName();
        string GetOldTDMRoot();

        // returns false if feature option access is restricted.
        bool IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo optionInfo);

        // DirectoryInfo related functionality
        void FileDelete(string path);
        void DirectoryDelete(string path);
        string getTmpDirectory();

         bool CreateDirectory(string userDir);

         bool CheckAndCreateCFG(string userCfgDir, string userCfgFile);
         bool IsValidFileNameForMgmtObj(string fileName);

         string getUserName();

         /// <summary>
         /// Copies a file together with its access control list.
         /// </summary>
         void fileCopyWACL(string sourceFile, string destinationFile);

        /// <summary>
        /// Both flags are out values, so callers get read and write access in one call.
        /// </summary>
        void getAccessInfo(string fileName, out bool readOk, out bool writeOk);
        DirectoryInfo getDirectoryInfo(string path);
        DirectoryInfo[] getDirectories(string path);
        FileInfo[] getFiles(string path);
        FileInfo getFileInfo(string path);

        string[] getLogicalDrives();

        string getXmlData(string fileName);
        void setXmlData(string fileName, string data);
    }
}
