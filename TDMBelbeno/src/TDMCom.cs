/*
 * Starts the application either interactively or from a batch file. startTDM first decides where
 * TDM.xml lives and stores that path in the static xmlFileLoc. startMain then loads that file into
 * an MTGXml, may replace the remote channel from REMOTEXMLPATH, and runs TopForm on the loaded
 * data. Afterwards it folds the session's added and removed libraries and component pairs back in
 * and rewrites the file. startBatch never reads TDM.xml: it reads the working library from the
 * batch file, prepares a form in batch mode and passes the file to the regression batch parser.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Configuration;
using System.IO;

using TDMCtlLib;
using TDMAccess;

using RegressCtlLib;

namespace TDMBelbeno
{
	/// <summary>
	/// This is the main class that essentially starts off the app, with actions 
	/// being based on the supplied parameters.
	/// For example :
	/// <ul>
	/// <li>When data are modified, the changes are serialized (Mode: Component/Method)</li>
	/// <li>The settings can be appended (Mode: Component/Method)</li>
	/// <li>The batch file run model is also supported (Mode: Batch)</li>
	/// </ul>
	/// 
	/// The Main gui interface is a Wizard, which has numerous embedded 
	/// windows. 
	/// 
	/// 
	/// </summary>
	public class TDMCom
	{
		/// <summary>
		/// Path of the TDM.xml that startMain reads and rewrites; startTDM sets it before calling
		/// startMain.
		/// </summary>
		static string xmlFileLoc;

		/// <summary>
		/// startMain
		/// </summary>
		static void startMain()
		{
			TDMSettings tdmSettings = new TDMSettings();

			try
			{
				MTGXml obj= new MTGXml();
				XmlSerializer fileSerializer= new 
					XmlSerializer(typeof(MTGXml));
				string restoreContext;
				string[] restoreDbTypes;

				try
				{
                    StreamReader fileOpener = File.OpenText(xmlFileLoc);
                    obj = (MTGXml)fileSerializer.Deserialize(fileOpener);
                    // Context and DBTypes are captured right after loading so the same values can
                    // be written back at the end, whatever the run does to the shared object.
                    restoreContext = obj.Context;
                    restoreDbTypes = obj.DBTypes;
                    fileOpener.Close();
				}
				catch(SystemException ex)
				{
					// A load failure reaches the outer handler, which prints it and returns
					// without starting the form.
					throw ex;
				}

				string remotePath = obj.REMOTEXMLPATH;

				RemoteChannel remoteChannelObj = RemoteChannel.getInstance();

				// The singleton stays in place unless the file at REMOTEXMLPATH exists.
				// File.Exists returns false for a null path as well as a missing one. When the
				// file exists, a channel deserialized from it replaces the local reference.
				if(File.Exists(remotePath))
				{
					XmlSerializer remoteFileSerializer= new XmlSerializer(typeof(RemoteChannel));

                    StreamReader remoteFileOpener = File.OpenText(remotePath);
                    remoteChannelObj = (RemoteChannel)remoteFileSerializer.Deserialize(remoteFileOpener);
                    remoteFileOpener.Close();
				}

				tdmSettings.openLogs();

				// If the file has vanished by now, the method returns without showing the form or
				// saving.
				if (!File.Exists(xmlFileLoc))
				{
					return;
				}

				// Method slates from the loaded XML and the required properties are set up before
				// TopForm is constructed.
				MethodSlates.initialize(obj.slatesUsed);
				RequiredProperties.deserialize();
				RequiredProperties.setupRequired();

				TopForm topObj;

				try
				{
					topObj = new TopForm();
				}
				catch(SystemException ex)
				{
					throw ex;
				}

				// Hands the loaded configuration to the form as its run configuration.
				topObj.RUNCONFIG = obj;

				try
				{
					topObj.preGuiLoad();
				}
				catch(SystemException ex)
				{
					throw ex;
				}

				// Blocks until the main form closes; the steps after this save what the session
				// produced.
				Application.Run(topObj);

				// In component-only mode only the new components are taken back from the form's
				// run configuration. Method and local-library modes instead convert the auditor's
				// additions and removals through serializeData.
				if(obj.Mode == (int)RunMode.CMPONLY)
					obj.NewComponents = topObj.RUNCONFIG.NewComponents;//I hate this..kluge deluxe
				else if(obj.Mode == (int)RunMode.METHONLY || obj.Mode == (int)RunMode.LOCLIB)
					serializeData(obj,topObj.getMTGUICompInfo());

				// Puts back the context and database types saved at load time before writing.
				obj.Context = restoreContext;
				obj.DBTypes = restoreDbTypes;

				// FileMode.Create truncates an existing file, so the whole MTGXml replaces the old
				// content.
				FileStream file = File.Open(xmlFileLoc,FileMode.Create,System.IO.FileAccess.ReadWrite);
				fileSerializer.Serialize(file,obj);
				file.Close();
			}
			catch(SystemException se)
			{
				// Any system exception from loading, the form or saving ends here and is only
				// printed to the console.
				Console.WriteLine(se.Message+se.StackTrace);
			}
		}

		public static int startTDM(string xmlFile)
		{
			TDMAccess.FileAccess fObj=new TDMAccess.FileAccess();

            // Unless the option allowing writes to the given TDM.xml is enabled, the app works on
            // a file of the same name inside the user config folder. It creates that folder and a
            // default file when they are absent. Otherwise xmlFile is used directly.
            if (!fObj.getInstance().IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.ALLOW_TDM_XML_WRITE))
            {
                //Create user lib folder if not exists
                createUserLibFolder();

                //make sure userconfigfiles is created
                string tdmConfigFileFolderPath = fObj.getInstance().GetUserConfigFilesFolderPath();

                // Environment variables in the configured folder path are expanded, and the result
                // is made absolute before use.
                string fullpath = Path.GetFullPath(Environment.ExpandEnvironmentVariables(tdmConfigFileFolderPath));

                if (!Directory.Exists(fullpath))
                {
                    Directory.CreateDirectory(fullpath);
                }

                //set TDM.xml full path in the user lib folder
                xmlFileLoc = fullpath + @"\" +Path.GetFileName(xmlFile);

                //create in case not exist
                if (!File.Exists(xmlFileLoc))
                    createTdmXml(xmlFileLoc);
            }
            else
            {
                xmlFileLoc = xmlFile;
            }

			startMain(); //the whole thing !

			// Returns 0 regardless of what happened in startMain, whose errors are only printed.
			return 0;
		}

		public static int startBatch(string batchFileLoc)
		{
			TDMSettings tdmSettings = new TDMSettings();
			
			tdmSettings.openLogs();

			try
			{
				if(!File.Exists(batchFileLoc))
				{
					Console.WriteLine("Batch file:" + batchFileLoc + ", can not be found");
					return -1;
				}

				string workingLibLine = null;
				StreamReader batchFileReader = File.OpenText(batchFileLoc);
				string buf=batchFileReader.ReadLine();

				// Takes the trimmed text after the first '=' on the first line containing @WORKLIB
				// in any case; e.g. '@WORKLIB = MyLib' yields 'MyLib'. Without an '=', IndexOf
				// gives -1, so the whole trimmed line is taken.
				while(buf!=null)
				{
					buf = buf.Trim();
					if(buf.ToUpper().IndexOf("@WORKLIB") != -1)
					{
						workingLibLine = buf.Substring(buf.IndexOf("=")+1).Trim();
						break;
					}

					buf=batchFileReader.ReadLine();
				}
				batchFileReader.Close();

				// Returns -1 here, as for a missing batch file; failures after this point still
				// return 0.
				if(workingLibLine == null)
				{
					Console.WriteLine("No working library specified. Please specify '@WORKLIB' in your batch file");
					return -1;
				}

				Console.WriteLine("Processing batch file: " + batchFileLoc);

				MTGXml winconfig = new MTGXml();

				// The batch run uses a fresh configuration in Full context with only the working
				// library set.
				winconfig.Context = "Full";
				winconfig.WorkLib = workingLibLine;
                TopForm topObj = new TopForm();
				// The form is prepared with preGuiLoad but never run with Application.Run; the
				// batch parser then processes the file, and the form is disposed.
				topObj.BATCHMODE=true;
				topObj.RUNCONFIG = winconfig;
				topObj.preGuiLoad();

				RegressBatchParse.getInstance().parseBatch(batchFileLoc);
				topObj.Dispose();
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return 0;
		}

		/// <summary>
		/// serializeData
		/// </summary>
		/// <param name="mtgXml"></param>
		/// <param name="mtgComps"></param>
		private static void serializeData(MTGXml mtgXml,MTGCompAuditor mtgComps)
		{
			// Only method and local-library contexts are converted; any other context adds
			// nothing.
			if(mtgComps.CONTEXT == (int)RunMode.METHONLY || mtgComps.CONTEXT == (int)RunMode.LOCLIB)
			{
				MTCompPair cPair = null;
				for(int iciter=0;iciter<mtgComps.BINARIES.Count;iciter++)
				{
					// Added binary pairs are copied into NewComponentPairs first, because the
					// library loop below looks at those pairs.
					cPair = (MTCompPair)mtgComps.BINARIES[iciter];
					if(cPair.STATUS == (int)libStatus.ADDED)
						mtgXml.addNewCompPair(new MTGCompPair(cPair));
				}

				for(int iciter = 0 ; iciter < mtgComps.LIBRARIES.Count ; iciter++)
				{//run thru the libs & see if there is an entry in the binaries array
					MTLibrary lib = (MTLibrary)mtgComps.LIBRARIES[iciter];
					// An added library is listed as new only when some new pair's Library contains
					// its name as a substring; e.g. 'ABC' matches 'XABCY'. DataModified is set
					// even when no pair matches.
					if(lib.STATUS == (int)libStatus.ADDED)
					{
						mtgXml.DataModified = true;

						if(mtgXml.NewComponentPairs != null)
							for(int jciter=0;jciter<mtgXml.NewComponentPairs.Length;jciter++)
								if(mtgXml.NewComponentPairs[jciter].Library.IndexOf(lib.LIBNAME) != -1)
								{
									// addNewLib ignores names already in NewLibraries, so repeated
									// matches across calls add no duplicate entry.
									mtgXml.addNewLib(lib.LIBNAME);
									break;
								}
					}
					else if(lib.STATUS == (int)libStatus.REMOVED)
					{
						// A removed library is recorded once some UI component's LIB contains its
						// name. DataModified is set whether or not one does.
						ArrayList compList = mtgComps.MTGUICOMPS;
						mtgXml.DataModified = true;
						for(int kciter = 0 ; kciter < compList.Count ; kciter++)
						{
							MTComponent tmpComp = (MTComponent)compList[kciter];
							if(tmpComp.LIB.IndexOf(lib.LIBNAME) != -1)
							{
								mtgXml.removeLib(lib.LIBNAME);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Create User Library Folder CUF
		/// </summary>
		public static void createUserLibFolder()
		{
			// The folder comes from the userLibFolderPath app setting with environment variables
			// expanded. If it already exists, that is only reported on the console.
			string folderToMake = Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings["userLibFolderPath"]);

			try 
			{
				// Determine whether the directory exists. 
				if (Directory.Exists(folderToMake)) 
				{
					Console.WriteLine("{0} exists.", folderToMake);
				} 
				else 
				{
					Directory.CreateDirectory(folderToMake);
				}
			}
			catch (Exception e) 
			{
				throw e;
			} 
		}

		/// <summary>
		/// Create TDM.xml
		/// </summary>
		/// <param name="tdmXmlFileWithPath"></param>
		private static void createTdmXml( string tdmXmlFileWithPath)
		{
            //Create Default TDM xml
            string content = @"<MTGData xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
                            <WorkingLibrary>System</WorkingLibrary>
                            <Context>Full</Context>
                            <DBTypes>
                            <Name>PURECOMP</Name>
                            </DBTypes>
                            <Libraries />
                            <Components />
                            <DataModified>false</DataModified>
                        </MTGData>";

			// The default template has Full context, System as working library and PURECOMP as the
			// only database type. It is parsed into an XmlDocument and saved from that.
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(content); 

			doc.Save(tdmXmlFileWithPath);
		}




	}
}
