/*
 * Reads reaction property records from ThermoML and stores their values for each participating
 * component. GetPropertyDetails builds a table from each property number to a
 * ThermoMLReactionFixedProp that accepted its name, phase and reaction type. SetPropertyData then
 * converts one parsed value and writes it into the CASN or organisation table for every
 * participant. It also returns a miscellaneous record tagged HSTD.
 */
using System;
using System.Collections;

/// <summary>
/// Namespace TDMAccess
/// </summary>
namespace TDMAccess
{
	/// <summary>
	/// Class encapsulates ThermoMLReactionFixedPropUtil
	/// </summary>
	internal class ThermoMLReactionFixedPropUtil
	{

		/// <summary>
		/// Get physical property details
		/// </summary>
		/// <param name="rxnFixedPropData">ReactionData</param>
		/// <param name="thermoMLUtil">ThermoMLUtil</param>
		public Hashtable GetPropertyDetails(ReactionData rxnFixedPropData, ThermoMLUtil thermoMLUtil)
		{
			Hashtable tempPropMap =new Hashtable();
			if(rxnFixedPropData.Property != null)
			{
				for (int j=0;j<rxnFixedPropData.Property.Length;j++)
				{
					ThermoMLReactionFixedProp thermoMLFixedProp = new ThermoMLReactionFixedProp();
					object propGroupItem = rxnFixedPropData.Property[j].PropertyMethodID.PropertyGroup.Item;
					string strPropName = thermoMLUtil.GetPropertyName(propGroupItem);
					// Property j is paired with participant j for its RegNum and phase.
					// Hashtable.Add throws if two properties share an nPropNumber.
					if(thermoMLFixedProp.SetPropertyDetails(rxnFixedPropData.eReactionType,strPropName, rxnFixedPropData.Participant[j].RegNum, rxnFixedPropData.Participant[j].ePhase))
					{
						tempPropMap.Add(rxnFixedPropData.Property[j].nPropNumber,thermoMLFixedProp);
					}
				}
			}
			return tempPropMap;

		}


		/// <summary>
		/// SetPropertyData
		/// </summary>
		/// <param name="CompCASNRxnFixedPropData">CompCASNRxnFixedPropData</param>
		/// <param name="CompOrgRxnFixedPropData">CompOrgRxnFixedPropData</param>
		/// <param name="thermoMLRxnFixedProp">thermoMLRxnFixedProp</param>
		/// <param name="propData">propData</param>
		/// <param name="compRegNumList">compRegNumList</param>
        /// <param name="CASNCompList">CASNCompList</param>
        /// <param name="rxnParticipant">rxnParticipant</param>
        /// <param name="miscPropData">miscPropData</param>
		public void SetPropertyData(Hashtable CompCASNRxnFixedPropData,
									Hashtable CompOrgRxnFixedPropData,
									ThermoMLReactionFixedProp thermoMLRxnFixedProp,
									object[] propData,
									string[] compRegNumList,
									bool[] CASNCompList,
									ReactionDataParticipant[] rxnParticipant,
									out object miscPropData)
		{
			miscPropData = null;
			double retVal;
			string refKey=null;
			Hashtable propDataMap = null;
			// If the first value does not parse as a number, nothing is stored and miscPropData
			// stays null. Otherwise the value is inverted if flagged and then scaled, so 100
			// kJ/mol becomes 100000.
			if(double.TryParse(propData[0].ToString(), System.Globalization.NumberStyles.Any, null, out retVal))
			{
				double propValue = retVal;
				if(thermoMLRxnFixedProp.INVERSEVALUE)
					propValue = 1/propValue;

				//Multiplying with Multiplication factor
				propValue = propValue* thermoMLRxnFixedProp.MULTIPLICATIONFACTOR;
				// compRegNumList and CASNCompList are indexed in step with rxnParticipant, so each
				// needs at least as many entries. The same converted value is written for every
				// participant.
				for(int co=0;co<rxnParticipant.Length;co++)
				{
					if(CASNCompList[co])
						propDataMap = CompCASNRxnFixedPropData;
					else
						propDataMap = CompOrgRxnFixedPropData;
					refKey=compRegNumList[co];

					ArrayList propStructAndNum;
					double[] fixedPropData;
					double composition;
					// An existing entry keeps its stored composition. A new entry gets an array
					// sized to the count of e_ReactionFixedPropIndex values, with every slot
					// -1.5e+35 until set. Its composition is the participant's numerical
					// composition, or 1 when none is given.
					if(propDataMap.ContainsKey(compRegNumList[co]))
					{
						propStructAndNum =(ArrayList) propDataMap[refKey];
						fixedPropData = (double[])propStructAndNum[0];
						composition = (double)propStructAndNum[1];
					}
					else
					{
						propStructAndNum = new ArrayList();
						Type reactionFpType = typeof(e_ReactionFixedPropIndex);
						int numOfReactionEnums = Enum.GetValues(reactionFpType).Length;
						fixedPropData = new double[numOfReactionEnums];
						for(int reactProps=0;reactProps<numOfReactionEnums;reactProps++)
						{
							fixedPropData[reactProps] = -1.5e+35;
						}
						if(rxnParticipant[co].nNumericalCompositionSpecified)
						{
							composition = rxnParticipant[co].nNumericalComposition;
						}
						else
						{
							composition = 1;
						}
					}
					fixedPropData[thermoMLRxnFixedProp.RXNPROPINDEX] = propValue;

					// The list is rebuilt so that it always holds exactly the property array at
					// element 0 and the composition at element 1.
					propStructAndNum.Clear();
					propStructAndNum.Add(fixedPropData);
					propStructAndNum.Add(composition);

					propDataMap[refKey] = propStructAndNum;

					ThermoMLMiscProp miscData = new ThermoMLMiscProp();
					CorrIdxMap corrIdxInfo = new CorrIdxMap();
					// HSTD is the name that ThermoMLMiscPropUtil.SynchronizeFixedPropInMiscData
					// looks for. The record shares the participant's property array. Because
					// miscPropData is overwritten on each pass of the loop, the caller receives
					// the record for the last participant.
					corrIdxInfo.ThermoMLEqn = "HSTD";
					miscData.SetPropertyDetails(refKey,CASNCompList[co],fixedPropData,corrIdxInfo);
					miscPropData = miscData;
						
					
				}
			}

		}
	}
}
