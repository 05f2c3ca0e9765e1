/*
 * Builds the plain-text report of a ThermoML import: a header naming the input file, the
 * components found in the file, the components mapped in TDM, and the property values imported for
 * each component. Each public method returns a new StringBuilder holding one section, so the
 * caller decides the order and joins them. Component data always arrives as a pair of Hashtables,
 * with index 0 keyed by CAS number and index 1 keyed by organisation-assigned id. Every loop uses
 * that index to pick its labels. GetCompPropertyDtls passes each component's temperature-dependent
 * and miscellaneous maps to the two private helpers, which format one block per correlation.
 */
using System;
using System.Collections;
using System.Text;


/// <summary>
/// Namespace TDMAccess
/// </summary>
namespace TDMAccess
{
	/// <summary>
	/// This class is used to log diagnostic data.
	/// </summary>
	public class ThermoMLDiagnosticUtil
	{
		//Reports properties FROM the file to the user

		#region common String Mtds

		public StringBuilder GetDiagnosticHeader(string importFile)
		{
			// The header ends without a blank line, and each section method starts with two
			// newlines of its own, so appending a section straight after the header still leaves a
			// gap.
			StringBuilder strBuilder = new System.Text.StringBuilder("");
			strBuilder.Append("\n");
			strBuilder.Append("\n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n");
			strBuilder.Append("     ThermoML Import - Component Report  \n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n\n");
			strBuilder.Append("     Input File : ");
			strBuilder.Append(importFile);
			strBuilder.Append("\n");
			return strBuilder;			
		}

		/// <summary>
		/// Log Component Details in ThermoML file
		/// </summary>
		/// <returns>StringBuilder</returns>
		//Mtd to report basic component details in file
		public StringBuilder GetComponentDtlsFromFile(ThermoMLDataAccess d)
		{
			Hashtable CASNComponentDetails = null;
			Hashtable notCASNComponentDetails = null;
			StringBuilder strBuilder = new System.Text.StringBuilder("");
			strBuilder.Append("\n");
			strBuilder.Append("\n");
			strBuilder.Append("     Basic component details in the ThermoML file  \n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n\n");
		
			// Fills both tables from the data-access object, and the counts below assume both come
			// back non-null. The total line is their sum: 3 CASN and 2 organisation components
			// print 5.
			d.GetThermoMLCompDetails(out CASNComponentDetails, out notCASNComponentDetails);
            int nCASSourceCompCount = CASNComponentDetails.Count;
			int nOrgSourceCompCount = notCASNComponentDetails.Count;
			strBuilder.Append("    Total Number of components : "); strBuilder.Append(nCASSourceCompCount+nOrgSourceCompCount); strBuilder.Append("\n");
			strBuilder.Append("    No. of CASN Identified  components : "); strBuilder.Append(nCASSourceCompCount);  strBuilder.Append("\n");
			strBuilder.Append("    No. of Organisation defined components : "); strBuilder.Append(nOrgSourceCompCount);  strBuilder.Append("\n\n\n");

			// Index 0 is the CASN table and index 1 the organisation table. The i==0 tests below
			// pick headings and key labels from this order, so swapping the elements would
			// mislabel every entry. An empty table prints no heading at all.
			Hashtable[] compDetailsArr = new Hashtable[] {CASNComponentDetails,notCASNComponentDetails};

			for(int i=0;i<compDetailsArr.Length;i++)
			{
				if(compDetailsArr[i].Count>0) {
					if(i==0) strBuilder.Append("    CASN Identified component details:\n");
					else strBuilder.Append("    Organisation defined component details:-\n");
					strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - -  - - - - -  \n");

					IDictionaryEnumerator compDtlsEnumerator = compDetailsArr[i].GetEnumerator();
					while(compDtlsEnumerator.MoveNext())
					{
						ArrayList compStruct = (ArrayList) compDtlsEnumerator.Value;
						if(i==0)strBuilder.Append("    CAS Number :");
						else strBuilder.Append("    Organisation assigned  component id:");
						strBuilder.Append(compDtlsEnumerator.Key);
						strBuilder.Append("\n");
						strBuilder.Append("    Common names:");
						// Each value is an ArrayList whose element 0 is a string array of common
						// names and element 1 the formula. Every name is followed by a comma, so
						// the names a and b print as a,b, with a trailing comma.
						string[] compName = (string[])compStruct[0];
						
						for(int j=0;j<compName.Length;j++)
						{
							strBuilder.Append(compName[j]);
							strBuilder.Append(",");
						}
						strBuilder.Append("\n");
						strBuilder.Append("    Formula:");
						strBuilder.Append(compStruct[1]);												
						strBuilder.Append("\n");
					}

				}
			}
			return strBuilder;	
		}

		//Mtd to report Mapped component in TDM
		/// <param name="CASNCompTDMBasicDtlsMap">CASNCompTDMBasicDtlsMap</param>
		///  <param name="OrgCompTDMBasicDtlsMap">OrgCompTDMBasicDtlsMap</param>
		public StringBuilder GetTDMMappedComponentDetails(Hashtable CASNCompTDMBasicDtlsMap,Hashtable OrgCompTDMBasicDtlsMap)
		{
			StringBuilder strBuilder = new System.Text.StringBuilder("");

			strBuilder.Append("\n");
			strBuilder.Append("\n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n");
			strBuilder.Append("     Mapped component details in TDM:  \n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n\n");
			// Uses the same CASN-then-organisation pairing as the file section. Here each value is
			// an ArrayList with the alias name at element 0 and a BasicCompData at element 1, and
			// the formula, name and ZaldelinID are printed from that BasicCompData.
			Hashtable[] compDetailsArr = new Hashtable[] {CASNCompTDMBasicDtlsMap,OrgCompTDMBasicDtlsMap};
		
			for(int i=0;i<compDetailsArr.Length;i++)
			{
				if(compDetailsArr[i].Count>0) {
					strBuilder.Append("\n");
					if(i==0) strBuilder.Append("    CASN Identified component details:\n");
					else strBuilder.Append("    Organisation defined component details:\n");
					strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n");

					IDictionaryEnumerator compDtlsEnumerator = compDetailsArr[i].GetEnumerator();
					while(compDtlsEnumerator.MoveNext())
					{
						ArrayList compStruct = (ArrayList) compDtlsEnumerator.Value;
						if(i==0)strBuilder.Append("    CAS Number :");
						else strBuilder.Append("    Organisation assigned  component id:");
						strBuilder.Append(compDtlsEnumerator.Key);
						strBuilder.Append("\n");
						strBuilder.Append("    Alias Name:");
						strBuilder.Append(compStruct[0].ToString());
						strBuilder.Append("\n");
						BasicCompData compBasicData = (BasicCompData) compStruct[1];
						strBuilder.Append("    Formula:");
						strBuilder.Append(compBasicData.MOLFORMULA);
						strBuilder.Append("\n");
						strBuilder.Append("    Component Name:");
						strBuilder.Append(compBasicData.CompName);
                        strBuilder.Append("\n");
                        strBuilder.Append("    ZaldelinID:");
                        strBuilder.Append(compBasicData.zaldelinID);
                        strBuilder.Append("\n");
				    }
		     	}
		    }
			return strBuilder;	
		}

		//Log the Property bank values
		/// <param name="CASNFixedPropDataMap">CASNFixedPropDataMap</param>
		/// <param name="OrgFixedPropDataMap">OrgFixedPropDataMap</param>
		/// <param name="CASNTempDepPropDataMap">CASNTempDepPropDataMap</param>
		/// <param name="OrgTempDepPropDataMap">OrgTempDepPropDataMap</param>
		/// <param name="CASNMiscPropDataMap">CASNMiscPropDataMap</param>
		/// <param name="OrgMiscPropDataMap">OrgMiscPropDataMap</param>
		public StringBuilder GetCompPropertyDtls(Hashtable CASNFixedPropDataMap,
												 Hashtable OrgFixedPropDataMap,
												 Hashtable CASNTempDepPropDataMap,
												 Hashtable OrgTempDepPropDataMap,
												 Hashtable CASNMiscPropDataMap,
												 Hashtable OrgMiscPropDataMap
												 )
		{
			// Fixed property arrays are indexed by the values of AllPureCompData.e_fixedPropIndex.
			// The enum type is kept so a slot number can be turned back into its name for
			// printing.
			Type cmpFixedPropIndxType = typeof (AllPureCompData.e_fixedPropIndex);
			Hashtable[] CASNAndOrgFixedPropData = new Hashtable[]{CASNFixedPropDataMap,OrgFixedPropDataMap};
			Hashtable[] CASNAndOrgtempDepPropData = new Hashtable[]{CASNTempDepPropDataMap,OrgTempDepPropDataMap};
			Hashtable[] CASNAndOrgMiscPropData = new Hashtable[]{CASNMiscPropDataMap,OrgMiscPropDataMap};
			StringBuilder strBuilder = new System.Text.StringBuilder("");
			strBuilder.Append("\n");
			strBuilder.Append("\n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n");
			strBuilder.Append("     Property details imported from file(supported in TDM):  \n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n\n");			

			// First pass: every component with fixed data gets its key line and its fixed values.
			// If the same key is in the temperature-dependent or miscellaneous table of the same
			// index, those blocks follow. The later two passes pick up only keys missing from the
			// earlier tables, so each component is printed once within its CASN or organisation
			// group.
			for(int j=0;j<CASNAndOrgFixedPropData.Length;j++)
			{
				if(CASNAndOrgFixedPropData[j].Count>0) {
					strBuilder.Append("\n");
					if(j==0) strBuilder.Append("    CASN Identified component details:\n");
					else strBuilder.Append("    Organisation defined component details:\n");

					IDictionaryEnumerator enumerator = CASNAndOrgFixedPropData[j].GetEnumerator();
					while(enumerator.MoveNext())
					{
						double[] propData = (double[])enumerator.Value;						
						if(j==0)strBuilder.Append("    CAS Number :");
						else strBuilder.Append("    Organisation assigned  component id:");
						strBuilder.Append(enumerator.Key);
						strBuilder.Append("\n\n");

						strBuilder.Append("     Fixed Property:\n");
						strBuilder.Append("     - - - - - - - - - - - - - \n");
					
						for(int i=0;i<propData.Length;i++)
						{
							// New fixed-data arrays in ThermoMLFixedPropUtil and
							// ThermoMLMiscPropUtil start with every slot set to -1.5e+35, so only
							// slots that received an imported value are listed.
							if(propData[i] != -1.5e+35)
							{
								// Enum.GetName returns null when i matches no enum member.
								// Appending null adds nothing, so such a value would print with an
								// empty name.
								string propName = Enum.GetName(cmpFixedPropIndxType,i);
								strBuilder.Append("    ");
								strBuilder.Append(propName);
								strBuilder.Append("    :");
								strBuilder.Append(propData[i]);
								strBuilder.Append("\n");
							}						
						}
						strBuilder.Append("\n");
						// Looks up the temperature-dependent table with the fixed table's key. The
						// second pass skips every key present in the fixed table, so a block
						// printed here is not printed again.
						if(CASNAndOrgtempDepPropData[j].ContainsKey(enumerator.Key))
						{
							Hashtable mapCorrIdxEqnDataList = (Hashtable)CASNAndOrgtempDepPropData[j][enumerator.Key];
							strBuilder.Append(GetTempDepPropertyDtls(mapCorrIdxEqnDataList).ToString());
						}
						strBuilder.Append("\n");
						if(CASNAndOrgMiscPropData[j].ContainsKey(enumerator.Key))
						{
							Hashtable corrEqnInfoMiscPropDataMap = (Hashtable)CASNAndOrgMiscPropData[j][enumerator.Key];
							strBuilder.Append(GetMiscPropertyDtls(corrEqnInfoMiscPropDataMap).ToString());
						}
					}
					strBuilder.Append("\n");
				}				
			}

			// Second pass: components with temperature-dependent data but no fixed data. Each is
			// printed with its miscellaneous block if it has one, which lets the third pass skip
			// it.
			for(int j=0;j<CASNAndOrgtempDepPropData.Length;j++)
			{
				if(CASNAndOrgtempDepPropData[j].Count>0)
				{
					IDictionaryEnumerator enumerator = CASNAndOrgtempDepPropData[j].GetEnumerator();
					while(enumerator.MoveNext())
					{
						//log temp dep prop for component not present in fixed prop map.
						if(!CASNAndOrgFixedPropData[j].ContainsKey(enumerator.Key))
						{
							if(j==0)strBuilder.Append("    CAS Number :");
							else strBuilder.Append("    Organisation assigned  component id:");
							strBuilder.Append(enumerator.Key);
							strBuilder.Append("\n\n");

							Hashtable mapCorrIdxEqnDataList = (Hashtable)CASNAndOrgtempDepPropData[j][enumerator.Key];
							strBuilder.Append(GetTempDepPropertyDtls(mapCorrIdxEqnDataList).ToString());
							strBuilder.Append("\n");
							if(CASNAndOrgMiscPropData[j].ContainsKey(enumerator.Key))
							{
								Hashtable corrEqnInfoMiscPropDataMap = (Hashtable)CASNAndOrgMiscPropData[j][enumerator.Key];
								strBuilder.Append(GetMiscPropertyDtls(corrEqnInfoMiscPropDataMap).ToString());
							}
						}
					}
				}
			}

			// Third pass: only components found in neither the fixed nor the temperature-dependent
			// table of the same group, that is, components with miscellaneous data alone.
			for(int j=0;j<CASNAndOrgMiscPropData.Length;j++)
			{
				if(CASNAndOrgMiscPropData[j].Count>0)
				{
					IDictionaryEnumerator enumerator = CASNAndOrgMiscPropData[j].GetEnumerator();
					while(enumerator.MoveNext())
					{
						if(!CASNAndOrgFixedPropData[j].ContainsKey(enumerator.Key) && 
							!CASNAndOrgtempDepPropData[j].ContainsKey(enumerator.Key))
						{
							if(j==0)strBuilder.Append("    CAS Number :");
							else strBuilder.Append("    Organisation assigned  component id:");
							strBuilder.Append(enumerator.Key);
							strBuilder.Append("\n\n");

							Hashtable corrEqnInfoMiscPropDataMap = (Hashtable)CASNAndOrgMiscPropData[j][enumerator.Key];
							strBuilder.Append(GetMiscPropertyDtls(corrEqnInfoMiscPropDataMap).ToString());
						}
					}
				}
			}
			return strBuilder;	
		}

		#endregion
		
		/// <summary>
		/// GetTempDepPropertyDtls
		/// </summary>
		/// <param name="mapCorrIdxEqnDataList">mapCorrIdxEqnDataList</param>
		/// <returns>StringBuilder</returns>
		private StringBuilder GetTempDepPropertyDtls(Hashtable mapCorrIdxEqnDataList)
		{
			IDictionaryEnumerator enumerator = mapCorrIdxEqnDataList.GetEnumerator();			
			Type temp_dep_prop_idx_type = typeof (TempDepCompData.CorrelationIndex);
			Type temp_unit_type = typeof (TempDepCompData.TEMPERATURECODES);
			StringBuilder strBuilder = new System.Text.StringBuilder("");
			strBuilder.Append("\n");
			strBuilder.Append("\n");
			strBuilder.Append("     Temperature property details imported from file(supported in TDM):  \n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n\n");			

			while(enumerator.MoveNext())
			{
				// Keys must be boxed ints matching TempDepCompData.CorrelationIndex values,
				// because both the cast and GetName rely on this. A correlation whose equation
				// list is empty prints nothing, not even its name.
				int nCorrIdx= (int)enumerator.Key;
				ArrayList eqnDataList = (ArrayList)enumerator.Value;

				string propName = Enum.GetName(temp_dep_prop_idx_type, nCorrIdx);
				if(eqnDataList.Count>0)
				{
					// Only the first equation in each list is reported. Its entry is itself an
					// ArrayList holding the TempDepCompData at element 0 and the ThermoML equation
					// name at element 2.
					ArrayList eqnInfoStructAndMap = (ArrayList)eqnDataList[0];
					TempDepCompData correlationPropData =(TempDepCompData)eqnInfoStructAndMap[0];
					strBuilder.Append("    ");
					strBuilder.Append(propName);
					strBuilder.Append("    :-\n");
					strBuilder.Append("     - - - - - - - - - - - - - -  \n");
					strBuilder.Append("     ThermoML Equation name : ");
					strBuilder.Append(eqnInfoStructAndMap[2].ToString());
					strBuilder.Append("\n");
					strBuilder.Append("     Zaldelin Correlation Number : ");
					strBuilder.Append(correlationPropData.EQNNUM);
					strBuilder.Append("\n");
					strBuilder.Append("     Temperature Range ");
					string unitName = Enum.GetName(temp_unit_type,correlationPropData.TEMPUNIT);
					strBuilder.Append("(");
                    strBuilder.Append(unitName);
					strBuilder.Append(")");
					strBuilder.Append(" : ");
					strBuilder.Append(correlationPropData.MINTEMP);
					strBuilder.Append(" - ");
					strBuilder.Append(correlationPropData.MAXTEMP);
					strBuilder.Append("\n");

					strBuilder.Append("     Coefficient(s) : ");
					// NUMCOEFFS limits the loop, so coefficient slots beyond that count are not
					// printed. Each printed coefficient is followed by a comma.
					for(int i=0;i<correlationPropData.NUMCOEFFS;i++)
					{
						strBuilder.Append(correlationPropData[i]);
						strBuilder.Append(",");
					}
					strBuilder.Append("\n");
					strBuilder.Append("     Property unit : ");
					string strPropUnit = TdmUtils.getPropertyUnit(nCorrIdx,correlationPropData.PROPUNIT);
					// When MOLEWTBASIS is 1, the unit is rewritten to a mole basis. Only the first
					// pattern that matches, in this order, is applied, and Replace changes every
					// occurrence of it. For example, kJ/kg becomes kJ/kg-mole through the first
					// test. The unit kg/m3 contains neither /kg nor /g, so it is caught by the g/
					// test and becomes kg-mole/m3.
					if(correlationPropData.MOLEWTBASIS == 1)
					{
						if(strPropUnit.IndexOf("/kg") != -1)
							strPropUnit = strPropUnit.Replace("/kg","/kg-mole");
						else if(strPropUnit.IndexOf("/g") != -1)
							strPropUnit = strPropUnit.Replace("/g","/g-mole");
						else if(strPropUnit.IndexOf("/Lb") != -1)
							strPropUnit = strPropUnit.Replace("/Lb","/Lb-mole");
						else if(strPropUnit.IndexOf("g/") != -1)
							strPropUnit = strPropUnit.Replace("g/","g-mole/");
						else if(strPropUnit.IndexOf("kg/") != -1)
							strPropUnit = strPropUnit.Replace("kg/","kg-mole/");
						else if(strPropUnit.IndexOf("Lb/") != -1)
							strPropUnit = strPropUnit.Replace("Lb/","Lb-mole/");
					}
					strBuilder.Append(" ");
					strBuilder.Append(strPropUnit);
					strBuilder.Append("\n\n");
				}
			}
			
			return strBuilder;
		}

		
		private StringBuilder GetMiscPropertyDtls(Hashtable corrEqnInfoMiscPropDataMap)
		{
			IDictionaryEnumerator corrIdxEnumerator = corrEqnInfoMiscPropDataMap.GetEnumerator();
			StringBuilder strBuilder = new System.Text.StringBuilder("");
			ThermoMLMiscPropUtil thermoMLMiscPropUtil = new ThermoMLMiscPropUtil();
			strBuilder.Append("\n");
			strBuilder.Append("\n");
			strBuilder.Append("     Miscellaneous property details imported from file(supported in TDM):  \n");
			strBuilder.Append("     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  \n\n");			

			while(corrIdxEnumerator.MoveNext())
			{
				// Keys are CorrIdxMap objects, and each value is an ArrayList whose element 0 is
				// the double array of property values. A null or empty list is skipped.
				ArrayList dataList = (ArrayList)corrIdxEnumerator.Value;
				if(dataList != null && dataList.Count>0)
				{
					double[] propertyData = (double[])dataList[0];
					CorrIdxMap key = (CorrIdxMap)corrIdxEnumerator.Key;
					string propName;
					object propBankData;
					int propDataType;
					// GetBankData only recognises equation names containing COSTALD, and other
					// entries are skipped without output. For a match, the first three values of
					// the property array become the Tc, ACENTRIC and CHARVOL of a CostaldCompData,
					// and propName is the map's BankType.
					if(thermoMLMiscPropUtil.GetBankData(key,propertyData,out propName,out propBankData,out propDataType))
					{
						strBuilder.Append("    ");
						strBuilder.Append(propName);
						strBuilder.Append("    :-\n");
						strBuilder.Append("     - - - - - - - - - - - - - -  \n");
						Type bankObjType =(Type) propBankData.GetType();
						// The bank object is listed by reflection, with one line per public
						// property showing its getter's result. A property added to the bank type
						// therefore appears here without changing this method.
						System.Reflection.PropertyInfo[] propInfos = bankObjType.GetProperties();

						for(int i=0;i<propInfos.Length;i++)
						{
							object propValue = propInfos[i].GetGetMethod().Invoke(propBankData,null);
							strBuilder.Append("    ");
							strBuilder.Append(propInfos[i].Name);
							strBuilder.Append(": ");
							strBuilder.Append(propValue.ToString());
							strBuilder.Append("\n");
						}

					}
				}
			}
			
			return strBuilder;
		}
	}
}
