using System;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl; 
using System.Windows.Forms;
using System.Management; //code for finding security  for a file in NTFS 

namespace TDMAccess
{
    /// <summary>
    /// Summary description for FileAccess.
    /// </summary>
    public class FileAccess : FileBelbeno
    {
        private string fName;
        public System.IO.FileInfo getFileInfo(
            string path
            )
        {
            return new System.IO.FileInfo(path);
        }

        /// <summary>
        /// When a remoting channel is configured, this returns the server's FileBelbeno through the
        /// well-known "FILEWrapper" object. Otherwise it returns a new local instance.
        /// </summary>
        public FileBelbeno getInstance()
        {
            //00_04 After Changes in Config XML..for remote date
            RemoteChannel channel = RemoteChannel.getInstance();
            if (channel.CHANNEL != null)
            {
                FileBelbeno fileAccess = null;
                string svrRef = null;

                // Opening the well-known object...
                try
                {
                    // Will cause crash in case of unknown Versions
                    // But handle it with discretion
                    svrRef = "tcp://" + channel.SERVER + ":" + channel.PORT + "/FILEWrapper";
                    // The proxy is created without contacting the server. Connection failures
                    // surface on the first call, which is getInstance below.
                    fileAccess = (FileBelbeno)Activator.GetObject(typeof(FileBelbeno), svrRef);
                    if (fileAccess.Equals(null))
                    {
                        Console.WriteLine("Error: unable to locate server");
                        return null;
                    }
                    return fileAccess.getInstance();
                }
                catch (System.Exception e)
                {
                    // The error is shown to the user and then rethrown, so callers still have to
                    // handle the exception.
                    MessageBox.Show("Exiting: unable to locate server:"
                        + channel.SERVER + ", Port:" + channel.PORT,
                        "Server not responding", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    throw e;
                }
            }
            else
            {
                return new FileAccess();
            }
        }

        public bool CompatibleMode()
        {
            // Returns true only when the install key exists and has an "OldTDMRoot" value,
            // whatever that value contains.
            bool bret = false;    // If Key is "MachInstalled" =1 Then MNext Version.
            Microsoft.Win32.RegistryKey localMachineKey = null;
            TDMInstallInfo rInfo = TDMInstallInfo.GetInstance();
            string stdmKey = rInfo.TDMRegKeyRoot;

            localMachineKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(stdmKey);
            object oRetVal = "";
            if (localMachineKey != null)
            {
                oRetVal = localMachineKey.GetValue("OldTDMRoot");
                bret = (oRetVal != null);
                localMachineKey.Close();
            }
            return bret;
        }
        public string GetOldTDMRoot()
        {
            Microsoft.Win32.RegistryKey localMachineKey = null;
            TDMInstallInfo rInfo = TDMInstallInfo.GetInstance();
            string stdmKey = rInfo.TDMRegKeyRoot;
            localMachineKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(stdmKey);
            object oRetVal = "";
            if (localMachineKey != null)
            {
                oRetVal = localMachineKey.GetValue("OldTDMRoot");
                localMachineKey.Close();
            }
            // Returns an empty string when the key or the value is missing.
            return (oRetVal == null ? "" : oRetVal.ToString());
        }
        #region File Path related methods
        public string GetCommonAppFolderPath()
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            string commonAppFolderPath;
            if (!instance.GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.SharedLibrary, out commonAppFolderPath))
            {
                // When no configured common path exists, this falls back to
                // %ProgramData%\SIMSCI\TDM.
                commonAppFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\SIMSCI\TDM";
            }
            return commonAppFolderPath;
        }
        public string GetUserFolderPath()
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            string userDir;
            if (!instance.GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out userDir))
            {
                // When no configured user path exists, this falls back to the roaming
                // %AppData%\SIMSCI\TDM.
                userDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\SIMSCI\TDM";
            }
            return userDir;
        }
        public bool IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo optionInfo)
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            return instance.IsOptionEnabled(optionInfo);
        }

        public string GetAppProductName()
        {
            string productName;
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            if (!instance.GetDescDtls(TDMAppConfigUtil.DescInfo.ProductName, out productName))
            {
                productName = "application";
            }
            return productName;
        }
        public string GetCorporateConfigFilesFolderPath()
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            string corpConfigPath;
            if (!instance.GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.CorporateLibrary, out corpConfigPath))
            {
                // The corporate config falls back to the common application folder, not the user
                // folder.
                return GetCommonAppFolderPath();
            }
            return corpConfigPath;
        }
        public string GetSystemLibraryFolderPath()
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            string sysLibFolderPath;
            if (!instance.GetLibfileFolderpath(TDMAppConfigUtil.PathInfo.SystemLibrary, out sysLibFolderPath))
            {
                return GetCommonAppFolderPath();
            }
            return sysLibFolderPath;
        }
        public string GetUserLibraryFolderPath()
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            string userLibFolderPath;
            if (!instance.GetLibfileFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out userLibFolderPath))
            {
                return GetUserFolderPath();
            }
            return userLibFolderPath;
        }
       
        public string GetSystemConfigFilesFolderPath()
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            string sysConfigFolderPath;
            if (!instance.GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.SystemLibrary, out sysConfigFolderPath))
            {
                return GetCommonAppFolderPath();
            }
            return sysConfigFolderPath;
        }
        public string GetUserConfigFilesFolderPath()
        {
            TDMAppConfigUtil instance = TDMAppConfigUtil.GetInstance();
            string userDir;
            if (!instance.GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out userDir))
            {
                return GetUserFolderPath();
            }
            return userDir;
        }
       
        #endregion

        #region File/Directory access functions
        public DirectoryInfo getDirectoryInfo(string path)
        {
            DirectoryInfo d1 = new DirectoryInfo(path);
            return d1;
        }

        public DirectoryInfo[] getDirectories(string path)
        {
            DirectoryInfo d1 = new DirectoryInfo(path);

            return d1.GetDirectories();
        }

        public FileInfo[] getFiles(string path)
        {
            DirectoryInfo d1 = new DirectoryInfo(path);

            return d1.GetFiles();
        }

        public string[] getLogicalDrives()
        {
            return Environment.GetLogicalDrives();
        }

        public bool FileExists(string path)
        {
            return (File.Exists(path));
        }

        public bool DirectoryExists(string path)
        {
            try
            {
                DirectoryInfo d1 = new DirectoryInfo(path);

                return d1.Exists;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public void FileDelete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (System.Exception ex)
            {
                // Only failures on .lb1 files are shown to the user; every failure reaches the
                // caller.
                if (path.EndsWith(".lb1"))
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Library Operation Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                Console.WriteLine(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// In remote mode the deletion runs on the server. Every failure is swallowed, so callers
        /// cannot tell whether anything was deleted.
        /// </summary>
        public void DirectoryDelete(string path)
        {
            try
            {
                RemoteChannel channel = RemoteChannel.getInstance();
                if (channel.CHANNEL != null)
                {
                    getInstance().DirectoryDelete(path);
                }
                else
                {
                    System.IO.Directory.Delete(path, true);
                }
            }
            catch (System.Exception)
            {
            }
        }

        private string tdm_tmp_folder_path = null;
        /// <summary>
        /// The path is worked out once per instance and cached, including in remote mode.
        /// </summary>
        public string getTmpDirectory()
        {
            if (tdm_tmp_folder_path == null)
            {
                RemoteChannel channel = RemoteChannel.getInstance();
                if (channel.CHANNEL != null)
                {
                    //00_04 After Changes in Config XML..for remote date
                    tdm_tmp_folder_path = getInstance().getTmpDirectory();
                }
                else
                {
                    // Tries TMP, then TEMP, then the current directory, taking the first one that
                    // exists.
                    string strPath = System.Environment.GetEnvironmentVariable("TMP");
                    if (!System.IO.Directory.Exists(strPath))
                    {
                        strPath = System.Environment.GetEnvironmentVariable("TEMP");
                        if (!System.IO.Directory.Exists(strPath))
                        {
                            strPath = System.IO.Directory.GetCurrentDirectory();
                        }
                    }
                    // GetTempFileName creates a uniquely named empty file. Deleting it and reusing
                    // its name gives the folder a per-call unique suffix, TDM~<name>.
                    string fileName = System.IO.Path.GetTempFileName() ;
                    string strTempDir = "TDM~";
                    if (System.IO.File.Exists(fileName))
                    {
                        try
                        {
                            System.IO.File.Delete(fileName);
                            strTempDir += System.IO.Path.GetFileNameWithoutExtension(fileName) ;
                        }
                        catch(Exception exp)
                        {
                            // If the temporary file cannot be deleted, the shared folder name
                            // "TDM~" is used instead.
                            strTempDir = "TDM~";
                            MessageBox.Show("Temporary file :'"+fileName+"' could not be deleted","File deletion failed",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                            Console.WriteLine(exp.Message);
                        }
                    }
                    
                    // The path is cached even when creating the folder fails, so later calls
                    // return a folder that may not exist.
                    tdm_tmp_folder_path = strPath + @"\" + strTempDir;

                    if (!System.IO.Directory.Exists(tdm_tmp_folder_path))
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(tdm_tmp_folder_path);
                        }
                        catch (System.Exception ex)
                        {
                            MessageBox.Show("The temporary directory :'" +
                                tdm_tmp_folder_path + "' could not be created", "Severe error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            }
            return tdm_tmp_folder_path;
        }


        public bool CreateDirectory(string userDir)
        {
            try
            {
                RemoteChannel channel = RemoteChannel.getInstance();
                if (channel.CHANNEL != null)
                {
                    //00_04 After Changes in Config XML..for remote date
                    getInstance().CreateDirectory(userDir);
                }
                else
                {
                    if (!System.IO.Directory.Exists(userDir))
                    {
                        System.IO.Directory.CreateDirectory(userDir);
                        return true;
                    }
                }
                // Returns true only when a local folder was newly created. An existing folder
                // gives false.
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Create the files and folder for TDM..Under Common App Data..Common to 
        /// all users..for Class 3 and Class2(B, not applicable..class 1 (A) not
        /// applicable until user mode
        /// </summary>
        public bool CheckAndCreateCFG(string userCfgDir,string userCfgFile)
        {
            // Returns true when the config file already exists. Otherwise it makes sure the folder
            // exists and returns false, so the caller is expected to create the file.
            if (System.IO.File.Exists(userCfgFile))
            {
                return true;
            }
            else
            {
                try
                {
                    if (!System.IO.Directory.Exists(userCfgDir))
                    {
                        System.IO.Directory.CreateDirectory(userCfgDir);
                    }
                    //Class 3..created =>false,
                    return false;
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
        }
        #endregion

        public FileAccess(string fileName)
        {
            fName = fileName;
        }

        public FileAccess()
        {
        }
        // Following function will be called only in the ApplyUserAccess (for User and Corp Lib) and
        //  AddLibrary (for System and User Lib), since for NT 4.0 these lib is read aonly at it accessed based
        // on NTFS Security attribute...
        public string getUserName()
        {
            WindowsIdentity user = WindowsIdentity.GetCurrent();

            string strWHole = user.Name;

            // Strips a "DOMAIN\" prefix and then any "@suffix". For example, "CORP\jdoe@x" becomes
            // "jdoe".
            string strDCWithCompName = strWHole.Substring(strWHole.IndexOf(@"\") + 1);
            string strwithoutDomain = strDCWithCompName;
            if (strDCWithCompName.IndexOf('@') != -1)
                strwithoutDomain = strDCWithCompName.Substring(0, strDCWithCompName.IndexOf("@"));

            return strwithoutDomain;
        }

        //To Check IF Server is Running in The Remote Mode for this TDM Client
        public bool IsValidFileNameForMgmtObj(string fileName)
        {
            RemoteChannel channel = RemoteChannel.getInstance();
            if (channel.CHANNEL != null)
            {
                return getInstance().IsValidFileNameForMgmtObj(fileName);
            }
            else
            {
                try
                {
                    FileInfo fInfo = new FileInfo(fileName);
                    // Only checks that a WMI security-setting object can be built for the path.
                    // Any exception counts as invalid.
                    ManagementObject fileSet = new ManagementObject(
                        "Win32_LogicalFileSecuritySetting.Path='" + fileName + "'");
                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Since this function is used only for the Other than FAT Support.. and the 
        /// FAT Part uses FileCopy to handle Windows 95
        /// there is no remote enabled function that is written for this
        /// Avoid calling this function for FILECOPY
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="destinationFile"></param>
        public void fileCopyWACL(string sourceFile, string destinationFile)
        {
            try
            {
                // The destination is deleted first because File.Copy without overwrite throws when
                // the target exists. Only the access rules are copied; ownership is not.
                if (File.Exists(destinationFile)) File.Delete(destinationFile);
                File.Copy(sourceFile, destinationFile);
                FileSecurity fSecurity = File.GetAccessControl(sourceFile,
                    AccessControlSections.Access);
                File.SetAccessControl(destinationFile, fSecurity);
            }
            catch (PlatformNotSupportedException)
            {
                // No ACLs on this platform: the copy stands without them.
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.StackTrace);
                throw;
            }
        }

		public void getAccessInfo(string fileName, out bool readOk, out bool writeOk)
		{
			//00_04 After Changes in Config XML..for remote date
			readOk = false;
			writeOk = false;
            RemoteChannel channel = RemoteChannel.getInstance();
            if (channel.CHANNEL != null)
			{
                // In remote mode the flags come from the server. Locally, any failure leaves both
                // flags false.
                getInstance().getAccessInfo(fileName, out readOk, out writeOk);
            }
			else
			{


			try 
			{
				// This overwrites the filename given to the constructor.
				fName = fileName;
				FileInfo fInfo = new FileInfo(fileName);
				// Rules are read as SIDs so they can be cast to SecurityIdentifier and compared
				// below.
				AuthorizationRuleCollection arc = fInfo.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
				readOk = IsAccessAllowed(FileSystemRights.Read, arc); 
				writeOk = IsAccessAllowed(FileSystemRights.Write, arc);
				
			} 
			catch (Exception e) when (e is PlatformNotSupportedException || e is NotImplementedException)
			{
				// No ACLs on this platform: the file's read-only attribute tells.
				FileInfo fileInfo = new FileInfo(fileName);
				readOk = fileInfo.Exists;
				writeOk = fileInfo.Exists && !fileInfo.IsReadOnly;
			}
			catch(Exception ee) 
			{                                
				System.Windows.Forms.MessageBox.Show("local copy");
				System.Windows.Forms.MessageBox.Show(ee.Message);
			}
		}
		}

        /// <summary>
        /// The return value indicates whether the user has been granted
        /// the right specified to the file
        /// </summary>
        /// <param name="right"></param>
        /// <param name="authRuleCollection"></param>
        /// <returns></returns>
        private bool IsAccessAllowed(FileSystemRights right,
            AuthorizationRuleCollection authRuleCollection
            ) 
        {

            bool bret = false;
            bool bIsInheritedDeny = false;          //Managment Object.. if it is inherited..
            bool bIsInheritedAllow = false;          //Managment Object.. if it is inherited..
            // It is specified once where the user is defined.. Hence even if inherited allow is true
            // the value bret wont be set to true

            WindowsIdentity identity = WindowsIdentity.GetCurrent(); 
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            foreach (FileSystemAccessRule rule in authRuleCollection) {

                // A rule applies to the current user's SID or to any group the user belongs to.
                if (identity.User.Equals(
                    rule.IdentityReference) || principal.IsInRole(
                    (System.Security.Principal.SecurityIdentifier ) rule.IdentityReference)) {
                    if (rule.AccessControlType.Equals(AccessControlType.Deny) ) {

                        // First check if AccType is Set to deny.Then if the rights Contained in the 
                        // request permission is defined...
						if ((rule.FileSystemRights & right) != 0)
						{
							// An explicit deny wins at once. An inherited deny is only recorded,
							// and each later matching deny overwrites the flag.
							bIsInheritedDeny = rule.IsInherited;
							// Find a Deny Value and it is not inherited.. return FAlse
							if (!bIsInheritedDeny)
								return false;
						}
                    }
					
                    if (rule.AccessControlType.Equals(AccessControlType.Allow) ) {
                        //Even if IsInherited is true, the value is recorded in a variable
                        // which is evaluated after all rules are checked
						if ((rule.FileSystemRights & right) == right) 
						{
							// Each matching allow overwrites the inherited flag, so it reflects
							// the last matching allow rule.
							bIsInheritedAllow = rule.IsInherited;
							if (!bIsInheritedAllow)
								bret = true; // allowed explicitly and not inherited
						}
                    }
                }
            }
            //If no explicit Allow was found, fall back on the inherited Allow
            // unless an inherited Deny exists
            if (!bret)
				bret = bIsInheritedAllow && (!bIsInheritedDeny); 
            
			return bret;
        }


        /// <summary>
        /// For the given fileName, returns the xml Contents
        /// Does File exists check to remove the Deferencing the
        /// file exceptions  for non existing files
        /// </summary>
        /// <param name="fileName">The Path of the File</param>
        /// <returns>String containing the stream of xml data</returns>
        public String getXmlData(String fileName)
        {
            string xmlData = "";
            RemoteChannel channel = RemoteChannel.getInstance();
            if (channel.CHANNEL != null)
            {
                //00_04
                xmlData = getInstance().getXmlData(fileName);
            }
            else
            {
                // A missing local file gives an empty string rather than an exception.
                if (!File.Exists(fileName))
                    return xmlData;
                TextReader tr1 = new System.IO.StreamReader(fileName);
                xmlData = tr1.ReadToEnd();
                tr1.Close();
            }
			return xmlData;
		}

        /// <summary>
        /// For the given fileName, writes given  datastring into xml format
        /// </summary>
        /// <param name="fileName">The Path of the File</param>
        /// <param name="data">String containing the stream of xml data</param>
        public void setXmlData(String fileName, String data)
        {
            //00_04 After Changes in Config XML..for remote date
            RemoteChannel channel = RemoteChannel.getInstance();
            if (channel.CHANNEL != null)
            {
                getInstance().setXmlData(fileName, data);
            }
            else
            {
                // The data is parsed before saving, so malformed XML throws and the file is left
                // unchanged.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(data);
                doc.Save(fileName);
            }
        }
    }
}
