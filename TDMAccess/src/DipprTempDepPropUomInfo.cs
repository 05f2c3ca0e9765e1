/*
 * Plain value pairing a temperature-dependent property name with a TDM unit code and a
 * molecular-weight basis, all stored by the constructor unchanged.
 */
namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprTempDepPropUomInfo.
	/// </summary>
	/// 
	public struct DipprTempDepPropUomInfo
	{
		public string propName;
		public long tdmUomCode;
		public long moleWtBasis;

		public DipprTempDepPropUomInfo(string propName, long tdmUomCode, long moleWtBasis)
		{
			this.propName = propName;
			this.tdmUomCode = tdmUomCode;
			this.moleWtBasis = moleWtBasis;
		}
	}

}
