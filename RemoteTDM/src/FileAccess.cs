/*
 * Serves file-system, registry and configuration queries from an object that derives from
 * MarshalByRefObject and implements FileBelbeno, so callers can reach its methods across a
 * remoting boundary. Folder lookups ask the TDMAppConfigUtil singleton first. When no folder is
 * configured, they fall back to a fixed subfolder of the machine-wide or per-user application data
 * folder. The file helpers wrap System.IO: some turn failures into false, others show a message
 * box or write to the console and then rethrow. getTmpDirectory and getAccessInfo leave state in
 * the instance (the temporary folder path and the last file checked), and getAccessInfo hands the
 * file's access rules to IsAccessAllowed.
 */
namespace RemoteTDM
{
		using System;
		using System.IO;
		using System.Xml;
		using System.Runtime.Remoting;
		using System.Runtime.Remoting.Channels;
		using System.Runtime.Remoting.Channels.Http;
		using Microsoft.Win32;
		using System.Security;
		using System.Xml.Serialization;
		using TDMRemBelbeno;
		using TDMCtlLib;
		using System.Management;
		using System.Security.Permissions;
		using System.Security.AccessControl;
		using System.Security.Principal;
		using System.Windows.Forms;
		using TDMAccess;

		public class FileAccess : MarshalByRefObject, FileBelbeno
		{
			/// <summary>
			/// Set by the one-argument constructor, and overwritten by getAccessInfo with each file
			/// it checks.
			/// </summary>
			string fName;

			#region Generic functions
			/// <summary>
			/// Each call returns a fresh instance built with the default constructor, so fName and
			/// the temporary folder path start unset rather than copied from this one.
			/// </summary>
			public FileBelbeno getInstance()
			{
				// dummy method as file instance is created
				// at the invoking end;
				return new FileAccess();
			}
			#endregion Generic funtions
			
			#region File Access
			/// <summary>
			/// Holds the folder the last getTmpDirectory call built; stays null until that method
			/// runs.
			/// </summary>
			private string tdm_tmp_folder_path = null;		

			/// <summary>
			/// Default constructor
			/// </summary>		
			public FileAccess()
			{}

			/// <summary>
			/// Determines if the installed product has been compiled in 
			/// compatible mode.
			/// </summary>
			/// <returns></returns>
			public bool CompatibleMode()
			{
				bool bComp = false;
				RegistryKey zaldelinKey = null;
				TDMInstallInfo tdmInfo = new TDMInstallInfo();
				String subKeyName = tdmInfo.tdmRegKeyRoot;

				// OpenSubKey opens the key read-only and returns null when the key is absent,
				// which the check below turns into false.
				zaldelinKey = Registry.LocalMachine.OpenSubKey(subKeyName);
				object oldTDM_Reg_Value = "";

				if (zaldelinKey != null) 
				{
					oldTDM_Reg_Value = zaldelinKey.GetValue("OldTDMRoot");
					// GetValue returns null for a missing value, so any stored value, even an
					// empty string, counts as compatible mode.
					bComp = (oldTDM_Reg_Value != null);
					zaldelinKey.Close();
				}

				return bComp;
			}

			public string GetOldTDMRoot()
			{
				RegistryKey zaldelinKey = null;
				TDMInstallInfo tdmInfo = new TDMInstallInfo();
				String subKeyName = tdmInfo.tdmRegKeyRoot;

				zaldelinKey = Registry.LocalMachine.OpenSubKey(subKeyName);
				// Starts as an empty string so a missing key still yields an empty result; a
				// missing value inside an existing key gives null, which the return also maps to
				// an empty string.
				object oldTDM_Reg_Value = "";

				if (zaldelinKey != null) 				
				{
					oldTDM_Reg_Value = zaldelinKey.GetValue("OldTDMRoot");
					zaldelinKey.Close();
				}

				return (oldTDM_Reg_Value == null ? "" : oldTDM_Reg_Value.ToString());
			}

			public string GetCommonAppFolderPath()
			{
				string commonAppPath;
				// A configured shared-library config folder wins; otherwise the machine-wide
				// application data folder with the fixed subfolder appended is used.
				if (!TDMAppConfigUtil.GetInstance().GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.SharedLibrary, out commonAppPath))
				{
					commonAppPath = System.Environment.GetFolderPath(
						Environment.SpecialFolder.CommonApplicationData) +
						"\\ZALDELIN\\TDM";
				}
				return commonAppPath;
			}
			public string GetUserFolderPath()
			{
				string appPath;
				// Same pattern per user: the current user's roaming application data folder with
				// the same subfolder is the fallback.
				if (!TDMAppConfigUtil.GetInstance().GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out appPath))
				{
					appPath = System.Environment.GetFolderPath(
						Environment.SpecialFolder.ApplicationData) +
						"\\ZALDELIN\\TDM";
				}
				return appPath;
			}

			public bool IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo optionInfo)
			{
				return TDMAppConfigUtil.GetInstance().IsOptionEnabled(optionInfo);
			}
			public string GetAppProductName()
			{
				string sProduct;
				// Falls back to the generic word "application" when the config holds no product
				// name, so messages built from it still read sensibly.
				if (!TDMAppConfigUtil.GetInstance().GetDescDtls(TDMAppConfigUtil.DescInfo.ProductName, out sProduct))
				{
					sProduct = "application";
				}
				return sProduct; 
			}
			public string GetCorporateConfigFilesFolderPath()
			{
				string corpPath;
				// The corporate, system and user getters below share one rule: a configured folder
				// wins; otherwise corporate and system fall back to GetCommonAppFolderPath, and
				// user ones to GetUserFolderPath.
				if (!TDMAppConfigUtil.GetInstance().GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.CorporateLibrary, out corpPath))
				{
					return GetCommonAppFolderPath();
				}
				else
					return corpPath;
			}
			public string GetSystemLibraryFolderPath()
			{
				string sysPath;
				// Asks GetLibfileFolderpath, the library-file folder, where the config-folder
				// getters ask GetLibconfigFolderpath; both kinds fall back to the same common
				// folder when unset.
				if (!TDMAppConfigUtil.GetInstance().GetLibfileFolderpath(TDMAppConfigUtil.PathInfo.SystemLibrary, out sysPath))
				{
					return GetCommonAppFolderPath();
				}
				else
					return sysPath;
			}
			public string GetUserLibraryFolderPath()
			{
				string userPath;
				if (!TDMAppConfigUtil.GetInstance().GetLibfileFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out userPath))
				{
					return GetUserFolderPath();
				}
				else
					return userPath;
			}

			public string GetSystemConfigFilesFolderPath()
			{
				string sysconfigPath;
				if (!TDMAppConfigUtil.GetInstance().GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.SystemLibrary, out sysconfigPath))
				{
					return GetCommonAppFolderPath();
				}
				else
					return sysconfigPath;

			}
			public string GetUserConfigFilesFolderPath()
			{
				string userconfigPath;
				if (!TDMAppConfigUtil.GetInstance().GetLibconfigFolderpath(TDMAppConfigUtil.PathInfo.UserLibrary, out userconfigPath))
				{
					return GetUserFolderPath();
				}
				else
					return userconfigPath;
			}

			public DirectoryInfo getDirectoryInfo(string path)
			{
				Console.WriteLine("Path @FileInfo[] "+path);
				// No existence check is made here; the caller reads Exists on the returned object.
				return new DirectoryInfo(path);
			}

			public DirectoryInfo[] getDirectories (string path)
			{
				DirectoryInfo dir = new DirectoryInfo (path);
				// Stays null, not an empty array, when the folder is missing, so callers must test
				// for null before iterating.
				DirectoryInfo[] subdirs = null;
				if (dir.Exists) 
				{
					subdirs = dir.GetDirectories ();
					foreach (DirectoryInfo subdir in subdirs) 
					{
						Console.WriteLine(subdir.FullName);
					}
				}
				return subdirs;
			}

			public FileInfo[] getFiles (string path)
			{
				DirectoryInfo dir = new DirectoryInfo (path);
				// As in getDirectories, a missing folder gives null rather than an empty array.
				FileInfo[] files = null;
				if (dir.Exists) 
				{
					files = dir.GetFiles ();
					foreach (FileInfo f in files) 
					{
						Console.WriteLine(f.Name);
					}
				}
				return files;
			}

			public string[] getLogicalDrives (){
				string[] drives = Environment.GetLogicalDrives ();
				Console.WriteLine(drives);
				return drives;			
			}

			public bool FileExists (string path)
			{
				// File.Exists answers false, rather than throwing, for a null, empty or malformed
				// path or one the caller may not read.
				return File.Exists (path);
			}

			public bool DirectoryExists (string path)
			{
				try 
				{
					// The DirectoryInfo constructor throws on a malformed path; the catch turns
					// that into false, so this method never throws.
					DirectoryInfo dir = new DirectoryInfo (path);
					return dir.Exists;
				} 
				catch (Exception) 
				{
					return false;
				}
			}

			public void FileDelete (string path)
			{
				try 
				{
					File.Delete (path);
				} 
				catch (Exception ex) 
				{
					// Only failures on .lb1 files are shown to the user in a message box; every
					// failure is still rethrown with its stack intact by the bare throw.
					if(path.EndsWith(".lb1"))
					{
						MessageBox.Show(ex.Message,"Library Operation Failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					}
					Console.WriteLine(ex.StackTrace);
					throw;
				}
			}

			public void DirectoryDelete (string path)
			{
                // Recursive: removes the folder with all its files and subfolders; it throws when
                // the folder is missing or a file in it is in use.
                Directory.Delete(path, true);				
			}

			public string getTmpDirectory ()
			{
				// Picks the base folder in the order TMP, TEMP, then the current directory;
				// Directory.Exists answers false for an unset variable (null), so each step falls
				// through.
				string TmpFolder = System.Environment.GetEnvironmentVariable("TMP");
				if (!Directory.Exists(TmpFolder))
				{
					TmpFolder = System.Environment.GetEnvironmentVariable("TEMP");
					if (!Directory.Exists(TmpFolder))
						TmpFolder = Directory.GetCurrentDirectory();
				}

				// GetTempFileName creates a unique empty file; its name without the extension is
				// borrowed as a unique suffix and the file is deleted, e.g. tmpA1B2.tmp gives a
				// folder named TDM~tmpA1B2.
				string fileTmpPath = Path.GetTempFileName();
				string tmpFix = "TDM~";
				if (File.Exists(fileTmpPath))
				{
					try
					{
						File.Delete(fileTmpPath);
						tmpFix += Path.GetFileNameWithoutExtension(fileTmpPath);
					}
					catch(Exception ex)
					{
						// If the placeholder file cannot be deleted, the suffix is dropped, and
						// the call uses the plain TDM~ folder.
						tmpFix = "TDM~";
						MessageBox.Show("Temporary file :'"+fileTmpPath+"' could not be deleted","File deletion failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
						Console.WriteLine(ex.Message);
					}
				}

				// Stored in the field as well as returned; when creation fails, the path is still
				// returned although the folder does not exist.
				tdm_tmp_folder_path = TmpFolder + "\\"+ tmpFix;
				if (!Directory.Exists(tdm_tmp_folder_path))
					try
					{
						Directory.CreateDirectory(tdm_tmp_folder_path);
					}
					catch(Exception ex)
					{
						MessageBox.Show("The temporary directory :'"+tdm_tmp_folder_path+"' could not be created","Severe error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						Console.WriteLine(ex.Message);
					}			

				return tdm_tmp_folder_path;
			}

			public bool CreateDirectory (string userDir)
			{
				try 
				{
					// True only when this call created the folder; false both when it already
					// existed and when creation threw, so false alone does not mean failure.
					if (!Directory.Exists (userDir)) 
					{
						Directory.CreateDirectory (userDir);
						return true;
					}
					return false;
				} 
				catch (Exception) 
				{
					return false;
				}
			}	

			public bool CheckAndCreateCFG (string userCfgDir, string userCfgFile)
			{
				// Returns true only when the config file already exists; otherwise it makes sure
				// the folder exists and returns false, leaving the caller to write the file.
				if (!File.Exists (userCfgFile)) 
				{
					try 
					{
						if (!Directory.Exists (userCfgDir)) 
						{
							Directory.CreateDirectory (userCfgDir);
						}
						return false;
					}
					catch(Exception ex) 
					{
						throw ex;
					}
				} 

				return true;
			}

			public FileAccess (string fileName) 
			{
				this.fName = fileName;
			}

			public string getUserName ()
			{
				WindowsIdentity wIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
				string identityName = wIdentity.Name;				
				int backSlashIndex = identityName.IndexOf("\\");
				string partName = identityName.Substring(backSlashIndex+1);
				string actualLoginName = partName;
				if(!(partName.IndexOf('@') == -1))
					actualLoginName = partName.Substring(0,partName.IndexOf("@"));

				return actualLoginName;
			}

			public bool IsValidFileNameForMgmtObj (string fileName)
			{
				try 
				{
					//This just checks that the file name is valid.
					FileInfo fileInfo = new FileInfo (fileName);

					// The FileInfo above and this WMI path object both throw for names they
					// reject, and any exception gives false; nothing is fetched from WMI here.
					ManagementObject mo = new ManagementObject ("Win32_LogicalFileSecuritySetting.Path='" + fileName + "'");
					return true;
				} 
				catch (Exception) 
				{
					return false;
				}
			}

			public void fileCopyWACL (string sourceFile, string destinationFile)
			{
				try 
				{
					//Copy one file to another
					if (File.Exists(destinationFile)) File.Delete(destinationFile);
					// Any existing target is deleted first because File.Copy without the overwrite
					// flag throws when the destination exists.
					File.Copy(sourceFile, destinationFile);
					//Get the access control list of one file
					FileSecurity fileSecurity = System.IO.File.GetAccessControl(sourceFile,AccessControlSections.Access);
					//Set the access control list to another file
					File.SetAccessControl(destinationFile,fileSecurity);
				}
				catch (PlatformNotSupportedException)
				{
					// No ACLs on this platform: the copy stands without them.
				}
				catch (Exception ex)
				{
					// Other failures are logged and rethrown; a failure after the copy leaves the
					// new file in place without the source's rules.
					Console.WriteLine(ex.StackTrace);
					throw;
				}
			}

			public void getAccessInfo (string fileName, out bool readOk, out bool writeOk)
			{
				// Both flags start false, so any failure other than an unsupported platform
				// reports no access.
				readOk = false;
				writeOk = false;
				try 
				{
					fName = fileName;
					FileInfo fileInfo = new FileInfo (fileName);
					// Explicit and inherited rules are read with SIDs as identities, which
					// IsAccessAllowed relies on when it casts each identity to SecurityIdentifier.
					AuthorizationRuleCollection authRules = fileInfo.GetAccessControl().GetAccessRules (true, true, typeof (SecurityIdentifier));
					readOk = IsAccessAllowed (FileSystemRights.Read, authRules);
					writeOk = IsAccessAllowed (FileSystemRights.Write, authRules);
				} 
				catch (PlatformNotSupportedException) 
				{
					// No ACLs on this platform: the file's read-only attribute tells.
					FileInfo fileInfo = new FileInfo (fileName);
					readOk = fileInfo.Exists;
					writeOk = fileInfo.Exists && !fileInfo.IsReadOnly;
				} 
				catch (Exception ex) 
				{
					// Any other error is shown in two message boxes and swallowed, leaving both
					// flags false.
					MessageBox.Show("local copy");
					MessageBox.Show (ex.Message);
				}
			}

			/// <summary>
			/// Only rules naming the current user's SID, or a group the user is in, count. An
			/// explicit deny sharing any bit with the right returns false at once, while an allow
			/// must cover every bit of the right. When no explicit allow matches, access is granted
			/// if an inherited allow covers the right and no inherited deny touches it. For
			/// example, an inherited allow of Read with an inherited deny of ReadData gives false.
			/// </summary>
			private bool IsAccessAllowed(FileSystemRights right, AuthorizationRuleCollection authRuleCollection)
			{
				bool bIsAllowed = false;
				bool bDenyInherited = false;
				bool bAccessInherited = false;

				WindowsIdentity wIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
				WindowsPrincipal wPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

				foreach (FileSystemAccessRule fileSystemAccessRule in authRuleCollection)
				{
					// The cast holds because getAccessInfo fetched the rules with
					// SecurityIdentifier as the target type.
					if (wIdentity.User.Equals(fileSystemAccessRule.IdentityReference) || wPrincipal.IsInRole((SecurityIdentifier)fileSystemAccessRule.IdentityReference))
					{
						if (fileSystemAccessRule.AccessControlType.Equals(AccessControlType.Deny))
						{
							if ((fileSystemAccessRule.FileSystemRights & right) != 0)
							{
								// An explicit deny returns above, so once this flag is true it
								// stays true: an inherited deny was seen.
								bDenyInherited = fileSystemAccessRule.IsInherited;
								if (!bDenyInherited)
									return false;
							}
						}

						if (fileSystemAccessRule.AccessControlType.Equals(AccessControlType.Allow))
						{
							if ((fileSystemAccessRule.FileSystemRights & right) == right)
							{
								// When no explicit allow is found, every matching allow is
								// inherited, so this ends true exactly when one matched.
								bAccessInherited = fileSystemAccessRule.IsInherited;
								if (!bAccessInherited)
									bIsAllowed = true;
							}
						}
					}
				}

				if (!bIsAllowed)
					bIsAllowed = bAccessInherited && !bDenyInherited;

				return bIsAllowed;				
			}

			public string getXmlData (string fileName)
			{
				string data = "";
				// A missing file gives an empty string rather than an exception; the content is
				// returned as text and not parsed.
				if (!File.Exists (fileName))
					return data;

				TextReader stmReader = new StreamReader (fileName);
				data = stmReader.ReadToEnd ();
				stmReader.Close ();
				return data;
			}

			public void setXmlData (string fileName, string data)
			{
				// Parsing first means malformed text throws from LoadXml before the file is
				// touched; Save then overwrites the file with the document's own formatting.
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(data);
				xmlDoc.Save(fileName);
			}

#endregion File Access

#region KnowFile SDK
			public FileInfo getFileInfo(string path)
			{
				// The FileInfo describes the path whether or not a file is there; callers read
				// Exists on it.
				return new FileInfo(path);
			}
			#endregion KnowFile SDK
		}

}
