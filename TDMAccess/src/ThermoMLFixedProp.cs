/*
 * Maps one ThermoML fixed-property name and phase to a slot of the fixed-property array, together
 * with the conversion that ThermoMLFixedPropUtil.SetPropertyData applies before storing the value.
 * SetPropertyDetails resets the conversion state and fills it in, and the read-only properties
 * expose the result. A value is inverted if flagged, then multiplied by the component's molecular
 * weight for molecular-weight dependent properties, and finally multiplied by the multiplication
 * factor.
 */
using System;

/// <summary>
/// Namespace TDMAccess
/// </summary>
namespace TDMAccess
{
	/// <summary>
	/// Encapsulates Thermo Fixed property
	/// </summary>
	internal class ThermoMLFixedProp
	{

		/// <summary>
		/// Slot in the fixed-property array, where -1 means the name and phase pair has no mapping.
		/// </summary>
		private int m_LMPropIndex;
		private double m_multiplicationFactor;
		private bool m_InverseValue;
		private bool m_IsCompKeyNull;
		private bool m_IsCASNComp;
		private string m_CompKey;
		private bool m_IsMultFactorMolWtDependent;

        /// <summary>
        /// Gets LM prop index
        /// </summary>
        public int LMPROPINDEX { get { return m_LMPropIndex; } }
        /// <summary>
        /// Gets multiplication factor
        /// </summary>
        public double MULTIPLICATIONFACTOR { get { return m_multiplicationFactor; } }

        /// <summary>
        ///Gets inverse value
        /// </summary>
        public bool INVERSEVALUE { get { return m_InverseValue; } }
        /// <summary>
        ///Gets COMPKEYNULL
        /// </summary>
        public bool COMPKEYNULL { get { return m_IsCompKeyNull; } }
        /// <summary>
        ///Gets ISCASNCOMP
        /// </summary>
        public bool ISCASNCOMP { get { return m_IsCASNComp; } }
        /// <summary>
        ///Gets COMPKEY
        /// </summary>
        public string COMPKEY { get { return m_CompKey; } }
        /// <summary>
        ///Gets IsMultFactorMolWtDependent
        /// </summary>
        public bool IsMultFactorMolWtDependent { get { return m_IsMultFactorMolWtDependent; } }
        /// <summary>
        /// set property details
        /// </summary>
        /// <param name="strPropName">string</param>
        /// <param name="compKey">RegNum</param>
        /// <param name="propPhaseId">PureOrMixtureDataPropertyPropPhaseID</param>
        public bool SetPropertyDetails(string strPropName, RegNum compKey, PureOrMixtureDataPropertyPropPhaseID propPhaseId)
        {
            m_LMPropIndex = -1;
            m_InverseValue = false;
            m_multiplicationFactor = 1;
            // When the RegNum is null, the component key and CASN flag are not set here, and
            // SetPropertyData takes the first component of the data set instead. When a CAS number
            // is present, it takes precedence over the organisation number.
            m_IsCompKeyNull = (compKey == null);
            m_IsMultFactorMolWtDependent = false;
            if (!m_IsCompKeyNull)
            {
                m_IsCASNComp = (compKey.nCASRNum != null);
                m_CompKey = (m_IsCASNComp) ? compKey.nCASRNum : compKey.nOrgNum;
            }

            switch (strPropName)
            {
                case "CriticaltemperatureK":
                    // Critical and boiling values are accepted only for the Liquid phase, and
                    // triple-point and melting values only for Crystal1. Any other phase leaves
                    // the index at -1, and the property is dropped.
                    if (propPhaseId.ePropPhase == ePhaseName.Liquid)
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_TC;
                    break;
                case "CriticalpressurekPa":
                    if (propPhaseId.ePropPhase == ePhaseName.Liquid)
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_PC;
                    break;
                case "Criticalcompressibilityfactor":
                    m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_CRITICAL_COMPRESSIBILITY;
                    break;
                case "Criticaldensitykgm3":
                case "Criticalmolarvolumem3mol":
                case "Criticalspecificvolumem3kg":
                    // Three names share the critical-density slot. Criticalmolarvolumem3mol is
                    // only scaled by 1000, so 0.0002 gives 0.2. The other two are multiplied by
                    // the molecular weight: a specific volume of 0.005 with weight 40 gives 0.2,
                    // and a density of 200 is first inverted to 0.005, which also gives 0.2.
                    if (propPhaseId.ePropPhase == ePhaseName.Liquid)
                    {
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_DENSC;
                        m_IsMultFactorMolWtDependent = (!strPropName.Equals("Criticalmolarvolumem3mol")) ? true : false;

                        if (!IsMultFactorMolWtDependent)
                            m_multiplicationFactor = 1000;
                        else
                        {
                            m_InverseValue = (strPropName.Equals("Criticaldensitykgm3"));
                        }
                    }
                    break;
                case "NormalboilingtemperatureK":
                    if (propPhaseId.ePropPhase == ePhaseName.Liquid)
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_TB;
                    break;
                case "TriplepointtemperatureK":
                    if (propPhaseId.ePropPhase == ePhaseName.Crystal1)
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_T_TRIPLE_POINT;
                    break;
                case "TriplepointpressurekPa":
                    if (propPhaseId.ePropPhase == ePhaseName.Crystal1)
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_P_TRIPLE_POINT;
                    break;
                case "NormalmeltingtemperatureK":
                    if (propPhaseId.ePropPhase == ePhaseName.Crystal1)
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_TM;
                    break;
                // The factor of 1000 is set for any phase, but it matters only when the Crystal1
                // test assigned the index. For example, 5 kJ/mol is stored as 5000.
                case "MolarenthalpyoftransitionorfusionkJmol":
                    if (propPhaseId.ePropPhase == ePhaseName.Crystal1)
                        m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_HFUSION;
                    m_multiplicationFactor = 1000;
                    break;
                // A mass density of 999 times 1/999 stores 1.0. A specific volume of 0.001 is
                // first inverted to 1000 and then stored as about 1.001.
                case "Massdensitykgm3":
                    m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_LIQDENS;
                    m_multiplicationFactor = (1 / 999.0);
                    break;
                case "Specificvolumem3kg":
                    m_LMPropIndex = (int)AllPureCompData.e_fixedPropIndex.FP_LIQDENS;
                    m_InverseValue = true;
                    m_multiplicationFactor = (1 / 999.0);
                    break;
                default:
                    break;
            }
            // True only when some slot was assigned. ThermoMLFixedPropUtil.GetPropertyDetails
            // keeps the object only in that case.
            return (m_LMPropIndex != -1);
        }    
	}
}
