using System;

namespace TDMAccess
{
    /// <summary>
    /// This Class Exposes the Installation info of TDM. This class is a singleton class. 
    /// </summary>
    public class TDMInstallInfo
    {
        
        private static TDMInstallInfo _instance=null; //TDMInstallInfo Instance variable.
        private string assembly_Dir_Path;
        private string cmpFile_Dir_Path;
        private string bmpFile_Dir_Path;
        private string helpFile_Dir_Path;
        private string pdnFile_Dir_Path;
        private string tdm_tmp_folder_path;//holds the complete temp folder path.
        private string m_UserAppDataFolder; //holds the user applications settings folder (ends w/a '\')
        private string m_MyDocumentsFolder; // Stores the path to My Documents folder for log file use
        private string m_TDMRootRegKey;
        private int m_TDMMajorVer;
        private int m_TDMMinorVer;
        private string m_VCVersion;     // VC version
        
        private bool IsTDMBinPathLookUpFromRegistry;

		/// <summary>
		/// This Property returns CMP Files location
		/// </summary>
        public string CMPDIRECTORYPATH
        {
            get
            {
                return cmpFile_Dir_Path;
            }
        }

		/// <summary>
		/// This Property returns the BMP Files location
		/// </summary>
        public string BMPDIRPATH
        {
            get
            {
                return bmpFile_Dir_Path;
            }
        }

		/// <summary>
		/// This Property returns the Help Dir location
		/// </summary>
        public string HELPDIRPATH
        {
            get
            {
                return helpFile_Dir_Path;
            }
        }

		/// <summary>
		/// This Property returns the PDN Files location
		/// </summary>
        public string PDNTOOLRESDIRPATH
        {
            get
            {
                return pdnFile_Dir_Path;
            }
        }

        public bool TDMBINPATH_LOOKUP_FROMREGISTRY
        {
            get { return IsTDMBinPathLookUpFromRegistry; }
        }

        /// <summary>
        /// This Property returns the TDM Temp Folder location
        /// </summary>
        /// 
        public string TDM_TMP_FOLDER_PATH
        {
            get
            {
                return tdm_tmp_folder_path;
            }
        }

        /// <summary>
        /// This Property returns the User App Folder location
        /// </summary>
        public string USER_APP_FOLDER_PATH
        {
            get
            {
                return m_UserAppDataFolder;
            }
        }

        /// <summary>
        /// This Property returns the path for the MyDocuments folder
        /// </summary>
        public string MYDOCUMENTS_FOLDER_PATH
        {
            get
            {
                return m_MyDocumentsFolder;
            }
        }

        /// <summary>
        /// This Returns the TDM Version Registry key
        /// </summary>
        public string TDMRegKeyRoot
        {
            get
            {
                return m_TDMRootRegKey;
            }
        }

        /// <summary>
        /// This returns the TDM Installation major version number
        /// </summary>
        /// <returns></returns>
        public int TDMMajorVer
        {
            get
            {
                return m_TDMMajorVer;
            }
        }

        /// <summary>
        /// This returns the TDM Installation minor version number
        /// </summary>
        /// <returns></returns>
        public int TDMMinorVer
        {
            get
            {
                return m_TDMMinorVer;
            }
        }

        /// <summary>
        /// This returns the bin directory path for the TDM assemblies
        /// </summary>
        /// <returns></returns>
        public string TDMBinDir
        {
            get
            {
                return assembly_Dir_Path;
            }
        }

        /// <summary>
        /// Accessor for VC version prop.
        /// </summary>
        public string VC_VERSION
        {
            get { return m_VCVersion; }
        }

        /// <summary>
        /// Everything is read once here. After that, only SetTDMGUIOption changes the folder paths.
        /// </summary>
        private TDMInstallInfo()
		{
            TDMInstallInfoWrapper tdmInstInfo = new TDMInstallInfoWrapper();
            m_TDMRootRegKey         = tdmInstInfo.GetTDMRootRegKey();
            IsTDMBinPathLookUpFromRegistry = tdmInstInfo.IsTDMBinPathLookUpFromRegistry();
            m_TDMMajorVer           = tdmInstInfo.GetTDMMajorVersion();
            m_TDMMinorVer           = tdmInstInfo.GetTDMMinorVersion();
            assembly_Dir_Path       = tdmInstInfo.GetBinPath();
            
			string parentDirPath = assembly_Dir_Path;
			bool foundFlag		 = false;
			
			// Searches up to four parent levels above the bin folder for a CMPFiles folder. If
			// none is found, all four resource paths stay null. GetParent returns null at the
			// drive root, where the search stops.
			for(int i = 0; i < 4; i++)
			{
				System.IO.DirectoryInfo parentDir = System.IO.Directory.GetParent(parentDirPath);
				if(parentDir == null)
					break;
				parentDirPath = parentDir.FullName;
				
				if(!foundFlag && System.IO.Directory.Exists(parentDirPath + "\\CMPFiles") )
				{
					cmpFile_Dir_Path  = parentDirPath + "\\CMPFiles";
					bmpFile_Dir_Path  = parentDirPath + "\\BMP";
					helpFile_Dir_Path = parentDirPath + "\\Help";
					pdnFile_Dir_Path  = parentDirPath + "\\PDNFiles";
					foundFlag         = true;
				}

				if(foundFlag)
					break;
			}

            FileAccess fileAcc  = new FileAccess();
            m_UserAppDataFolder = fileAcc.GetUserFolderPath();
            m_MyDocumentsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // An empty string replaces null so that callers building log paths do not fail, after
            // the user has been warned.
            if (m_MyDocumentsFolder == null)
            {
                System.Windows.Forms.MessageBox.Show("Unable to retrieve user's Documents folder setting", "'MyDocuments' Missing");
                m_MyDocumentsFolder = "";
            }
            // When a remote channel is present, the temp folder comes from the shared file access
            // instance instead of the local one.
            if (RemoteChannel.getInstance().CHANNEL != null)
                tdm_tmp_folder_path = fileAcc.getInstance().getTmpDirectory();
            else
                tdm_tmp_folder_path = fileAcc.getTmpDirectory();
            m_VCVersion = tdmInstInfo.GetVCVersionInfo();
		}
        /// <summary>
        /// This returns an instance of this TDMInstallInfo.
        /// </summary>
        public static TDMInstallInfo GetInstance()
        {
            if(_instance==null)
                _instance=new TDMInstallInfo();

            return _instance;
        }

		/// <summary>
		/// This method sets the GUI option folder paths.
		/// </summary>
		public void SetTDMGUIOption(string strCMPDirPath,string strBMPDirPath,string strHelpDirPath,string strPDNFilesDirPath)
		{
			cmpFile_Dir_Path  = strCMPDirPath;
			bmpFile_Dir_Path  = strBMPDirPath;
			helpFile_Dir_Path = strHelpDirPath;
			pdnFile_Dir_Path  = strPDNFilesDirPath;
		}

    }
}
