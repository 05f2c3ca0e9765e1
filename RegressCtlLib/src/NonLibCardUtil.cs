/*
 * Turns component data into NONLIB cards stored in a user library file named NonLibCards.lb1 under
 * the user application folder. RegisterNonLibCards checks the library configuration with
 * IsNonLibRegistered and creates the library if needed. It then looks up the library's password
 * and opens it. Next it makes sure a NONLIB bank exists under PURECOMP. For each component,
 * PrepareImportXML writes a temporary XML file that is then imported. The RGDataAccess connection
 * is dropped for the whole run and restored in a finally block, even if the import fails.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using TDMCtlLib;
using TDMAccess;
using System.Reflection;

namespace RegressCtlLib
{
	/// <summary>
	/// The constructor fixes the library path, and RegisterNonLibCards reads it before writing to
	/// the library.
	/// </summary>
	public class NonLibCardUtil
	{
		private string m_nonLibCardLib;
		private ArrayList m_NonLibIndices = new ArrayList();

		public static string LastProcessedLib;

		public NonLibCardUtil()
		{
			string libname = "NonLibCards";
			string username = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
			
			
			string fileName =username + "\\" + libname +".lb1";
			m_nonLibCardLib = fileName;		
		}

		public string NonLibCardLib { get { return m_nonLibCardLib; } }
		
		public NonLibCard[] GetNonLibCards()
		{
			return (NonLibCard[])m_NonLibIndices.ToArray(typeof(NonLibCard));
		}

		
		/// <summary>
		/// Reports whether any line of the text file contains "NONLIB", compared
		/// case-insensitively. It stops at the first match.
		/// </summary>
		public bool IsNonLibCardPresent(string inputFile)
		{
			StreamReader reader = File.OpenText(inputFile);
			string line = null;
			line = reader.ReadLine();
			bool foundCard = false;
			while (line != null)
			{

				if(line.ToUpper().IndexOf("NONLIB") != -1)
				{
					foundCard = true;
					break;
				}
				else
				{
					line = reader.ReadLine();	
				}
				
			}

			reader.Close();
			return foundCard;
		}
	
		/// <summary>
		/// Used to preprae input xml to reporter util
		/// to import it in lib
		/// </summary>
		/// <param name="p2CompIn"></param>
		/// <returns></returns>
		private string PrepareImportXML(P2CompIn p2CompIn,string pwd)
		{

			NonLibCard nonlibCard = new NonLibCard();
			// The library is opened only long enough to get or assign the component ID, and is
			// released before the XML is written.
			LMDataAccess.tryOpenLibFile(
				m_nonLibCardLib,
				pwd,
				0,
				1);                                  
		

			LMDataAccess dataAccess    = LMDataAccess.instance();  
			
			long ID = dataAccess.getCompID("", p2CompIn.ComponentNameIn);
			
			


			// A name not yet in the library yields an ID of 0 or less, so a new ID is assigned.
			if (ID<=0)
			{
				
				ID = System.Convert.ToInt32((LMDataAccess.assignCompID()));
			}
			

			nonlibCard.id = ID.ToString();
			dataAccess.releaseLib();



			double molwt = p2CompIn.MolWeightFill;

			nonlibCard.MW = molwt.ToString();
			nonlibCard.name = p2CompIn.ComponentNameIn;

			nonlibCard.ACENTRIC = p2CompIn.AcenFactorFill.ToString();
			nonlibCard.DIPOLE = p2CompIn.DipoleMomentFill.ToString();
			// When a basis flag is 2, the value is divided by the molecular weight before storing;
			// e.g. 100 with MW 50 is stored as 2. Otherwise it is stored as given.
			nonlibCard.GHV = Convert.ToString((p2CompIn.GHVBasisIn == 2) ? p2CompIn.GrossHeatValueFill / molwt : p2CompIn.GrossHeatValueFill);
			nonlibCard.HCOMBUST = Convert.ToString((p2CompIn.HCombBasisIn == 2) ? p2CompIn.HeatCombusFill / molwt : p2CompIn.HeatCombusFill);
			nonlibCard.HVAPNBP = Convert.ToString((p2CompIn.HVapBasisIn == 2) ? p2CompIn.HeatVapAtNBPFill / molwt : p2CompIn.HeatVapAtNBPFill);
			nonlibCard.NBP = p2CompIn.NormBoilPtFill.ToString();
			nonlibCard.NMP = p2CompIn.NormMeltPtFill.ToString();
			nonlibCard.SG60F = p2CompIn.SpecGravityFill.ToString();
			nonlibCard.PC = p2CompIn.CritPressFill.ToString();
			nonlibCard.TC = p2CompIn.CritTempFill.ToString();
			nonlibCard.VC = Convert.ToString((p2CompIn.CrVolumeBasisIn == 2) ? p2CompIn.CritVolFill / molwt : p2CompIn.CritVolFill);
			nonlibCard.GFORMATION = Convert.ToString(p2CompIn.HGFormBasisIn == 2 ? p2CompIn.StdFreeEnFormFill / molwt : p2CompIn.StdFreeEnFormFill );
			nonlibCard.HFORMATION = p2CompIn.StdHeatFormFill.ToString();
		
			nonlibCard.HFUSIONNMP = Convert.ToString((p2CompIn.HFusionBasisIn == 2) ? p2CompIn.HeatFusionAtNMPFill / molwt : p2CompIn.HeatFusionAtNMPFill);
			nonlibCard.LHV = Convert.ToString((p2CompIn.LHVBasisIn == 2) ? p2CompIn.LowerHeatValueFill / molwt : p2CompIn.LowerHeatValueFill);
			nonlibCard.MVOL25C = Convert.ToString(p2CompIn.LiqMolVolBasisIn == 2 ? p2CompIn.LiqMolVolFill/molwt : p2CompIn.LiqMolVolFill);
			nonlibCard.PTP = p2CompIn.TripPtPressFill.ToString();
			nonlibCard.RACKETT = p2CompIn.RackettParamFill.ToString();
			nonlibCard.RADIUS = p2CompIn.RadGyrationFill.ToString();
			nonlibCard.SOLUPARA = p2CompIn.SolParamFill.ToString();
			nonlibCard.VDWA = p2CompIn.VDWaalsAreaFill.ToString();
			nonlibCard.VDWV = p2CompIn.VDWaalsVolFill.ToString();
			nonlibCard.ZC = p2CompIn.CritCompressFill.ToString();

			// Every public field of NonLibCard becomes a property element. New fields are exported
			// automatically.
			FieldInfo[] nonLibCardFieldInfos = nonlibCard.GetType().GetFields();

			string newline = "";
			string userText = "";
			//open file

			string folder = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH;
			if (! Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			string fileName = folder + "\\" + nonlibCard.name + ".xml";

			XmlTextWriter xmlTextWriter = new XmlTextWriter(fileName,null);;
			
			xmlTextWriter.WriteStartDocument();
			xmlTextWriter.WriteStartElement("comp");

			// The id element is written raw, so the name is escaped before it is written.
			StringBuilder buffer = new StringBuilder();
			buffer.Append("<id number=\"");
			buffer.Append(nonlibCard.id);
			buffer.Append("\"");
			buffer.Append(" ");
			buffer.Append("name=\"");
			buffer.Append(System.Security.SecurityElement.Escape(nonlibCard.name));
			buffer.Append("\"");
			buffer.Append(">");
			xmlTextWriter.WriteRaw(buffer.ToString());
			buffer.Remove(0,buffer.Length);
			buffer.Append(System.Security.SecurityElement.Escape(nonlibCard.name + " " + nonlibCard.name));
			xmlTextWriter.WriteRaw(buffer.ToString());
			buffer.Remove(0,buffer.Length);
			buffer.Append("</id>");
			xmlTextWriter.WriteRaw(buffer.ToString());

			for(int i=0;i<nonLibCardFieldInfos.Length;i++)
			{

				userText = nonLibCardFieldInfos[i].Name;
				newline = (nonLibCardFieldInfos[i].GetValue(nonlibCard) != null)?nonLibCardFieldInfos[i].GetValue(nonlibCard).ToString():"";

				//special handling
				if(userText.Equals("id") || userText.Equals("name") || userText.Equals("formula") || userText.Equals("casNum"))
				{
					continue;
				}
				else 
				{
					if(userText.Trim().Length > 0 && newline.Trim().Length > 0)
					{
						xmlTextWriter.WriteStartElement("property");
						xmlTextWriter.WriteAttributeString("name",userText);
						xmlTextWriter.WriteAttributeString("value",newline);
						xmlTextWriter.WriteEndElement();
					}
				}

			}// for..

			int[] tdPropDataFlag = p2CompIn.TDPropDataFlag;

			// The correlation arrays are packed: correlationCount advances only for flagged
			// entries, while i picks the name. Example: flags [0,1,0,1] write array entries 0 and
			// 1 as "Solid vapor pressure" and "IdealEnthalpy".
			int correlationCount = 0;

			for(int i=0;i<tdPropDataFlag.Length;i++)
			{
				if(tdPropDataFlag[i] > 0)
				{
					string correlationName = MapCorrelationName(i + 1);
					string equation =  p2CompIn.CorrelType[correlationCount].ToString();
					// Each unit string is split on spaces and the second word is kept, so it must
					// contain at least one space or indexing throws.
					string[] uomArray = p2CompIn.CorrelTempUOM[correlationCount].Split(' ');
					string tempUOM = uomArray[1];	
					uomArray =  p2CompIn.CorrelPropUOM[correlationCount].Split(' ');
					string propUOM = uomArray[1];
					string logBasis = (p2CompIn.CorrelLogBasis[correlationCount] == 1 ? "LN" : "LOG");
					string tMin = p2CompIn.CorrelTMin[correlationCount].ToString();
					string tMax = p2CompIn.CorrelTMax[correlationCount].ToString();
					string equationParameters = "";	
					// Coefficients equal to -1.5E+35 are left out; the rest are formatted and
					// joined with single spaces.
					if(p2CompIn.CorrelCoeff1[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff1[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff2[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff2[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff3[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff3[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff4[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff4[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff5[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff5[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff6[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff6[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff7[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff7[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff8[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff8[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff9[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff9[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff10[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff10[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff11[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff11[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff12[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff12[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff13[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff13[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff14[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff14[correlationCount].ToString());
						equationParameters += " ";
					}
					if(p2CompIn.CorrelCoeff15[correlationCount] != -1.5E+35)
					{
						equationParameters += TdmUtils.formatData(p2CompIn.CorrelCoeff15[correlationCount].ToString());
					}

					// change the unit (eg:J/kg to J/kg-mole)
					
					string coeff = equationParameters.ToString();
					// A mole-basis flag of 2 rewrites the property unit, but only when
					// CorrelMolBasis has an entry for this correlation.
					if(p2CompIn.CorrelMolBasis.Length > correlationCount)
					{
						if(p2CompIn.CorrelMolBasis[correlationCount] == 2)
						{
							propUOM = this.ConvertUOMString(propUOM);
						}
					}
					
					xmlTextWriter.WriteStartElement("correlation");
					xmlTextWriter.WriteAttributeString("name",correlationName);
					xmlTextWriter.WriteAttributeString("equation",equation);
					xmlTextWriter.WriteAttributeString("tempUnit",tempUOM);
					xmlTextWriter.WriteAttributeString("propUnit",propUOM);
					xmlTextWriter.WriteAttributeString("logBasis",logBasis);
					xmlTextWriter.WriteAttributeString("tMin",tMin);
					xmlTextWriter.WriteAttributeString("tMax",tMax);
					xmlTextWriter.WriteString(coeff);
					xmlTextWriter.WriteEndElement();


					correlationCount ++;


				}


			}

			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndDocument();
			xmlTextWriter.Close();

			// strip everything up to and including the xml header
			// before the file is imported

			StreamReader reader = File.OpenText(fileName);
			string line = reader.ReadToEnd();

			if(line.LastIndexOf("?>") != -1)
			{
				line = line.Substring(line.LastIndexOf("?>")+2);
			}	
			reader.Close();

			StreamWriter writer = File.CreateText(fileName);
			writer.Write(line);
			writer.Close();

			return fileName;
		}// prepareImportXML

		/// <summary>
		/// Only the first pattern found is applied, and it replaces every occurrence; e.g. "J/kg"
		/// becomes "J/kg-mole". A string matching none is returned unchanged.
		/// </summary>
		private string ConvertUOMString(string desc)
		{
			if(desc.IndexOf("/kg") != -1)
				desc = desc.Replace("/kg","/kg-mole");
			else if(desc.IndexOf("/g") != -1)
				desc = desc.Replace("/g","/g-mole");
			else if(desc.IndexOf("/Lb") != -1)
				desc = desc.Replace("/Lb","/Lb-mole");	
			else if(desc.IndexOf("g/") != -1)
				desc = desc.Replace("g/","g-mole/");
			else if(desc.IndexOf("kg/") != -1)
				desc = desc.Replace("kg/","kg-mole/");
			else if(desc.IndexOf("Lb/") != -1)
				desc = desc.Replace("Lb/","Lb-mole/");
			
			return desc;
		}// ConvertUOMString

		/// <summary>
		/// Reads the user's library configuration, from lib.cfg in compatible mode or UserCfg.xml
		/// otherwise. It returns true when an entry matches both the library path and the name
		/// NonLibCards, ignoring case and surrounding spaces. It returns false if the configuration
		/// cannot be read.
		/// </summary>
		public bool IsNonLibRegistered()
		{
			
			String libName =  m_nonLibCardLib;

			String libSimpleName = "NonLibCards";
			
			TDMAccess.FileAccess fileAccess = new TDMAccess.FileAccess();
			string userName = fileAccess.getInstance().getUserName();
			
			string libCfgFilePath = "";
			string serFilePath = "";
			string tdmroot = "";
			if(fileAccess.getInstance().CompatibleMode())
			{
				tdmroot = fileAccess.getInstance().GetOldTDMRoot();
				serFilePath = tdmroot + "\\lib\\" + userName;
				libCfgFilePath = serFilePath + "\\lib.cfg";
			}
				else
				libCfgFilePath = fileAccess.getInstance().GetUserFolderPath()+"\\UserCfg.xml";
			LibCfg[] libConfigs;
			LibCfg cfg = new LibCfg();
			CFGBelbeno cfgiface = cfg.getInstance();
			string ouput;
			if (!cfgiface.deserialize(libCfgFilePath,out ouput))
				return false;

			XmlSerializer serializer = new XmlSerializer(typeof(LibCfg[]));
				
			Byte[] array = System.Text.Encoding.UTF8.GetBytes(ouput);
			MemoryStream cfgStream = new MemoryStream(array);
			XmlReader reader = new XmlTextReader (cfgStream);
			libConfigs  = (LibCfg[]) serializer.Deserialize (reader);

			// Null entries are squeezed out before matching; e.g. [a, null, b] becomes [a, b].
			int nullLibsCount =0;
			for(int ii=0;ii<libConfigs.Length;ii++)
				if(libConfigs[ii] == null)
					nullLibsCount ++;

			LibCfg[] libConfigs2 = new LibCfg[libConfigs.Length - nullLibsCount];
			nullLibsCount =0;
			for(int ii=0;ii<libConfigs.Length;ii++)
			if(libConfigs[ii] != null)
				libConfigs2[ii-nullLibsCount] = libConfigs[ii];	
				else
				nullLibsCount ++;

	
			bool foundExistingLib = false;
			if (libConfigs2 != null)
			{
				for (int loop=0;loop<libConfigs2.Length;loop++)
				{

					if (libConfigs2[loop].Location.Trim().ToUpper().Equals(libName.Trim().ToUpper()) &&
						libConfigs2[loop].Name.Trim().ToUpper().Equals(libSimpleName.Trim().ToUpper()) )
					{
							foundExistingLib = true;	
					}
				}
			}
			return foundExistingLib;
			
		}
		
		/// <summary>
		/// Every element of objects must be a P2CompIn, or the foreach cast throws. A new library
		/// file is created when the library is unregistered or its file is missing.
		/// </summary>
		public void RegisterNonLibCards(object[] objects)

		{
			bool nonlibCardLibAlreadyRegistered = IsNonLibRegistered();
			string nonLibCardLibLocation = m_nonLibCardLib;
			string libsimpleName = "NonLibCards";

			RGDataAccess.getInstance().DisconnectLib();
			try
			{
			int result = 0;
			TDMAccess.FileAccess fileAccess2 = new TDMAccess.FileAccess();
			if(!nonlibCardLibAlreadyRegistered || !fileAccess2.FileExists(nonLibCardLibLocation))
			{
				result = LMDataAccess.createNewLib(nonLibCardLibLocation);
			}
			LibraryInfo libraryInfo = LibraryInfo.GetInstance();
			
			LibraryNode[] nodes1 = libraryInfo.GetAllLibraries();
			bool isAccessible = false;
			bool protectedLib = false;
			string password = "";
			// The password and access flags come from the first library whose name is exactly
			// "NonLibCards". If none is found, access stays false and the password stays empty.
			for (int loop=0;loop<nodes1.Length;loop++)
				if(nodes1[loop].LibName.Equals(libsimpleName))
				{
					isAccessible = (nodes1[loop].UserAccess == 0) ? false : true;
					protectedLib = (nodes1[loop].Password.Length == 0) ? false : true;
					password = nodes1[loop].Password;
					
					break;
				}
			if(isAccessible && !protectedLib)
				MessageBox.Show("NonLib card library is protected,please supply the password by \n switching to component mode.",
					"Protected NonLib card library",MessageBoxButtons.OK);			
			else
			{
				// The stored password is used only for a registered library; a newly created one
				// is opened with an empty password.
				LMDataAccess.tryOpenLibFile(
					nonLibCardLibLocation,
					nonlibCardLibAlreadyRegistered?password:"",
					0,
					1);                                  
				



				LMDataAccess dataAccess    = LMDataAccess.instance(); 
				string member = "NONLIB";
				
				// The NONLIB bank is added only when it is not already among the PURECOMP banks.
				string[] banks = dataAccess.getDataBanks("PURECOMP", nonLibCardLibLocation, "", 1);
				bool bankExist = false;
				foreach(string bankname in banks)
				{
					if (bankname.Equals(member))
					{
						bankExist = true;
					}
				}
				bool resultBank = false;
				if (!bankExist)
					resultBank = dataAccess.AddBank(member,"PURECOMP");
				
				LibraryNode node = new LibraryNode();
				node.Password = password;

				// Each component gets its own temporary XML file, written to the temp folder under
				// its component name, before it is imported into the NONLIB bank.
				foreach(P2CompIn p2Comp in objects)
				{
					string fileName = PrepareImportXML(p2Comp,password);
					dataAccess.ImportComponentfromXML(fileName,m_nonLibCardLib,member,"PURECOMP", node);
				}

				dataAccess.releaseLib();
				
				m_nonLibCardLib = nonLibCardLibLocation;

				// The message differs depending on whether the library still has to be registered
				// in component mode.
				if(!nonlibCardLibAlreadyRegistered)
				{
					MessageBox.Show("NONLIB Cards added in the Library NonLibCards\nPath: " + nonLibCardLibLocation +
						"\nPlease register it by swtiching to component mode\n","NONLIB Card Library",MessageBoxButtons.OK);
				}			
				else
				{
					MessageBox.Show("NONLIB Cards added in the Library NonLibCards\nPath: " +nonLibCardLibLocation + "\nYou can see updated data by switching to component mode\n",
						"NONLIB Card Library",MessageBoxButtons.OK);
				}

				
			}
			}
			finally
			{
				RGDataAccess.getInstance().ReconnectLib();
			}
		}// RegisterNonLibCards

		/// <summary>
		/// Maps the 1-based position of a flag in TDPropDataFlag to the correlation name written to
		/// the XML. Positions outside 1 to 15 give an empty string.
		/// </summary>
		private string MapCorrelationName(int index)
		{
			switch (index) 
			{
				case 1:	
					return "VaporPressure";
				case 2:
					return "Solid vapor pressure";
				case 3:	
					return "LatentHeat";
				case 4:	
					return "IdealEnthalpy";
				case 5:	
					return "LiquidEnthalpy";
				case 6:	
					return "SolidEnthalpy";
				case 7:
					return "Solid heat capacity";
				case 8:	
					return "LiquidDensity";
				case 9:
					return "SolidDensity";
				case 10:
					return "VaporViscosity";
				case 11:
					return "LiquidViscosity";
				case 12:
					return "VaporThermal";
				case 13:
					return "LiquidThermal";
				case 14:
					return "Solid thermal conductivity";
				case 15:
					return "SurfaceTension";
				default:	
					return "";
			}// switch
		}// MapCorrelationName

	}// class
}// namespace
