/*
 * Turns temperature-dependent property equations read from ThermoML data into TDM correlation
 * records. GetPropertyDetails classifies each property into a ThermoMLTempDepProp that holds a
 * property slot index, unit codes and a component key. SetPropertyData then builds coefficients
 * for one equation through TransformTempDepData and files them in hashtables keyed by component
 * key and then slot index. HandleEnthalpyTranslation must run after those maps are filled: it
 * rewrites heat-capacity entries into enthalpy form, using fixed-property data fetched per
 * component. ThermoMLUtil supplies reflection, phase and registry-number helpers, and the UNIFAC
 * classes are plain data holders, one of them XML-serializable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Timers;

namespace TDMAccess
{
	/// <summary>
	/// Holds how one ThermoML property maps onto a TDM property slot: the slot index, the unit
	/// codes, the molecular-weight basis and the key of the component it belongs to.
	/// SetPropertyDetails fills every value, so call it before reading any property.
	/// </summary>
	class ThermoMLTempDepProp
	{
		/// <summary>
		/// Slot index, or -1 when the property name and phase pair is not supported.
		/// HandleEnthalpyTranslation reads slots 2 (liquid), 11 (crystal), 1 (gas) and 3
		/// (vaporization enthalpy).
		/// </summary>
		int	   m_LMPropIndex;
		long m_PropUomCode;
		long m_TempUomCode;
		/// <summary>
		/// True when the property carried no RegNum, in which case SetPropertyData takes the
		/// component from the mixture's component list instead.
		/// </summary>
		bool m_IsCompKeyNull;
		bool m_IsCASNComp;
		string m_CompKey;
		/// <summary>
		/// Set by SetPropertyDetails to 0, 1 or 2 depending on the property, and copied unchanged
		/// into TempDepCompData.MOLEWTBASIS.
		/// </summary>
		int	   m_MoleWtBasis;
		/// <summary>
		/// True only for the two molar heat capacity property names, which marks the entries
		/// HandleEnthalpyTranslation converts to enthalpy.
		/// </summary>
		bool m_IsTransformationReq;

		public int LMPROPINDEX
		{
			get { return m_LMPropIndex; }
		}

		public long PROPUOMCODE
		{
			set { m_PropUomCode = value; }
			get { return m_PropUomCode; }
		}

		public long TEMPUOMCODE
		{
			set { m_TempUomCode = value; }
			get { return m_TempUomCode; }
		}

		public bool COMPKEYNULL
		{
			get { return m_IsCompKeyNull; }
		}

		public bool ISCASNCOMP
		{
			get { return m_IsCASNComp; }
		}

		public string COMPKEY
		{
			get { return m_CompKey; }
		}

		public int MOLEWTBASIS
		{
			get { return m_MoleWtBasis; }
		}

		public bool TRANSFORMATIONREQ
		{
			get { return m_IsTransformationReq; }
		}

		/// <summary>
		/// Resets the slot and unit codes to -1 and then sets them from the property name and
		/// phase. It returns true only when all three were set. For example, "ViscosityPas" in the
		/// Crystal1 phase sets both unit codes but leaves the slot at -1, so the call returns false
		/// and GetPropertyDetails drops the property.
		/// </summary>
		public bool SetPropertyDetails(string strPropName,
									 RegNum compKey,
									 PureOrMixtureDataPropertyPropPhaseID propPhaseId)
		{
			bool retStatus = false;
			m_LMPropIndex= -1;
			m_PropUomCode= -1;
			m_TempUomCode= -1;
			m_MoleWtBasis = 0;
			m_IsCompKeyNull = (compKey == null);
			if (!m_IsCompKeyNull)
			{
				m_IsCASNComp = (compKey.nCASRNum != null);
				// A CAS number takes precedence over the organization number whenever both could
				// be present.
				m_CompKey = (m_IsCASNComp == true) ? compKey.nCASRNum : compKey.nOrgNum;
			}
			switch(strPropName)
			{
				// Only the liquid phase maps here; any other phase leaves every code at -1.
				case "VapororsublimationpressurekPa":
						if(propPhaseId.ePropPhase == ePhaseName.Liquid)
						{
							m_LMPropIndex = 0;
							m_PropUomCode = 4015;
							m_TempUomCode = 10;
						}
						break;
				case "Massdensitykgm3":
						// The unit codes below are set whatever the phase, so acceptance depends
						// on the slot index alone.
						if(propPhaseId.ePropPhase == ePhaseName.Liquid)
							m_LMPropIndex = 4;
						else if(propPhaseId.ePropPhase == ePhaseName.Crystal1)
							m_LMPropIndex = 12;
						m_PropUomCode = 19081;
						m_TempUomCode = 10;
						m_MoleWtBasis = 2;
						break;
				case "MolarenthalpyofvaporizationorsublimationkJmol":
						if(propPhaseId.ePropPhase == ePhaseName.Liquid)
							m_LMPropIndex = 3;
						m_PropUomCode = 28016;
						m_TempUomCode = 10;
						m_MoleWtBasis = 1;
						break;
				case "ViscosityPas":
						if(propPhaseId.ePropPhase == ePhaseName.Liquid)
							m_LMPropIndex = 7;
						else if(propPhaseId.ePropPhase == ePhaseName.Gas || propPhaseId.ePropPhase == ePhaseName.Idealgas)
							m_LMPropIndex = 8;
						m_PropUomCode = 40012;
						m_TempUomCode = 10;
						break;
				case "ThermalconductivityWmK":
						if(propPhaseId.ePropPhase == ePhaseName.Liquid)
							m_LMPropIndex = 5;
						else if(propPhaseId.ePropPhase == ePhaseName.Gas || propPhaseId.ePropPhase == ePhaseName.Idealgas)
							m_LMPropIndex = 6;
						m_PropUomCode = 35010;
						m_TempUomCode = 10;
						break;
				case "SurfacetensionliquidgasNm":
						if(propPhaseId.ePropPhase == ePhaseName.Liquid)
							m_LMPropIndex = 9;
						m_PropUomCode = 42015;
						m_TempUomCode = 10;
						break;
				case "MolarenthalpykJmol":
				case "MolarheatcapacityatconstantpressureJKmol":
				case "MolarheatcapacityatsaturationpressureJKmol":
						// All three names share these slots by phase: liquid 2, Crystal1 11, gas
						// or ideal gas 1. Any other phase leaves the slot at -1.
						if(propPhaseId.ePropPhase == ePhaseName.Liquid)
							m_LMPropIndex = 2;
						else if(propPhaseId.ePropPhase == ePhaseName.Crystal1)
							m_LMPropIndex = 11;
						else if(propPhaseId.ePropPhase == ePhaseName.Gas || propPhaseId.ePropPhase == ePhaseName.Idealgas)
							m_LMPropIndex = 1;
						m_PropUomCode = 28010;
						m_TempUomCode = 10;
						m_MoleWtBasis = 1;
						break;
			}

			// Runs after the switch, so for molar enthalpy it replaces the heat-capacity unit code
			// 28010 set above with 28016, while the slot and basis stay as they were.
			if(strPropName.Equals("MolarenthalpykJmol"))
			{
				m_PropUomCode = 28016;
				m_MoleWtBasis = 1;
			}

			// Computed for every name, so a fresh call never keeps an earlier true value.
			m_IsTransformationReq = (strPropName.Equals("MolarheatcapacityatconstantpressureJKmol")
									|| strPropName.Equals("MolarheatcapacityatsaturationpressureJKmol"));

			// Worked case: "MolarheatcapacityatconstantpressureJKmol" in the Gas phase gives slot
			// 1, units 28010 and 10, and transformation required, so the call returns true.
			if ((m_TempUomCode != -1) && (m_LMPropIndex != -1 ) && (m_PropUomCode != -1))
			{
				retStatus=true;
			}
			return retStatus;
		}

	}

	/// <summary>
	/// Converts ThermoML equations into TDM coefficient records, stores them per component and
	/// slot, and later turns heat-capacity correlations into enthalpy correlations.
	/// </summary>
	class ThermoMLTempDepPropUtil
	{
		public ThermoMLEquationInfo thermoMLEqnInfo;
		/// <summary>
		/// This method returns the list of Properties available in the given Equation and for the supported property
		/// Properties those are not supporte is not considered
		/// </summary>
		/// <param name="tempDepPropData">List of Properties in the Equation</param>
		/// <returns>Hash Table with key as property Number[pureOrMixtureData.Property nPropNumber] and value as ThermoMLTempDepProp  used to set these values</returns>
		public Hashtable GetPropertyDetails(PureOrMixtureData tempDepPropData, ThermoMLUtil thermoMLUtil)
		{
			// The key is the property's nPropNumber. Hashtable.Add throws if two supported
			// properties share that number.
			Hashtable propertyDetails = new Hashtable();
			if (tempDepPropData.Property != null)
			{
				for (int loopVar = 0; loopVar < tempDepPropData.Property.Length; loopVar++)
				{
					ThermoMLTempDepProp thermoMLTempDepProp = new ThermoMLTempDepProp();
					object propItem = tempDepPropData.Property[loopVar].PropertyMethodID.PropertyGroup.Item;
					// Read by reflection. An item without an ePropName property yields an empty
					// string, which matches no case and is rejected.
					String strPropName = thermoMLUtil.GetPropertyName(propItem);
					RegNum compKey = tempDepPropData.Property[loopVar].PropertyMethodID.RegNum;
					if (thermoMLTempDepProp.SetPropertyDetails(strPropName, compKey, tempDepPropData.Property[loopVar].PropPhaseID))
					{
						propertyDetails.Add(tempDepPropData.Property[loopVar].nPropNumber, thermoMLTempDepProp);
					}
				}
			}
			return propertyDetails;
		}

		/// <summary>
		/// Stores one equation for one property. The target map is chosen by the component's
		/// registry kind: CompCASNTempDepPropData for CAS numbers, CompOrgTempDepPropData
		/// otherwise. Each map holds component key to a Hashtable of slot index to an ArrayList of
		/// entries. When the correlation has a bank type, nothing is stored, and the result is
		/// returned through miscPropData instead.
		/// </summary>
		public void SetPropertyData(Hashtable CompCASNTempDepPropData,
									Hashtable CompOrgTempDepPropData,
									ThermoMLTempDepProp thermoMLTempDepProp,
									object[] propData, 
									string[] compRegNumList,
									bool[] CASNCompList,
									out object miscPropData)
		{
			 miscPropData = null;
			Hashtable compTempDepPropData = null;
			string compKey = null;
			bool isCASNComp = false;
			// A property without its own RegNum falls back to the first component of the data set
			// and that component's registry kind.
			if (thermoMLTempDepProp.COMPKEYNULL)
			{
				if ((compRegNumList != null) && (CASNCompList.Length != 0))
				{
					compKey = compRegNumList[0];
					if (CASNCompList[0])
					{
						compTempDepPropData = CompCASNTempDepPropData;
						isCASNComp = true;
					}
					else
					{
						compTempDepPropData = CompOrgTempDepPropData;
					}
				}
			}
			else
			{
				if (thermoMLTempDepProp.ISCASNCOMP)
				{
					compTempDepPropData = CompCASNTempDepPropData;
					isCASNComp = true;
				}
				else
				{
					compTempDepPropData = CompOrgTempDepPropData;
				}
				compKey = thermoMLTempDepProp.COMPKEY;
			}
			// Shows a message and returns with miscPropData still null when no component key could
			// be chosen.
			if (compKey == null)
			{
				MessageBox.Show("Components for the mixture data not available");
				return;
			}
			// propData must hold the Equation at position 0 and its CorrIdxMap at position 1.
			Equation eqnData = (Equation)propData[0];
			CorrIdxMap corrEqnInfo = (CorrIdxMap)propData[1];

			TempDepCompData retTempDepData;
			String strBankType;
			double[] otherData;
			TransformTempDepData(eqnData, corrEqnInfo, out retTempDepData, out strBankType, out otherData);

			// retTempDepData is non-null only when the correlation has no BankType.
			if (retTempDepData != null)
			{
				retTempDepData.MOLEWTBASIS = thermoMLTempDepProp.MOLEWTBASIS;
				retTempDepData.PROPUNIT = thermoMLTempDepProp.PROPUOMCODE;
				retTempDepData.TEMPUNIT = thermoMLTempDepProp.TEMPUOMCODE;
				Hashtable propMap;
				// Inner maps and lists are created when missing and written back below, so the
				// first equation for a component or slot gets stored too.
				if (compTempDepPropData.ContainsKey(compKey))
					propMap = (Hashtable)compTempDepPropData[compKey];
				else
					propMap = new Hashtable();

				ArrayList eqnList;
				if (propMap.Contains(thermoMLTempDepProp.LMPROPINDEX))
					eqnList = (ArrayList)propMap[thermoMLTempDepProp.LMPROPINDEX];
				else
					eqnList = new ArrayList();

				// Entry layout: [0] coefficient record, [1] property mapping, [2] equation name or
				// "N/A". HandleEnthalpyTranslation reads positions 0 and 1.
				ArrayList paramList = new ArrayList();
				paramList.Add(retTempDepData);
				paramList.Add(thermoMLTempDepProp);
				if (eqnData.Items != null && eqnData.Items.Length != 0)
					paramList.Add(eqnData.Items[0]);
				else
					paramList.Add("N/A");
				// Several equations for the same component and slot accumulate in order.
				// HandleEnthalpyTranslation later keeps only the first one it can use.
				eqnList.Add(paramList);

				propMap[thermoMLTempDepProp.LMPROPINDEX] = eqnList;
				compTempDepPropData[compKey] = propMap;
			}
			else if (strBankType != null && otherData != null)
			{
				// Bank-type correlations carry the raw coefficient array to a ThermoMLMiscProp
				// rather than into the maps.
				ThermoMLMiscProp thermoMLOtherProp = new ThermoMLMiscProp();
				thermoMLOtherProp.SetPropertyDetails(compKey, isCASNComp, otherData, corrEqnInfo);
				miscPropData = thermoMLOtherProp;
			}
		}

		/// <summary>
		/// Works in four stages. It gathers the listed parameters and constants by symbol, works
		/// out the coefficient count, fills a coefficient array whose unmapped slots keep the
		/// sentinel -1.5e+35, and then emits either a TempDepCompData or, for bank types, the raw
		/// array.
		/// </summary>
		private void TransformTempDepData(Equation eqnData, CorrIdxMap corrEqnInfo, 
										out TempDepCompData retTempDepData, out String strBankType, out double[] otherData)
		{
			retTempDepData = null;
			strBankType = null;
			otherData = null;

			bool isSupported = (corrEqnInfo.TDMEqnNo != -2111111111);
			string[] thermoMLParameterList = corrEqnInfo.ThermoMLParameterSymbolForCalc;
			string[] thermoMLConstantList = corrEqnInfo.ThermoMLConstantSymbolForCalc;

			// Each table is keyed by symbol, and Hashtable.Add throws if a symbol repeats in its
			// list. A symbol absent from the equation is stored as -1.5e+35.
			Hashtable thermoMLParameter = new Hashtable();
			Hashtable thermoMLConstant = new Hashtable();

			double retParamValue;
			int loopVar;
			// -2111111111 marks an unresolved count. Any count that is not positive skips
			// coefficient filling.
			int paramCount = -2111111111;
			int tmpNParam = -2111111111;
			double[] tmpCoeff = null;

			if (thermoMLParameterList != null)
			{
				for(loopVar = 0; loopVar < thermoMLParameterList.Length; loopVar++)
				{
					retParamValue = GetEqnParameterData(eqnData, thermoMLParameterList[loopVar], -1);
					thermoMLParameter.Add(thermoMLParameterList[loopVar], retParamValue);
				}
			}
			if (thermoMLConstantList != null)
			{
				for(loopVar = 0; loopVar < thermoMLConstantList.Length; loopVar++)
				{
					retParamValue = GetEqnConstantData(eqnData, thermoMLConstantList[loopVar], -1);
					thermoMLConstant.Add(thermoMLConstantList[loopVar], retParamValue);
				}
			}

			NumOfCoeffs numOfCoeffs = corrEqnInfo.NoOfCoeffs;
			// With IsNTerms, the count comes from an integer constant in the equation.
			// NTermsDetail adds the sizes of the independent terms: a constant of 3 plus terms of
			// size 1 and 2 gives paramCount 6 and tmpNParam 3.
			if(numOfCoeffs.IsNTerms)
			{
				if(thermoMLConstant.Contains(numOfCoeffs.ThermoMLConstPropName))
				{
					if(numOfCoeffs.NTermsDetail == null)
					{
						// A missing constant arrives as -1.5e+35, which cannot fit an Int32, so
						// the count stays unresolved.
						if(!Int32.TryParse(thermoMLConstant[numOfCoeffs.ThermoMLConstPropName].ToString(), System.Globalization.NumberStyles.Any, null, out paramCount))
							paramCount = -2111111111;
					}
					else
					{
						if(!Int32.TryParse(thermoMLConstant[numOfCoeffs.ThermoMLConstPropName].ToString(), System.Globalization.NumberStyles.Any, null, out paramCount))
						{
							paramCount = -2111111111;
						}
						else
						{
							tmpNParam = 0;
							for(loopVar = 0; loopVar < numOfCoeffs.NTermsDetail.IndependentTerms.Length; loopVar++)
							{
								tmpNParam += numOfCoeffs.NTermsDetail.IndependentTerms[loopVar].ParamSize;
							}
							paramCount += tmpNParam;
						}
					}
				}
			}
			else
			{
				// Fixed-size correlations take the count directly from the map.
				paramCount = numOfCoeffs.NumValue;
			}

			if(paramCount > 0)
			{
				tmpCoeff = new double[paramCount];
				CoeffMap[] coeffMapList = corrEqnInfo.CoefficientMap;
				for(loopVar = 0; loopVar < paramCount; loopVar++)
				{
					// Every slot starts at the sentinel, so any coefficient not mapped below
					// remains -1.5e+35.
					tmpCoeff[loopVar] =  -1.5e+35;
				}
				if((coeffMapList != null) && (coeffMapList.Length != 0))
				{
					if(numOfCoeffs.IsNTerms)
					{
						if(numOfCoeffs.NTermsDetail == null)
						{
							// Every coefficient comes from the first map entry's symbol, with
							// 1-based indices. A count of 3 reads indices 1, 2 and 3 into slots 0,
							// 1 and 2.
							for(loopVar = 0; loopVar < paramCount; loopVar++)
							{
								tmpCoeff[loopVar] = GetEqnParameterData(eqnData, coeffMapList[0].ThermoMLCoeff.ParamSymbolName, loopVar+1);
							}
						}
						else
						{
							int tdmIndex;
							int i;
							for(loopVar = 0; loopVar < coeffMapList.Length; loopVar ++)
							{
								// TDMcoeffIndex is 1-based, so slot 1 maps to array position 0.
								tdmIndex = coeffMapList[loopVar].TDMcoeffIndex-1;
								ThermoMLCoeff thermoMLCoeff = coeffMapList[loopVar].ThermoMLCoeff;
								if((thermoMLCoeff != null) && (thermoMLCoeff.ParamSymbolName != null))
								{
									// Symbols other than the dependent one are read only when they
									// have no index. The dependent symbol fills paramCount -
									// tmpNParam consecutive slots from tdmIndex: with 6 and 3 that
									// is three slots, read from indices 1 to 3.
									if(!numOfCoeffs.NTermsDetail.DependentParamSymbol.Equals(thermoMLCoeff.ParamSymbolName))
									{
										if(thermoMLCoeff.ParamIndex == null)
										{
											tmpCoeff[tdmIndex] = GetEqnParameterData(eqnData, thermoMLCoeff.ParamSymbolName, -1);
										}
									}
									else
									{
										for(i = 0; i < (paramCount - tmpNParam); i++)
										{
											tmpCoeff[tdmIndex+i] = GetEqnParameterData(eqnData, thermoMLCoeff.ParamSymbolName, i+1);
										}
									}
								}
							}
						}
					}
					else
					{
						// For fixed counts the precedence is: a literal ConstantValue, overwritten
						// by ConstantFactorSymbol if present, otherwise by ParamSymbolName. Then
						// the parameter multiplier, the multiplication factor and the math
						// operation apply in that order.
						for(loopVar = 0; loopVar < coeffMapList.Length; loopVar++)
						{
							int tdmIndex = coeffMapList[loopVar].TDMcoeffIndex-1;
							ThermoMLCoeff thermoMLCoeff = coeffMapList[loopVar].ThermoMLCoeff;
							if(coeffMapList[loopVar].ConstantValue != null)
							{ 
								if (Double.TryParse(coeffMapList[loopVar].ConstantValue,
									System.Globalization.NumberStyles.Any, null, out retParamValue))
									tmpCoeff[tdmIndex] = retParamValue;
							}
							if(thermoMLCoeff != null)
							{
								if(thermoMLCoeff.ConstantFactorSymbol != null)
								{
									tmpCoeff[tdmIndex] = GetEqnConstantData(eqnData, thermoMLCoeff.ConstantFactorSymbol, -1);
								}
								else if(thermoMLCoeff.ParamSymbolName != null)
								{
									if(thermoMLCoeff.ParamIndex == null)
									{
										tmpCoeff[tdmIndex] = GetEqnParameterData(eqnData, thermoMLCoeff.ParamSymbolName, -1);
									}
									else
									{
										int tmpInt;
										// A ParamIndex that does not parse leaves the slot as it
										// was, either the sentinel or the literal constant.
										if (Int32.TryParse(thermoMLCoeff.ParamIndex,
											System.Globalization.NumberStyles.Any, null, out tmpInt))
										{
											tmpCoeff[tdmIndex] = GetEqnParameterData(eqnData, thermoMLCoeff.ParamSymbolName, tmpInt);
										}
									}
								}
								// Scaling is skipped for values still at the sentinel.
								// ParamMultiplierName must be one of the
								// ThermoMLParameterSymbolForCalc names, because the lookup is
								// unboxed straight to double.
								if(thermoMLCoeff.ParamMultiplierName != null)
								{
									if(tmpCoeff[tdmIndex]!= -1.5e+35)
									{
										retParamValue =  (double)thermoMLParameter[thermoMLCoeff.ParamMultiplierName];
										tmpCoeff[tdmIndex] *= retParamValue; 
									}
								}
								if(coeffMapList[loopVar].MultiplicationFactor != null)
								{
									if (tmpCoeff[tdmIndex] != -1.5e+35)
									{
										if (Double.TryParse(coeffMapList[loopVar].MultiplicationFactor,
											System.Globalization.NumberStyles.Any, null, out retParamValue))
											tmpCoeff[tdmIndex] *= retParamValue;
									}
								}
								if(coeffMapList[loopVar].MathOp != null)
								{
									// Only "EXPONENTIAL" is recognized, in any letter case, and it
									// applies only to positive values: 2.0 becomes about 7.389,
									// while 0, negatives and the sentinel pass through unchanged.
									switch(coeffMapList[loopVar].MathOp.ToUpper())
									{
										case "EXPONENTIAL" :
												if(tmpCoeff[tdmIndex] > 0)
													tmpCoeff[tdmIndex] = Math.Exp(tmpCoeff[tdmIndex]);
												break;
									}
								}
							}
						}
					}
				}
			}

			if(corrEqnInfo.BankType != null)
			{
				strBankType = corrEqnInfo.BankType;
				otherData = tmpCoeff;
			}
			else
			{
				retTempDepData = new TempDepCompData();
				retTempDepData.EQNNUM = corrEqnInfo.TDMEqnNo;
				// LOGBASIS is 2 for base-10 logarithms and 1 otherwise.
				retTempDepData.LOGBASIS = (corrEqnInfo.IsLog10base == true ? 2 : 1);
				// An unresolved count is stored as it is, and the copy loop then runs zero times.
				retTempDepData.NUMCOEFFS = paramCount;
				for (loopVar = 0; loopVar < paramCount; loopVar++)
					retTempDepData[loopVar] = tmpCoeff[loopVar];
				// The temperature range comes from the first equation variable. A missing bound is
				// stored as -1.5e+35.
				if (eqnData.EqVariable[0].nEqVarRangeMaxSpecified)
					retTempDepData.MAXTEMP = eqnData.EqVariable[0].nEqVarRangeMax;
				else
					retTempDepData.MAXTEMP = -1.5e+35;
				if (eqnData.EqVariable[0].nEqVarRangeMinSpecified)
					retTempDepData.MINTEMP = eqnData.EqVariable[0].nEqVarRangeMin;
				else
					retTempDepData.MINTEMP = -1.5e+35;
			}

		}

		/// <summary>
		/// Returns the value of the first parameter whose first symbol equals parameterName, or
		/// -1.5e+35 when none matches. With arrIndexPos above -1, an indexed parameter matches only
		/// if its first index string equals the number: 2 matches "2" but not "02". A parameter
		/// without indices matches any position.
		/// </summary>
		private double GetEqnParameterData(Equation eqnData, string parameterName, int arrIndexPos)
		{
			double parameterValue = -1.5e+35;
			EquationEqParameter[] eqParameterDataList = eqnData.EqParameter;
			if(eqParameterDataList != null)
			{
				foreach(EquationEqParameter eqParameter in eqParameterDataList)
				{
					if(eqParameter.sEqParSymbol[0].Equals(parameterName))
					{
						if((arrIndexPos > -1) && (eqParameter.nEqParIndex != null)
							&& (eqParameter.nEqParIndex.Length != 0))
						{
							if(arrIndexPos.ToString().Equals(eqParameter.nEqParIndex[0]))
							{
								parameterValue = eqParameter.nEqParValue;
								break;
							}
						}
						else
						{
							parameterValue = eqParameter.nEqParValue;
							break;
						}
					}
				}
			}
			return parameterValue;
		}

		/// <summary>
		/// Same lookup rules as GetEqnParameterData, applied to equation constants.
		/// </summary>
		private double GetEqnConstantData(Equation eqnData, string constantName, int arrIndexPos)
		{
			double constantValue = -1.5e+35;
			EquationEqConstant[] eqConstantDataList = eqnData.EqConstant;
			if(eqConstantDataList != null)
			{
				foreach(EquationEqConstant eqConstant in eqConstantDataList)
				{
					if(eqConstant.sEqConstantSymbol.Equals(constantName))
					{
						if((arrIndexPos > -1) && (eqConstant.nEqConstantIndex != null) 
							&& (eqConstant.nEqConstantIndex.Length != 0))
						{
							if(arrIndexPos.ToString().Equals(eqConstant.nEqConstantIndex[0]))
							{
								constantValue = eqConstant.nEqConstantValue;
								break;
							}
						}
						else
						{
							constantValue = eqConstant.nEqConstantValue;
							break;
						}
					}
				}
			}
			return constantValue;
		}

		/// <summary>
		/// Walks the organization-keyed maps and then the CAS-keyed maps. For each component it
		/// converts heat-capacity entries in the liquid, crystal and gas slots into enthalpy
		/// correlations through TDMEnthalpyCalcUtil, in the phase order returned for the
		/// component's melting and boiling points. Entries that cannot be used are removed from
		/// their lists, and the one kept moves to position 0.
		/// </summary>
		public void HandleEnthalpyTranslation(Hashtable m_CASNCompTDMBasicDtlsMap, Hashtable m_OrgCompTDMBasicDtlsMap,
											Hashtable m_CASNFixedPropDataMap, Hashtable m_OrgFixedPropDataMap,
											Hashtable m_CASNTempDepPropDataMap, Hashtable m_OrgTempDepPropDataMap,
											Hashtable m_CASNRxnFixedPropDataMap, Hashtable m_OrgRxnFixedPropDataMap)
		{
			// These four arrays are parallel: position 0 holds the organization maps and position
			// 1 the CAS maps, so their order must match.
			Hashtable[] TempDepsColl = { m_OrgTempDepPropDataMap, m_CASNTempDepPropDataMap };
			Hashtable[] BasicDetailsColls = { m_OrgCompTDMBasicDtlsMap, m_CASNCompTDMBasicDtlsMap };
			Hashtable[] FixedPropColls = { m_OrgFixedPropDataMap, m_CASNFixedPropDataMap };
			Hashtable[] RxnPropColls = { m_OrgRxnFixedPropDataMap, m_CASNRxnFixedPropDataMap };
			string compKey;
			
			EquationSolver eqnSol = new EquationSolver(false);
			for (int i = 0; i < TempDepsColl.Length; i++)
			{
				double NBP;
				double TC;
				double PC;
				double HFUS;
				double NMP;
				double stdHeatOfFormationData;
				ArrayList compKeysTempDep = new ArrayList(TempDepsColl[i].Keys);
				for (int j = 0; j < compKeysTempDep.Count; j++) 
				{
					compKey = compKeysTempDep[j].ToString();
					Hashtable mapForCompTempData = (Hashtable)TempDepsColl[i][compKey];

					FetchBasicDtlsReqEnthTransformation(compKey,
														BasicDetailsColls[i],
														FixedPropColls[i],
														RxnPropColls[i],
														out NBP, out NMP, out TC, out PC, out HFUS, out stdHeatOfFormationData);

					// The conversions below run only when boiling point, melting point, critical
					// temperature and pressure, and heat of formation are all present. Fusion
					// enthalpy is not part of this check.
					bool dataCheck = (NBP != -1.5e+35 && NMP != -1.5e+35 && TC != -1.5e+35 && PC != -1.5e+35 && stdHeatOfFormationData != -1.5e+35);
					bool isFromCpToLiq = false;
					bool isFromCpToSol = false;
					bool isFromCpToIG = false;
					TempDepCompData cpLiq = null;
					TempDepCompData cpSol = null;
					TempDepCompData cpIG = null;
					TempDepCompData hvap = null;
					double[] cpLiqCoff = null;
					double[] cpSolCoef = null;
					double[] cpIGCoef = null;
					double[] hvapCoef = null;
					bool useHvapForIGCal = false;
					TDMEnthalpyCalcUtil enthalpyCalcUtil = new TDMEnthalpyCalcUtil();
					isFromCpToLiq = true;
					isFromCpToSol = true;
					isFromCpToIG = true;
					// Order matters because later phases reuse what earlier ones computed: the
					// solid and gas conversions receive the liquid coefficients, and the liquid
					// conversion receives whatever solid and gas coefficients exist at that point.
					ArrayList calcOrder = enthalpyCalcUtil.EvaluatePhaseCalcOrder(NMP, NBP);
					// Slot 3 holds vaporization enthalpy. Only its first equation is used, and its
					// coefficients are copied as they are, because that property never needs
					// transformation.
					if (mapForCompTempData.ContainsKey(3))
					{
						useHvapForIGCal = true;
						ArrayList eqnList = (ArrayList)mapForCompTempData[3];
						ArrayList paramList = (ArrayList)eqnList[0];
						hvap = (TempDepCompData)paramList[0];
						ModifyTempDepCoefficientData(hvap, (ThermoMLTempDepProp)paramList[1], 3, out hvapCoef);
					}
					int phase = -1;
					for (int i1 = 0; i1 < calcOrder.Count; i1++)
					{
						ArrayList eqnList;
						ArrayList paramList;
						ThermoMLTempDepProp thermoMLTempDepProp1;
						if (isFromCpToLiq && calcOrder[i1].Equals("LIQUID"))
						{
							phase = 2;
							if (mapForCompTempData.ContainsKey(phase))
							{
								eqnList = (ArrayList)mapForCompTempData[phase];
								bool isTransformDone = false;
								// Tries the equations in order. The first one that succeeds is
								// stored at position 0, and setting k to j1 ends the loop. A
								// failure is removed, and j1 and k are decremented so the next
								// entry, now at the same index, is examined. Example: with [A, B],
								// if A fails it is removed, then B is checked at position 0 and
								// kept.
								for (int j1 = eqnList.Count, k = 0; k < j1; k++)
								{
									// ArrayList.Clone is shallow, so cpLiq is the stored record
									// itself, and ModifyTempDepCoefficientData and copyCoeffData
									// change it in place.
									paramList = (ArrayList)((ArrayList)eqnList[k]).Clone();
									cpLiq = (TempDepCompData)paramList[0];
									thermoMLTempDepProp1 = (ThermoMLTempDepProp)paramList[1];
									ModifyTempDepCoefficientData(cpLiq, thermoMLTempDepProp1, phase, out cpLiqCoff);
									if (cpLiqCoff != null && cpLiqCoff.Length != 0)
									{
										if (thermoMLTempDepProp1.TRANSFORMATIONREQ)
										{
											// Without complete basic data isTransformDone stays
											// false, so a heat-capacity entry is discarded rather
											// than kept in heat-capacity form.
											if (dataCheck)
											{
												double[] outcoeff;
												double finalMolarEnthFactor = 1.0;

												if (enthalpyCalcUtil.EvaluateLiqEnthalpyFromCp(eqnSol, cpLiq,
														cpLiqCoff, stdHeatOfFormationData, HFUS, TC, NMP,
														NBP, PC, useHvapForIGCal, hvapCoef,
														hvap, cpSolCoef, cpSol, cpIGCoef, cpIG,
														finalMolarEnthFactor, out outcoeff))
												{
													cpLiqCoff = outcoeff;
													isTransformDone = true;
												}
												copyCoeffData(cpLiqCoff, cpLiq);
											}
										}
										else
										{
											// Entries that are already enthalpy correlations are
											// accepted without conversion.
											isTransformDone = true;
										}
									}
									if (isTransformDone)
									{
										k = j1;
										paramList[0] = cpLiq;
										eqnList[0] = paramList;
									}
									else
									{
										// Cleared so that the later solid and gas conversions do
										// not receive a rejected liquid record.
										cpLiq = null;
										eqnList.RemoveAt(k);
										j1--;
										k--;
									}
								}
							}
						}
						// Same selection loop for the Crystal1 slot. The liquid results computed
						// so far feed the solid enthalpy evaluation.
						if (isFromCpToSol && calcOrder[i1].Equals("SOLID"))
						{
							phase = 11;
							if (mapForCompTempData.ContainsKey(phase))
							{
								eqnList = (ArrayList)mapForCompTempData[phase];
								bool isTransformDone = false;
								for (int j1 = eqnList.Count, k = 0; k < j1; k++)
								{
									paramList = (ArrayList)((ArrayList)eqnList[k]).Clone();
									cpSol = (TempDepCompData)paramList[0];
									thermoMLTempDepProp1 = (ThermoMLTempDepProp)paramList[1];
									ModifyTempDepCoefficientData(cpSol, thermoMLTempDepProp1, phase, out cpSolCoef);
									if (cpSolCoef != null && cpSolCoef.Length != 0)
									{
										if (thermoMLTempDepProp1.TRANSFORMATIONREQ)
										{
											if (dataCheck)
											{
												double[] outcoeff;
												double enthCalcFactor = 1.0;

												if (enthalpyCalcUtil.EvaluateSolidEnthalpyFromCp(eqnSol, isFromCpToLiq, cpLiqCoff,
														cpSolCoef, cpLiq, cpSol, stdHeatOfFormationData,
														TC, NMP, NBP, enthCalcFactor, PC, HFUS, out outcoeff))
												{
													cpSolCoef = outcoeff;
													isTransformDone = true;
												}
												copyCoeffData(cpSolCoef, cpSol);
											}
										}
										else
										{
											isTransformDone = true;
										}
									}
									if (isTransformDone)
									{
										k = j1;
										paramList[0] = cpSol;
										eqnList[0] = paramList;
									}
									else
									{
										cpSol = null;
										eqnList.RemoveAt(k);
										j1--;
										k--;
									}
								}
							}
						}
						// Same selection loop for the gas slot, using the liquid results and, when
						// slot 3 was present, the vaporization-enthalpy coefficients.
						if (isFromCpToIG && calcOrder[i1].Equals("GAS"))
						{
							phase = 1;
							if (mapForCompTempData.ContainsKey(phase))
							{
								eqnList = (ArrayList)mapForCompTempData[phase];
								bool isTransformDone = false;
								for (int j1 = eqnList.Count, k = 0; k < j1; k++)
								{
									paramList = (ArrayList)((ArrayList)eqnList[k]).Clone();
									cpIG = (TempDepCompData)paramList[0];
									thermoMLTempDepProp1 = (ThermoMLTempDepProp)paramList[1];
									ModifyTempDepCoefficientData(cpIG, thermoMLTempDepProp1, phase, out cpIGCoef);
									if (cpIGCoef != null && cpIGCoef.Length != 0)
									{
										if (thermoMLTempDepProp1.TRANSFORMATIONREQ)
										{
											if (dataCheck)
											{
												double[] outcoeff;
												double enthCalcFactor = 1.0;

												if (enthalpyCalcUtil.EvaluateIGEnthalpyFromCp(eqnSol, cpLiq, cpLiqCoff, cpIGCoef,
														hvapCoef, isFromCpToLiq, cpIG, hvap, stdHeatOfFormationData,
														NBP, TC, PC, useHvapForIGCal, enthCalcFactor, out outcoeff))
												{
													cpIGCoef = outcoeff;
													isTransformDone = true;
												}
												copyCoeffData(cpIGCoef, cpIG);
											}
										}
										else
										{
											isTransformDone = true;
										}
									}
									if (isTransformDone)
									{
										k = j1;
										paramList[0] = cpIG;
										eqnList[0] = paramList;
									}
									else
									{
										cpIG = null;
										eqnList.RemoveAt(k);
										j1--;
										k--;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gathers the values needed for enthalpy conversion. Positions 8, 7, 2, 1 and 46 of the
		/// fixed-property array supply NBP, NMP, PC, TC and HFUS. The array at position 4 of the
		/// basic-details entry fills any of them still missing, and the first value of the first
		/// array in the reaction entry gives the heat of formation. Anything not found stays
		/// -1.5e+35.
		/// </summary>
		public void FetchBasicDtlsReqEnthTransformation(string compKey, Hashtable compBasicDtlsDataMap, Hashtable compFixedPropDataMap,
						Hashtable compRxnFixedPropDataMap, out double NBP, out double NMP, out double TC, out double PC, out double HFUS, out double stdHeatOfFormationData)
		{
			NBP = -1.5e+35;
			NMP = -1.5e+35;
			PC = -1.5e+35;
			TC = -1.5e+35;
			HFUS = -1.5e+35;
			stdHeatOfFormationData = -1.5e+35;

			if (compFixedPropDataMap.ContainsKey(compKey))
			{
				double[] compFixedPropData = (double[])compFixedPropDataMap[compKey];
				NBP = compFixedPropData[8];
				NMP = compFixedPropData[7];
				PC = compFixedPropData[2];
				TC = compFixedPropData[1];
				HFUS = compFixedPropData[46];
			}

			if (compBasicDtlsDataMap.ContainsKey(compKey))
			{
				ArrayList data = (ArrayList)compBasicDtlsDataMap[compKey];
				double[] compTDMBasicDtlsData;
				compTDMBasicDtlsData = (double[])data[4];
				// The basic-details value is used only when the fixed-property map had no entry or
				// held the sentinel.
				if (NBP == -1.5e+35)
					NBP = compTDMBasicDtlsData[8];
				if (NMP == -1.5e+35)
					NMP = compTDMBasicDtlsData[7];
				if (PC == -1.5e+35)
					PC = compTDMBasicDtlsData[2];
				if (TC == -1.5e+35)
					TC = compTDMBasicDtlsData[1];
				if (HFUS == -1.5e+35)
					HFUS = compTDMBasicDtlsData[46];
			}

			if (compRxnFixedPropDataMap.ContainsKey(compKey))
			{
				ArrayList dataRxn = (ArrayList)compRxnFixedPropDataMap[compKey];
				double[] compRxnData;
				compRxnData = (double[])dataRxn[0];
				stdHeatOfFormationData = compRxnData[0];
			}
		}

		/// <summary>
		/// Produces the coefficient array used for enthalpy conversion. For equation 1 with
		/// transformation, it integrates the polynomial term by term, so [a, b, c] becomes [0, a,
		/// b/2, c/3]. Equations 17, 23, 40 and 45 only shift the coefficients right behind a
		/// leading 0. Every other case is copied as it is. The shifted values are also written back
		/// into objData, and copyCoeffData updates NUMCOEFFS later. A record without coefficients
		/// yields an empty array, which callers treat as unusable.
		/// </summary>
		private void ModifyTempDepCoefficientData(TempDepCompData objData, ThermoMLTempDepProp thermoMLTempDepProp, int tdmCorrPropIdx, out double[] tmpCoeff)
		{
			tmpCoeff = new double[0];
			TempDepCompData tempDepCompData = objData;
			bool isDone = false;
			long nCoeff = 0;
			if(objData.NUMCOEFFS > 0)
			{
				nCoeff = objData.NUMCOEFFS;
				switch(objData.EQNNUM)
				{
					case 1:
						if(thermoMLTempDepProp.TRANSFORMATIONREQ)
						{
							tmpCoeff = new double[nCoeff + 1];
							tmpCoeff[0] = 0.0;
							for(int j = 0; j < nCoeff; j++)
								tmpCoeff[j + 1] = tempDepCompData[j]/(j+1);
							for(int j = 0; j < nCoeff + 1; j++)
								tempDepCompData[j] = tmpCoeff[j];
							isDone = true;
						}
						break;
					case 17:
					case 23:
					case 40:
					case 45:
						if(thermoMLTempDepProp.TRANSFORMATIONREQ)
						{
							tmpCoeff = new double[nCoeff + 1];
							tmpCoeff[0] = 0.0;
							for(int j = 0; j < nCoeff; j++)
								tmpCoeff[j + 1] = tempDepCompData[j];
							for(int j = 0; j < nCoeff + 1; j++)
								tempDepCompData[j] = tmpCoeff[j];
							isDone = true;
						}
						break;
				}
			}
			if(!isDone)
			{
				tmpCoeff = new double[nCoeff];
				for(int j = 0; j < nCoeff; j++)
					tmpCoeff[j] = tempDepCompData[j];
			}
		}

		/// <summary>
		/// Replaces the record's coefficient count and values with tmpCoeff. A null or empty array
		/// leaves the record unchanged.
		/// </summary>
		private void copyCoeffData(double[] tmpCoeff, TempDepCompData objData)
		{
			if((tmpCoeff != null) && (tmpCoeff.Length != 0))
			{
				int newCoeff = tmpCoeff.Length;
				objData.NUMCOEFFS = newCoeff;
				for (int j = 0; j < newCoeff; j++)
					objData[j] = tmpCoeff[j];
			}
		}
	}

	/// <summary>
	/// Helpers for reading ThermoML objects: property names, checks on supported phases, registry
	/// numbers and equation matching.
	/// </summary>
	class ThermoMLUtil
	{
		/// <summary>
		/// Finds a public property named ePropName by reflection and returns its value as a string.
		/// Returns an empty string when the type has no such property.
		/// </summary>
		public string GetPropertyName(object obj)
		{
			Type itemType = obj.GetType();
			System.Reflection.PropertyInfo[] props = itemType.GetProperties();

			String strPropName = "";
			foreach (System.Reflection.PropertyInfo pi in props)
			{
				if (pi.Name == "ePropName")
				{
					strPropName = pi.GetGetMethod().Invoke(obj, null).ToString();
					break;
				}
			}
			return strPropName;
		}

		/// <summary>
		/// True only when every phase is Crystal1, Gas, Idealgas or Liquid. An empty array gives
		/// true.
		/// </summary>
		public bool isLMSupportedPhaseId(ePhaseName[] ePhase)
		{
			bool retStatus = true;
			for(int j = 0; j < ePhase.Length; j++)
			{
				retStatus = retStatus && (ePhase[j] == ePhaseName.Crystal1
					|| ePhase[j] == ePhaseName.Gas || ePhase[j] == ePhaseName.Idealgas || ePhase[j] == ePhaseName.Liquid);
			}
			return retStatus;
		}

		/// <summary>
		/// Same check, applied to the phase of each PureOrMixtureDataPhaseID.
		/// </summary>
		public bool isLMSupportedPhaseId(PureOrMixtureDataPhaseID[] ePhase)
		{
			bool retStatus = true;
			for(int j = 0; j < ePhase.Length; j++)
			{
				retStatus = retStatus && (ePhase[j].ePhase == ePhaseName.Crystal1
					|| ePhase[j].ePhase == ePhaseName.Gas || ePhase[j].ePhase == ePhaseName.Idealgas || ePhase[j].ePhase == ePhaseName.Liquid);
			}
			return retStatus;
		}

		/// <summary>
		/// Fills two parallel arrays of length numComponents: whether each component uses a CAS
		/// number, and the chosen registry number. A component without RegNum gets false and a null
		/// number. numComponents must not exceed the length of compNode.
		/// </summary>
		public bool[] isCASNComponent(PureOrMixtureDataComponent[] compNode, int numComponents, out string[] regNum)
		{
			bool[] retVal = new bool[numComponents];
			regNum = new string[numComponents];
			for (int loopCntr = 0; loopCntr < numComponents; loopCntr++)
			{
				if(compNode[loopCntr].RegNum != null)
				{
					retVal[loopCntr] = (compNode[loopCntr].RegNum.nCASRNum != null);
					if (retVal[loopCntr])
						regNum[loopCntr] = compNode[loopCntr].RegNum.nCASRNum;
					else
						regNum[loopCntr] = compNode[loopCntr].RegNum.nOrgNum;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Same as the component overload, for reaction participants.
		/// </summary>
		public bool[] isCASNComponent(ReactionDataParticipant[] compNode, int numComponents, out string[] regNum)
		{
			bool[] retVal = new bool[numComponents];
			regNum = new string[numComponents];
			for (int loopCntr = 0; loopCntr < numComponents; loopCntr++)
			{
				if(compNode[loopCntr].RegNum != null)
				{
					retVal[loopCntr] = (compNode[loopCntr].RegNum.nCASRNum != null);
					if (retVal[loopCntr])
						regNum[loopCntr] = compNode[loopCntr].RegNum.nCASRNum;
					else
						regNum[loopCntr] = compNode[loopCntr].RegNum.nOrgNum;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Looks up the correlation map for the equation named in eqn.Items[0]. An exact name match
		/// stops the search. A short-name match is a case-insensitive substring test that only
		/// leaves the inner loop, so a later map entry that also matches replaces it.
		/// </summary>
		public  bool IsThermoMLEqnSupported(Equation eqn, ThermoMLEquationInfo thermoMLEqnInfo, 
										   out CorrIdxMap corrEqnInfo)
		{
			corrEqnInfo = null;
			bool isSupported = false;
			foreach (CorrIdxMap tdmCorrMap in thermoMLEqnInfo.CorrIndexMap)
			{
				if (tdmCorrMap.ThermoMLEqn.Equals(eqn.Items[0].ToString()))
				{
					corrEqnInfo = tdmCorrMap;
					isSupported = true;
					break;
				}
				else if (tdmCorrMap.ThermoMLEqnShortName != null)
				{
					foreach (string eqnShortName in tdmCorrMap.ThermoMLEqnShortName)
					{
						if (eqn.Items[0].ToString().ToUpper().Contains(eqnShortName.ToUpper()))
						{
							corrEqnInfo = tdmCorrMap;
							isSupported = true;
							break;
						}
					}
				}
			}
			return isSupported;
		}

	}

	#region "UNIFAC Group classes"
	/// <summary>
	/// Pure-component record extended with UNIFAC group data: a group total and arrays of group
	/// numbers and group counts. DataIndex numbers these three fields 0, 1 and 2.
	/// </summary>
	public class UnifacCompData : PureComponentData
	{
		private long  totalGrps;
		private long[] grpNo;
		private long[] grpCount;

		public UnifacCompData()
			: base()
		{
		}

		/// <summary>
		/// Copies only CompName and ZaldelinId from the source record. The group fields keep their
		/// defaults.
		/// </summary>
		public UnifacCompData(PureComponentData pureDat)
		{
			this.CompName = pureDat.CompName;
			this.ZaldelinId = pureDat.ZaldelinId;
		}

		public long TOTALGROUPS
		{
			set { totalGrps = value; }
			get { return totalGrps; }
		}

		public long[] GROUPNO
		{
			set { grpNo = value; }
			get { return grpNo; }
		}

		public long[] GROUPCOUNT
		{
			set { grpCount = value; }
			get { return grpCount; }
		}

		public enum DataIndex
		{
			TOTALGROUPS = 0,
			GROUPNO,
			GROUPCOUNT
		};
	}

	/// <summary>
	/// XML-serializable named list of group numbers, with the root element UnifacGroups and the
	/// child elements Name and GrpNumbers.
	/// </summary>
	[XmlRootAttribute("UnifacGroups")]
	public class UnifacGroupObj
	{
		private string m_name;
		private int[] m_grpNum;

		public UnifacGroupObj()
		{
		}

		[XmlElement(ElementName = "Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[XmlElement("GrpNumbers", typeof(int[]))]
		public int[] GRPNUM
		{
			get { return m_grpNum; }
			set { m_grpNum = value; }
		}
	}
	#endregion
}
