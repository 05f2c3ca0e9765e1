using System;
using System.Collections;

/// <summary>
/// Namespace TDMAccess
/// </summary>
namespace TDMAccess
{
	/// <summary>
	/// Encapsulates utiltiy methods to get misc property data
	/// </summary>
	internal class ThermoMLMiscPropUtil
	{
		/// <summary>
		/// Some properties such as critical temperature,critical pressure,boiling point temperature is
		/// reported as correlations instead of fixed props.But these correlations are necessary for TDM.
		/// This method extracts all such values from compMiscPropDataMap and puts it in fixedData(LM format).
		/// </summary>
		/// <param name="compMiscPropDataMap">Hashtable</param>
		/// <param name="compFixedPropDataMap">Hashtable</param>
		public void SynchronizeFixedPropInMiscData(Hashtable[] compMiscPropDataMap,Hashtable[] compFixedPropDataMap)
		{
			// compMiscPropDataMap and compFixedPropDataMap are matched by index, so both must use
			// the same CAS/organisation order.
			for(int i=0;i<compMiscPropDataMap.Length;i++)
			{				
				IDictionaryEnumerator miscPropEnum =compMiscPropDataMap[i].GetEnumerator();
				while(miscPropEnum.MoveNext())
				{
					string thermoMLCompKey = miscPropEnum.Key.ToString();
					Hashtable corrIdxEqnType =(Hashtable) miscPropEnum.Value;
					IDictionaryEnumerator corrIdxEnum = corrIdxEqnType.GetEnumerator();
					while(corrIdxEnum.MoveNext())
					{
						CorrIdxMap corrIdxMap =(CorrIdxMap)corrIdxEnum.Key;
						ArrayList corr =(ArrayList) corrIdxEnum.Value;
						if(corr.Count>0)
						{
							double[] miscPropData =(double[]) corr[0];
							string thermoMLEqn = corrIdxMap.ThermoMLEqn;
							// The tests are on upper-case text, so the equation name's case does
							// not matter. If several match, Rackett wins over acentric factor,
							// which wins over HSTD.
							bool bRETF=thermoMLEqn.ToUpper().Contains("RACKETT27");
							bool bACF= thermoMLEqn.ToUpper().Contains("ACENTRICFACTOR");
                            bool bHSTD = thermoMLEqn.ToUpper().Contains("HSTD");
							if(bRETF | bACF | bHSTD)
							{
								double[] fixedData;
								if(compFixedPropDataMap[i].ContainsKey(thermoMLCompKey))
								{
									fixedData = (double[])compFixedPropDataMap[i][thermoMLCompKey];
								}
								else
								{
									// Components that have no fixed data yet get a new array
									// filled with the unset marker.
									fixedData = new double[100];
									for(int j=0;j<100;j++)
									{
										fixedData[j] = -1.5e+35;
									}
								}
								if(bRETF)
									fixedData[(int)AllPureCompData.e_fixedPropIndex.FP_RACKETTZRA] = miscPropData[0];
								else if(bACF)
									fixedData[(int)AllPureCompData.e_fixedPropIndex.FP_ACENTRIC_FACTOR] = miscPropData[0];
								else
									fixedData[(int)AllPureCompData.e_fixedPropIndex.FP_HSTD] = miscPropData[0];

								compFixedPropDataMap[i][thermoMLCompKey] = fixedData;
							}
						}
					}						

				}
					
			}
		}

		/// <summary>
		/// Get MSim Misc property bank data
		/// </summary>
		/// <param name="corrIdxMap">CorrIdxMap</param>
		/// <param name="propertyData">double[]</param>
		/// <param name="strBankType">string</param>
		/// <param name="propertyBankData">object</param>
		/// <param name="propertyType">int</param>
		/// <returns>bool</returns>
		public bool GetBankData(CorrIdxMap corrIdxMap,double[] propertyData,out string strBankType,out object propertyBankData,out int propertyType)
		{
			string thermoMLEqn = corrIdxMap.ThermoMLEqn;
			bool IsBankDataSet = false;
			strBankType = null;
			propertyBankData = null;
			propertyType = -1;
			// Only COSTALD equations give bank data. The first three values are read as Tc,
			// acentric factor and characteristic volume.
			if (thermoMLEqn.ToUpper().Contains("COSTALD"))
			{
				CostaldCompData costaldData = new CostaldCompData();
				costaldData.Tc= propertyData[0];
				costaldData.ACENTRIC = propertyData[1];
				costaldData.CHARVOL = propertyData[2];
				strBankType = corrIdxMap.BankType;
				propertyBankData = costaldData;
				propertyType = (int)AllPureCompData.e_miscPropIndex.MP_COSTALD;
				IsBankDataSet = true;
			}
			return IsBankDataSet;
		}
	}
}
