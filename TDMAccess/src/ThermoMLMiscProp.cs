/// <summary>
/// Namespace TDMAccess
/// </summary>
namespace TDMAccess
{
	/// <summary>
	/// Encapsulates Thermo Miscellenous property
	/// </summary>
	internal class ThermoMLMiscProp
	{
		/// <summary>
		/// Holds one component's miscellaneous data along with the correlation key that identifies
		/// it.
		/// </summary>
		private string m_CompKey;
		private bool m_IsCASNComp;
		private double[] m_PropData;
		private CorrIdxMap m_CorrEqnInfo;

        /// <summary>
        /// Gets Comp Key
        /// </summary>
        public string COMPKEY { get { return m_CompKey; } }

        /// <summary>
        /// Gets Prop Data
        /// </summary>
        public double[] PROPDATA { get { return m_PropData; } }
        /// <summary>
        /// Gets is CAS Comp
        /// </summary>
        public bool ISCASNCOMP { get { return m_IsCASNComp; } }
        /// <summary>
        ///  Gets corr eqn info
        /// </summary>
        public CorrIdxMap CORREQNINFO { get { return m_CorrEqnInfo; } }
        /// <summary>
        /// Set property details
        /// </summary>
        /// <param name="CompKey">string</param>
        /// <param name="IsCASNComp">bool</param>
        /// <param name="PropData">double[]</param>
        /// <param name="CorrEqnInfo">CorrIdxMap</param>
        public void SetPropertyDetails(string CompKey,bool IsCASNComp,double[] PropData,CorrIdxMap CorrEqnInfo)
        {
            // The array is stored as passed in, so later changes by the caller show up here.
            m_CompKey = CompKey;
            m_IsCASNComp = IsCASNComp;
            m_PropData = PropData;
            m_CorrEqnInfo = CorrEqnInfo;
        }
    }
}
