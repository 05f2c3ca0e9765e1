using System;
using System.Collections;
using System.IO;              //For Disk I/O
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;        //For Use of XmlSerialization
using System.Windows.Forms;

namespace TDMAccess
{
	public class TdmUtils
	{
		#region members
        /// <summary>
        /// This is a public, mutable static field, so any caller can change the shared value.
        /// </summary>
        public static string NULLDATA_STR = "";
		//static member for Temp Dependent Properties and their Units apart from SysUnit
		public class PropInfo 
		{
			private long tDepProp;
			private string desc;
			private long propUnit;

			public long PROP 
			{
				get{return tDepProp;}
				set{tDepProp =value;}
			}
			public string DESC 
			{
				get{return desc;}
				set{desc = value;}
			}
			public long UNIT 
			{
				get{return propUnit;}
				set{propUnit = value;}
			}
            public PropInfo(long depProp, string dsc, long prUnit) 
			{
				desc = dsc;
				tDepProp = depProp;
				propUnit = prUnit;
			}
		}
		/// <summary>
		/// Each row pairs a property type code and a unit code with its display label. The same
		/// unit code can appear under several types with different labels, so every lookup must
		/// match both codes.
		/// </summary>
		private static PropInfo[] allProps = {
				new PropInfo(5, "W/M-K",35010),
				new PropInfo(5, "W/M-K",35011),
				new PropInfo(5, "Cal/Sec-Cm-C",35018),
				new PropInfo(5, "KCal/Hr-M-C",35022),
				new PropInfo(5,"BTU/Hr-Ft-F",35024),
				new PropInfo(5, "KW/M-K",35014),
				new PropInfo(5, "Cal/Hr-M-C",35020),
				new PropInfo(10,"BTU/hr-ft-F",35024),
				new PropInfo(10,"Cal/sec-cm-C",35018),
				new PropInfo(10,"KCal/hr-m-C",35022),
				new PropInfo(10,"kJ/kg",35010),
				new PropInfo(10,"kJ/kg",35011),
				new PropInfo(1,"BTU/Lb",28070),
				new PropInfo(1,"J/kg",28012),
				new PropInfo(1,"kCal/kg",28036),
				new PropInfo(1,"kJ/kg",28018),
				new PropInfo(1,"J/g", 28010),
				new PropInfo(1,"KJ/g", 28016),
				new PropInfo(1,"Cal/g",28028),
				new PropInfo(1,"Cal/Kg",28030),
				new PropInfo(1,"KCal/g",28034),
				new PropInfo(4,"g/cm3",19063),
				new PropInfo(4,"kg/liter",19018),
				new PropInfo(4,"kg/m3",19081),
				new PropInfo(4,"Lb/ft3",19091),
				new PropInfo(4,"g/liter",19012),
				new PropInfo(4,"Lb/Gal",19026),
				new PropInfo(4,"Lb/Bbl",19030),
				new PropInfo(4,"Kg/CM3",19073),
				new PropInfo(4,"g/M3",19067),
				new PropInfo(4,"Lb/In3",19089),
				new PropInfo(0,"Pa",4014),
				new PropInfo(0,"kPa",4015),
				new PropInfo(0,"Bar",4017),
				new PropInfo(0,"mm Hg",4019),
				new PropInfo(0,"kg/cm2",4021),
				new PropInfo(0,"Atm",4025),
				new PropInfo(0,"psia",4026),
				new PropInfo(0,"N/M2",4012),
				new PropInfo(0,"Dyne/CM2",4010),
				new PropInfo(0,"MPa",4016),
				new PropInfo(0,"In Hg",4032),
				new PropInfo(0,"mBar",4033),
				new PropInfo(7,"CP",40010),
				new PropInfo(7,"Pa-sec",40012),
				new PropInfo(7,"Lb-sec/ft2",40029),
				new PropInfo(9, "Dyne/cm" ,42012),
				new PropInfo(9, "N/m" ,42015)
								};
		#endregion


		//Narrows Property types as TemperatureDependentProp is supported for limited Global Property Types
		private static long narrowPropType(long tempdepProperty) 

		{
			// Property types without their own rows in allProps are mapped onto a type that has
			// them (6 to 5; 2, 3 and 11 to 1; 12 to 4; 8 to 7). Other types pass through
			// unchanged.
			long narrowedPropType = tempdepProperty;
			if(tempdepProperty == 5 || tempdepProperty == 6) 
			{
				narrowedPropType = 5;
			}
			if(tempdepProperty == 2 || tempdepProperty ==11 || tempdepProperty == 3)
			{
				narrowedPropType = 1;
			}
			if(tempdepProperty == 12)
			{
				narrowedPropType = 4;
			}
			if(tempdepProperty == 8)
			{
				narrowedPropType = 7;
			}
			return narrowedPropType;
		}

		//Gets the unit description for a particular Units of Measurement Property Type & Property Unit id 
		public static string getPropertyUnit(long tempdepProperty, long propertyUnit) 
		{
			// Type 9 lists only units 42012 and 42015, so 42013 and 42016 are folded onto those
			// two before the lookup runs.
			tempdepProperty = narrowPropType(tempdepProperty);

			if(tempdepProperty == 9)
			{
				if(propertyUnit == 42013)
				{
					propertyUnit = 42012;
				}
				else if(propertyUnit == 42016)
				{
					propertyUnit = 42015;
				}
			}
			// The first row matching both type and unit wins. A unit number may occur under more
			// than one type (35024 appears under types 5 and 10), so the type must match too.
			for(int i = 0; i < allProps.Length;i++) 
			{
				if(allProps[i].PROP == tempdepProperty) 
				{
					if(allProps[i].UNIT == propertyUnit) 
					{
						return allProps[i].DESC;
					}
				}
			}
			// "None" is returned for any type and unit pair that has no row; callers get this
			// string, never null.
			return "None";
		}

		//Gets the propertyUnit ID for a particular Units of Measurement Property Type & Property Unit name 
		public static long getPropertyID(long tempdepProperty, string propDesc) 
		{
			tempdepProperty = narrowPropType(tempdepProperty);

			string tmpDesc = "";
			// Names are compared upper-cased with spaces removed, so "mm hg" matches "mm Hg". A
			// null propDesc throws here.
			propDesc = propDesc.ToUpper().Replace(" ","");
			for(int i = 0; i < allProps.Length;i++) 
			{
				if(allProps[i].PROP == tempdepProperty) 
				{
					tmpDesc = allProps[i].DESC.ToUpper().Replace(" ","");
					if(tmpDesc  == propDesc) 
					{
						return allProps[i].UNIT;
					}
				}
			}
			// 999999 is the value returned when no row matches the name within the narrowed type.
			return 999999;
		}


		//Gets the valid units of measurement fr a particular powerindexPropertyType
		public static object[] getPropertyRange(long tempdepProperty, string wtBasis) 
		{
			// The result lists each mass-based label once, followed by its mole-based form for the
			// extensive types. For type 1, "BTU/Lb" also adds "BTU/Lb-mole".
			ArrayList retVal = new ArrayList();
			tempdepProperty = narrowPropType(tempdepProperty);
			object[] ret;
			for(int i = 0; i < allProps.Length;i++) 
			{
				if( allProps[i].PROP == tempdepProperty) 
				{
					string propDesc = allProps[i].DESC;
			
					// The plain label is added before its mole form is worked out, so a row whose
					// label has no mass part still appears in the result.
					if(retVal.IndexOf(propDesc) == -1) retVal.Add(propDesc);
					bool validUomFound = true;
					// Only the first pattern that matches is rewritten, so "kg/m3" becomes
					// "kg-mole/m3" through the "g/" branch and never reaches the "kg/" branch. The
					// match is case-sensitive, so "Kg/CM3" matches "g/" but "KJ/g" matches "/g".
					if(propDesc.IndexOf("/g") != -1)
						propDesc = propDesc.Replace("/g", "/g-mole");
					else if(propDesc.IndexOf("/kg") != -1)
						propDesc = propDesc.Replace("/kg", "/kg-mole");
					else if(propDesc.IndexOf("/Lb") != -1)
						propDesc = propDesc.Replace("/Lb", "/Lb-mole");

					else if(propDesc.IndexOf("g/") != -1)
						propDesc = propDesc.Replace("g/", "g-mole/");
					else if(propDesc.IndexOf("kg/") != -1)
						propDesc = propDesc.Replace("kg/", "kg-mole/");
					else if(propDesc.IndexOf("Lb/") != -1)
						propDesc = propDesc.Replace("Lb/", "Lb-mole/");
					else
					{
						validUomFound = false;
					}
					if(validUomFound)
					{
						// The type here is already narrowed, so only types 1 and 4 reach this
						// branch with isExtensive true. Thermal conductivity, viscosity and
						// pressure units never get a mole form.
						if(isExtensiveProperty(tempdepProperty))
						{
							if(retVal.IndexOf(propDesc) == -1)
								retVal.Add(propDesc);
						}
                           
					}
				}
			}
			// ArrayList is copied into object[] for callers that take a plain object array, such
			// as list controls.
			ret = new object[retVal.Count];
			for (int i = 0; i < retVal.Count; i++ )
				ret[i] = retVal[i];
			return ret;
		}

		// returns human readable format of temperature unit
		public static string getTemperatureUnit(long temperatureUnit) 
		{
			string retVal = ""; 
			// Unknown temperature codes give an empty string rather than a label.
			switch (temperatureUnit ) 
			{
				case 11 :    retVal = "C";
					break;
				case 13 :    retVal = "F";
					break;
				case 12:    retVal = "R";
					break;
				case 10:    retVal = "K";
					break;
			}
			return retVal;
		}

		// returns human readable format of LogBasis unit
		public static string getLogBasisUnit(long logBasisUnit) 
		{

			string retVal = ""; 
			switch (logBasisUnit ) 
			{
				case 1 :    retVal = "Ln";
					break;
				case 2 :    retVal = "Log";
					break;
				// Any code other than 1 or 2, including 0, is shown as "No Log".
				default:    retVal = "No Log";
					break;

			}

			return retVal;
		}

		// returns human readable format of Weight Basis unit
		public static string getWeightBasisUnit(long wtBasisUnit) 
		{
			string retVal = ""; 

			switch (wtBasisUnit ) 
			{
				case 1 :    retVal = "Mole";
					break;
				case 2 :    retVal = "Weight";
					break;
				default :    retVal = "";
					break;
			}
			return retVal;

		}

		/// <summary>
		/// Types 1, 2, 3, 4, 11 and 12 are extensive and get mole-based unit variants; every other
		/// code, including unknown ones, is not.
		/// </summary>
		private static bool isExtensiveProperty(long tempDepCorr) 
		{
			bool isExtensive = false;
			switch(tempDepCorr) 
			{
				case 1:
				case 2:
				case 11:
					isExtensive = true;
					break;

				case 4:
				case 12:
					isExtensive = true;
					break;

				case 5:
				case 6:
					break;

				case 7:
				case 8:
					break;

				case 3:
						isExtensive = true;
						break;

				case 9:
						break;

				case 10:
						break;
				case 0: // just for the case were we cannot find corr no
					break;


			}
			return isExtensive;
		}

		public static int getMassBasis(string strPropertyName)
		{
			int MassBasis = 0;

			// Mole patterns are tested before weight patterns because every "-mole" label also
			// contains the weight pattern. For example, "kJ/kg-mole" contains "/kg".
			if((strPropertyName.ToLower().IndexOf("/kg-mole") != -1) || (strPropertyName.ToLower().IndexOf("/g-mole") != -1) || (strPropertyName.ToLower().IndexOf("/lb-mole") != -1) || (strPropertyName.ToLower().IndexOf("g-mole/") != -1) || (strPropertyName.ToLower().IndexOf("kg-mole/") != -1) || (strPropertyName.ToLower().IndexOf("lb-mole/") != -1))
			{
				MassBasis = 1; // Mole
			}
			else if((strPropertyName.ToLower().IndexOf("/kg") != -1) || (strPropertyName.ToLower().IndexOf("/g") != -1) || (strPropertyName.ToLower().IndexOf("/lb") != -1) || (strPropertyName.ToLower().IndexOf("g/") != -1) || (strPropertyName.ToLower().IndexOf("kg/") != -1) || (strPropertyName.ToLower().IndexOf("lb/") != -1))
			{
				MassBasis = 2; // Weight
			}
			// 0 means the label names no mass basis; 1 and 2 match the codes decoded by
			// getWeightBasisUnit.
			return MassBasis;
		}

		public static string formatData(string strData)
		{
			string strNewData = strData;

			//this will check if the data is represented in e+003,
			//or e-003 format, if it is in this byteposition number then
			//each en digit will be conveted into extended forms 
			//eg. 4.5E-003 will be converted to the int form 0.0045
			//Again the following if condition will convert 00.0045 to
			//0.00450000001
            double data = Double.Parse(strData, System.Globalization.NumberStyles.Any);
			// Formatting with "E" always yields one digit, the letter E, a sign and a three-digit
			// exponent, so the IndexOf check that follows always succeeds.
			string strIndex = data.ToString("E");
			int bytePos = strIndex.IndexOf("E");
			if (bytePos > -1) 
			{
				// The mantissa and exponent are parsed back out of the "E" string, so 4.5E-003
				// gives a mantissa of 4.5 and an exponent of -3.
				double dblMantissa = Double.Parse(strIndex.Substring(0, bytePos)); //converting value to double
				double dblExponent = Double.Parse(strIndex.Substring(bytePos + 1)); //converting value to double
				// Exponents beyond six keep their scientific form, with the mantissa rounded to
				// four places, so 4.6998000E-044 becomes 4.6998E-044.
				if (Math.Abs(dblExponent) > 6) 
				{
					//THis will be case for extreme values like 4.6998000e-044 or 1e-046,
					//we will need to handle this type of value differntly as it cannot be converted to
					//int format.
					dblMantissa = Double.Parse(strIndex.Substring(0, (bytePos))); //converting value to double
					strNewData = Math.Round(dblMantissa, 4) + strIndex.Substring(bytePos, strIndex.Length-bytePos);
				}
				else 
				{
					// Within six places the value is written out in full and rounded to eight
					// decimals: 4.5E-003 becomes 4.5 * 10^-3 = 0.0045, which prints as "0.0045".
					dblMantissa = dblMantissa * (Math.Pow(10, dblExponent));
					dblMantissa = Math.Round(dblMantissa, 8);
					strNewData = dblMantissa.ToString("g");
				}
			}
			return strNewData;
		}

		public static object[] GetApplicableTempUnits(string corrNo)
		{
			object[] tempUnits;
			switch(corrNo)
			{
				case "20":
				case "38":
				case "12":
				case "18":
				case "19":
				case "61":
				case "63":
					// These correlation numbers accept only absolute temperature scales (K and R).
					// Every other number, including unknown ones, gets all four scales.
					tempUnits = new object[2]{"K","R"};
					break;
				default:
					tempUnits = new object[4]{"K","R","C","F"};
					break; 
                    
			}
			return tempUnits;			
		}

		public void CommitTempLibFileChanges(LibraryNode libraryNode, LMDataAccess dataAc)
		{
			FileAccess fileAccess = new FileAccess();
			// commit changes to LB1 file
			// get LB1 Name
			string libtemp_Lb1 = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH + "\\" + GetFileNameOnly(libraryNode.Path);
			libtemp_Lb1 = this.GetLbFilepath(libtemp_Lb1, true);

			//Get Original Lib Path

			string orgLib_Lb1 = this.GetLbFilepath(libraryNode.Path, true);
            
			//Get file path with extensions.
			string libtemp_Lb2 = this.GetLbFilepath(libtemp_Lb1, false);
			//LB2
			string orgLib_Lb2 = this.GetLbFilepath(orgLib_Lb1, false);
                       
			// Release all library and rewrite the file
			if(dataAc != null) 
			{
				
				// Both libraries are released before any copy so that the library files are not
				// held open while they are overwritten.
				dataAc.releaseLib();
				dataAc.releaseMasterLib();
                // LB1 is copied without first deleting the target, while LB2 is deleted first. An
                // LB1 copy failure is not caught here and reaches the caller.
                if (fileAccess.getInstance().FileExists(libtemp_Lb1))
                    fileAccess.getInstance().fileCopyWACL(libtemp_Lb1, orgLib_Lb1);
                
                    
				if(fileAccess.getInstance().FileExists(libtemp_Lb2))//if file exist then copy else not
				{
					try 
					{
						// Failures while replacing LB2 are written to the console and never reach
						// the caller, so LB1 may already have been replaced when LB2 is not.
						if(fileAccess.getInstance().FileExists(orgLib_Lb2))
							fileAccess.getInstance().FileDelete(orgLib_Lb2);
						fileAccess.getInstance().fileCopyWACL(libtemp_Lb2, orgLib_Lb2);
					}
					catch(Exception e) 
					{
						Console.WriteLine(e.StackTrace);
					}
				}


				
			}

		}

		/// <summary>
		/// This mirrors CommitTempLibFileChanges in the other direction. It only copies when dataAc
		/// is non-null, so a null dataAc leaves the temp copy untouched.
		/// </summary>
		public void CopyFileFromOrigToTemp(LibraryNode libraryNode, LMDataAccess dataAc)
		{
			FileAccess fileAccess = new FileAccess();
			// get LB1 Name
			string libtemp_Lb1 = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH + "\\" + GetFileNameOnly(libraryNode.Path);
			libtemp_Lb1 = this.GetLbFilepath(libtemp_Lb1, true);

			//Get Original Lib Path

			string orgLib_Lb1 = this.GetLbFilepath(libraryNode.Path, true);
            
			//Get file path with extensions.
			string libtemp_Lb2 = this.GetLbFilepath(libtemp_Lb1, false);
			//LB2
			string orgLib_Lb2 = this.GetLbFilepath(orgLib_Lb1, false);
            
			// Release all library and rewrite the file
			if(dataAc != null) 
			{
				
				dataAc.releaseLib();
				dataAc.releaseMasterLib();
				if(fileAccess.getInstance().FileExists(orgLib_Lb1))
					fileAccess.getInstance().fileCopyWACL(orgLib_Lb1, libtemp_Lb1);
				
					
				if(fileAccess.getInstance().FileExists(orgLib_Lb2))//if file exist then copy else not
				{
					try 
					{
						if(fileAccess.getInstance().FileExists(libtemp_Lb2))
							fileAccess.getInstance().FileDelete(libtemp_Lb2);
						fileAccess.getInstance().fileCopyWACL(orgLib_Lb2, libtemp_Lb2);
					}
					catch(Exception e) 
					{
						Console.WriteLine(e.StackTrace);
					}
				}


				
			}

		}

		public ArrayList GetAllAliasesInDataBank(LibraryNode libNode, string databank, LMDataAccess dataAc)
		{
			ArrayList refAllAlias;
			ArrayList refAllTDMAlias;
			dataAc.getComponents(libNode.Path, databank, "PURECOMP", true, out refAllAlias, out refAllTDMAlias);
			return refAllAlias;

		}

		/// <summary>
		/// This function will do the File comparision & generate a PopUp MessageBox Asking OverWrite or Not if the file names are duplicate
		/// </summary>
		/// <param name="libNode">LibaryNode Obj which has the Destination Bank Info</param>
		/// <param name="databank">DataBank into Which Components are getting copied</param>
		/// <param name="tdmAlias">Selected Component</param>
		/// <param name="allAlias">All Aliases in Databank</param>
		/// <param name="compsToAdd">Outparam: Components Selected for Copy</param>
		/// <param name="compsNotToAdd">Outparam: Components Selected for Not Copying.</param>
		public bool IsCompAdditionValid(LibraryNode libNode, string databank, string tdmAlias, ArrayList allAlias, ArrayList compsToAdd, ArrayList compsNotToAdd) 
		{
			bool exists = false;
			bool doOverride = false;
			// An alias already decided in this batch is not asked about again; the earlier
			// decision stands.
			if(!compsToAdd.Contains(tdmAlias) && !compsNotToAdd.Contains(tdmAlias)) 
			{
				if(allAlias!= null && allAlias.Count > 0) 
				{
					if(allAlias.IndexOf(tdmAlias) != -1) 
					{
						exists = true;
						DialogResult res = MessageBox.Show(null,"This bank (" + libNode.LibName +"::"+databank+") already contains the component '"+tdmAlias+"'\nWould you like to replace the existing component with this one",
							"Component Override",MessageBoxButtons.OKCancel,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
						// OK replaces the existing component; Cancel records it in compsNotToAdd
						// so that later calls do not ask again.
						doOverride = (res == DialogResult.OK);
					}
				}
				if(exists) 
				{
					if(doOverride) 
						compsToAdd.Add(tdmAlias);
					else 
						compsNotToAdd.Add(tdmAlias);
				}
				else 
					compsToAdd.Add(tdmAlias);
			}

			// The result is whether the alias ends up in compsToAdd, whether it was decided now or
			// in an earlier call.
			return compsToAdd.Contains(tdmAlias);
		}


		// this will get the file name from the path with its extension removed

		public string GetFileNameOnly(string filePath) 
		{
			string retVal =""; 

			// Either separator: Windows' '\' or this machine's '/' (TDM's file dialog gives both).
			char[] dirSeparatorArr = {'\\', '/'};
			int index = filePath.LastIndexOfAny(dirSeparatorArr);
			retVal =""; 
			if(index != -1) 
			{
				// The substring keeps the leading separator, so "C:\lib\a.lb1" gives "\a". Callers
				// join it with "\\", which gives a doubled separator. A path with no separator
				// yields an empty string.
				retVal = filePath.Substring(index);
				//Remove the extension, we will add required extension later.
				int index1 = retVal.LastIndexOf(".");
				//Remove the extension only if we find a extension in the file path.
				if(index1 != -1)
					retVal = retVal.Substring(0, index1);
			}

			return retVal;
		}

		public void PopUpForFillStructureFailure(string compName) 
		{
			// The message names the component twice because it appears in both sentences.
			string msg = "An unknown group identifier has been found for this component (" + compName +"),\n";
			msg += "properties cannot be generated from structure for this component (" + compName +").";
			MessageBox.Show(null, msg, "Unknown UNIFAC group identifier.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		
		}

		public void RegisterLibrary(string libraryPath, string libRegName)
		{
			callLibRegCmdUtility("", libraryPath, libRegName);
		}
		public void UnregisterLibrary(string libraryPath, string libRegName)
		{
			callLibRegCmdUtility("-unreg", libraryPath, libRegName);
		}

		private void callLibRegCmdUtility(string switchOption, string libraryPath, string libRegName)
		{
			try
			{
                FileAccess fileAccess = new FileAccess();
                
                // check whether RegCompLib.exe is supported by currect file or not
                if(!fileAccess.getInstance().IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.RegCompLib))
                {
                    // Display a meaning full message
                    string productName = fileAccess.getInstance().GetAppProductName();
                    // When the feature is turned off, the method returns without starting the
                    // utility.
                    MessageBox.Show("Regcomplib is not supported by "+productName);
                    return;
                }
                string thermoCmpLibPath = TDMInstallInfo.GetInstance().TDMBinDir;
				thermoCmpLibPath += "\\RegCompLib.exe";
				ProcessStartInfo psi = new ProcessStartInfo(thermoCmpLibPath);
				// Unregistering passes only the registration name, while registering passes both
				// the path and the name. "-silent" is always appended.
				if(switchOption.Trim().Length > 0)
					psi.Arguments = switchOption + " " + QuoteArgument(libRegName) + " -silent";
				else
					psi.Arguments = QuoteArgument(libraryPath) + " " + QuoteArgument(libRegName) + " -silent";
				psi.CreateNoWindow = true;
				Process p = Process.Start(psi);
				// This blocks the calling thread until the utility exits, and its exit code is not
				// read.
				p.WaitForExit();
			}
			catch(Exception)
			{
				// Every failure, including a missing executable, shows the same bare message and
				// is otherwise swallowed.
				System.Windows.Forms.MessageBox.Show("exception");
			}

		}

		// wraps a command line argument in quotes so that it is passed as a single argument
		private static string QuoteArgument(string value)
		{
			if(value == null || value.Length == 0)
				return value;
			// Embedded quotes are stripped rather than escaped, so the value always forms one
			// quoted argument. Null or empty values are passed back as they are.
			return "\"" + value.Replace("\"", "") + "\"";
		}

		/// <summary>
		/// Gets the file path for library of type lb2 from a LB1 file path 
		/// </summary>
		public string GetLbFilepath(string lb1FilePath, bool isLb1File)
		{
			// Check whether the path already has lb1 or not
			// if not add it , it should be string.lb1
			//Check and pass the requested Extension.
			string lbFilePath = lb1FilePath;
			string reqExt;
			string extension;

			if(isLb1File)
			{
				reqExt = ".lb1";
				extension = ".lb2";
			}
			else
			{
				reqExt = ".lb2";
				extension = ".lb1";
			}

			// A path ending in the other extension has it swapped, and a path with no extension
			// has the required one appended. For example, "a.LB2" with isLb1File true gives
			// "a.lb1".
			if(!lb1FilePath.ToLower().EndsWith(reqExt))
			{
				// Check For the Extension of File.
				if(lb1FilePath.ToLower().EndsWith(extension))
				{
					lbFilePath = lbFilePath.Substring(0, lbFilePath.ToLower().LastIndexOf(extension));
					lbFilePath = lbFilePath + reqExt;
				}
				else
				{
					lbFilePath = lbFilePath + reqExt;
				}
			}
			return lbFilePath;
		}

		/// <summary>
		/// Modifys a path removing the lb1 from file path
		/// </summary>
		public string GetLbFilePathWithNoExtn(string lbFilePath)
		{
			string lb1FilePath = lbFilePath;
			if(lbFilePath.ToLower().EndsWith(".lb1"))
				lb1FilePath = lb1FilePath.ToLower().Replace(".lb1", "");
			else if(lbFilePath.ToLower().EndsWith(".lb2"))
				lb1FilePath = lb1FilePath.Substring(0, lb1FilePath.Length - ".lb2".Length);
			return lb1FilePath;
		}

		public bool IsCorrEqnSupported(long eqnNum)
		{
			bool retVal;
			CalcOption co=new CalcOption(); 
			co.RegClass="PROPERTY"; 
			co.Equation=(int)eqnNum; 
			int numVarParams, numConstParams;
			bool transform;
			System.Collections.Hashtable varParams, constParams;
			co.GetRegParams(out numVarParams, out numConstParams, out transform, out varParams, out constParams);
			// An equation counts as supported when the PROPERTY class reports at least one
			// variable or constant parameter for it.
			retVal = numVarParams != 0 || numConstParams != 0;
			return retVal;
		}
	}

	
}
