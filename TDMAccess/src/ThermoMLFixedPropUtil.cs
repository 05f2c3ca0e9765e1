using System.Collections;
using System.Windows.Forms;
using System.Globalization;

/// <summary>
/// Namespace TDMAccess
/// </summary>
namespace TDMAccess
{
	/// <summary>
	/// Encapsulates utiltiy methods to get fixed property data
	/// </summary>
	internal class ThermoMLFixedPropUtil
	{

		/// <summary>
		/// Get physical property details
		/// </summary>
		/// <param name="fixedPropData">PureOrMixtureData</param>
        /// <param name="thermoMLUtil">ThermoMLUtil</param>
		public Hashtable GetPropertyDetails(PureOrMixtureData fixedPropData, ThermoMLUtil thermoMLUtil)
		{
			Hashtable tempPropMap =new Hashtable();
			if(fixedPropData.Property != null)
			{
				for (int j=0;j<fixedPropData.Property.Length;j++)
				{
					ThermoMLFixedProp thermoMLFixedProp = new ThermoMLFixedProp();
					// Throws if PropertyMethodID or PropertyGroup is missing.
					object propGroupItem = fixedPropData.Property[j].PropertyMethodID.PropertyGroup.Item;
					string strPropName = thermoMLUtil.GetPropertyName(propGroupItem);
					//Always PropMethodID CompName is null.So Comp info is retrieved from
                    //RegNum.
					RegNum thermoMLPropRegNum = fixedPropData.Property[j].PropertyMethodID.RegNum;
					if(thermoMLFixedProp.SetPropertyDetails(strPropName,thermoMLPropRegNum,fixedPropData.Property[j].PropPhaseID))
					{						
						// Hashtable.Add throws if two properties share the same nPropNumber.
						tempPropMap.Add(fixedPropData.Property[j].nPropNumber,thermoMLFixedProp);
					}
				}
			}
			return tempPropMap;

		}


		/// <summary>
		/// Set Property Data
		/// </summary>
		/// <param name="CompCASNFixedPropData">CompCASNFixedPropData</param>
		/// <param name="CompOrgFixedPropData">CompOrgFixedPropData</param>
		/// <param name="thermoMLfixedProp">thermoMLfixedProp</param>
		/// <param name="propData">propData</param>
		/// <param name="compRegNumList">compRegNumList</param>
        /// <param name="CASNCompList">CASNCompList</param>
        /// <param name="m_CASNCompTDMBasicDtlsMap">m_CASNCompTDMBasicDtlsMap</param>
        /// <param name="m_OrgCompTDMBasicDtlsMap">m_OrgCompTDMBasicDtlsMap</param>
        /// <param name="miscPropData">miscPropData</param>
        public void SetPropertyData(Hashtable CompCASNFixedPropData,
									Hashtable CompOrgFixedPropData,
									ThermoMLFixedProp thermoMLfixedProp,
									object[] propData,
									string[] compRegNumList,
									bool[] CASNCompList,
                                    Hashtable m_CASNCompTDMBasicDtlsMap,
                                    Hashtable m_OrgCompTDMBasicDtlsMap,
									out object miscPropData)
		{
			miscPropData = null;
			double retVal;
			Hashtable propDataMap = null;
			string refKey=null;
			bool bIsCASNComp= true;
			// With no RegNum on the property, the first component of the data set is used, and its
			// CAS flag picks the map.
			if(thermoMLfixedProp.COMPKEYNULL)
			{
				if(compRegNumList != null && CASNCompList.Length != 0)
				{						
					refKey=compRegNumList[0];
					if(CASNCompList[0])
						propDataMap = CompCASNFixedPropData;
					else
					{
						bIsCASNComp = false;
						propDataMap = CompOrgFixedPropData;
					}
				}
			}
			else
			{
				if(thermoMLfixedProp.ISCASNCOMP)
					propDataMap = CompCASNFixedPropData;
				else
				{
					propDataMap = CompOrgFixedPropData;
					bIsCASNComp = false;
				}
				refKey=thermoMLfixedProp.COMPKEY;
			}
			if(refKey == null) {
				// A message box is shown and the value is dropped when no component key can be
				// found.
				System.Windows.Forms.MessageBox.Show("Components for the mixture data not available");
			}
			else
			{
				// Values that cannot be parsed are skipped without any message.
				if(double.TryParse(propData[0].ToString(), NumberStyles.Any, null, out retVal))
				{
					double fixedProp = retVal;
					if(thermoMLfixedProp.IsMultFactorMolWtDependent)
					{
						if(thermoMLfixedProp.INVERSEVALUE)
							fixedProp = 1/fixedProp;

						Hashtable compDtlsMap = ((bIsCASNComp) ? m_CASNCompTDMBasicDtlsMap : m_OrgCompTDMBasicDtlsMap);
						// The molecular weight comes from item 4, element 0, of the mapped
						// component entry. If the component is not mapped, the value cannot be
						// converted and is not stored.
						if(compDtlsMap.ContainsKey(refKey))
						{
							ArrayList compStruct = (ArrayList)compDtlsMap[refKey];
							double[] propfixedData = (double[])compStruct[4];
							fixedProp = fixedProp* propfixedData[0];
						}
						else
							return;
					}
					else
					{
						if(thermoMLfixedProp.INVERSEVALUE)
						{
							fixedProp = 1/fixedProp;
						}
					}
					//Multiplying with Multiplication factor
					fixedProp = fixedProp* thermoMLfixedProp.MULTIPLICATIONFACTOR;

					double[] fixedData;
					if(propDataMap.ContainsKey(refKey))
						fixedData = (double[])propDataMap[refKey];
					else
					{
						// A new component gets 100 slots all set to the unset marker, which the
						// report then skips.
						fixedData = new double[100];
						for(int i=0;i<100;i++)
						{
							fixedData[i] = -1.5e+35;
						}
					}
					fixedData[thermoMLfixedProp.LMPROPINDEX] = fixedProp;
					// Writing the array back also stores arrays that were newly created.
					propDataMap[refKey] = fixedData;					
				}
			}
		}
	}
}
