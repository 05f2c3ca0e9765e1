/// <summary>
/// Namespace TDMAccess
/// </summary>
namespace TDMAccess
{
	/// <summary>
	/// Encapsulates ThermoMLReactionFixedProp
	/// </summary>
	internal class ThermoMLReactionFixedProp
	{
		/// <summary>
		/// Slot in the reaction fixed-property array, where -1 means the property is not mapped.
		/// </summary>
		private int m_RxnPropIndex;
		private double m_multiplicationFactor;
		private bool m_InverseValue;
		private bool m_IsCompKeyNull;
		private bool m_IsCASNComp;
		private string m_CompKey;

        /// <summary>
        /// RXNPROPINDEX
        /// </summary>
        public int RXNPROPINDEX { get { return m_RxnPropIndex; } }
        /// <summary>
        /// MULTIPLICATIONFACTOR
        /// </summary>
        public double MULTIPLICATIONFACTOR { get { return m_multiplicationFactor; } }
        /// <summary>
        ///INVERSEVALUE
        /// </summary>
        public bool INVERSEVALUE { get { return m_InverseValue; } }
        /// <summary>
        /// COMPKEYNULL
        /// </summary>
        public bool COMPKEYNULL { get { return m_IsCompKeyNull; } }
        /// <summary>
        /// ISCASNCOMP
        /// </summary>
        public bool ISCASNCOMP { get { return m_IsCASNComp; } }
        /// <summary>
        /// COMPKEY
        /// </summary>
        public string COMPKEY { get { return m_CompKey; } }
        /// <summary>
        /// Set Property details
        /// </summary>
        /// <param name="rxnType">ReactionDataEReactionType</param>
        /// <param name="strPropName">string</param>
        /// <param name="compKey">RegNum</param>
        /// <param name="propPhaseId">ePhaseName</param>
        public bool SetPropertyDetails(ReactionDataEReactionType rxnType, string strPropName, RegNum compKey, ePhaseName propPhaseId)
        {
            // Each call resets the index, inversion flag and factor, so a previous call's mapping
            // does not carry over.
            m_RxnPropIndex = -1;
            m_InverseValue = false;
            m_multiplicationFactor = 1;
            m_IsCompKeyNull = (compKey == null);
            bool ret = false;

            if (!m_IsCompKeyNull)
            {
                // A CAS number takes precedence over the organisation number as the component key.
                // With a null RegNum, neither field is set.
                m_IsCASNComp = (compKey.nCASRNum != null);
                m_CompKey = (m_IsCASNComp) ? compKey.nCASRNum : compKey.nOrgNum;
            }

            switch (strPropName)
            {
                case "MolarenthalpyofreactionkJmol":
                    // Only a molar enthalpy of reaction in the Gas or Idealgas phase is mapped. It
                    // goes to HFORMSTD with a factor of 1000, so 100 kJ/mol is stored as 100000.
                    if (propPhaseId == ePhaseName.Gas || propPhaseId == ePhaseName.Idealgas)
                    {
                        m_RxnPropIndex = (int)e_ReactionFixedPropIndex.HFORMSTD;
                        m_multiplicationFactor = 1000;
                        // The index is assigned for any reaction type, but the value is accepted
                        // only for formation of a compound from elements in their stable state.
                        ret = ((rxnType == ReactionDataEReactionType.Formationofacompoundfromelementsintheirstablestate) ? true : false);
                    }
                    break;
                default:
                    break;
            }

            // Returns true only when both the index was set and the reaction type matched.
            return (m_RxnPropIndex != -1) ? ret : false;
        }    
	}
}
