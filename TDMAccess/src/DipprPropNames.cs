/*
 * Holds the property-ID codes of the scalar DIPPR properties, each as a string field with a
 * default code and a read/write property. DipprUtil.GetPropDataQuery reflects over every public
 * property of a fresh instance and quotes each value into the PropertyID IN list of its query.
 * Adding, removing or renaming a property here therefore changes that query directly. A fresh
 * instance always carries the initializer values, since the setters only affect the instance they
 * are called on.
 */
namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprPropNames.
	/// </summary>

	public class DipprPropNames
	{	
		/// <summary>
		/// Each code is matched against PropertyID in Const_Values; none may be null, because
		/// GetPropDataQuery calls ToString on every getter result.
		/// </summary>
		private string m_GFORMATION = "GFOR";
		private string m_HCOMBUST = "HCOM";
		private string m_HFORMATION = "HFOR";
		private string m_HFUSIONNMP = "HFUS";
		/// <summary>
		/// HVP is also LatentHeat in DipprTempDepPropNames, so this code is requested by both the
		/// constant and the temperature-dependent queries.
		/// </summary>
		private string m_HVAPNBP = "HVP";
		private string m_NMP = "MP";
		private string m_MW = "MW";
		private string m_NBP = "NBP";
		private string m_RADIUS = "RG";
		private string m_ACENTRIC = "ACEN";
		private string m_AUTOIGNITION = "AIT";
		private string m_DIPOLE = "DM";
		private string m_LOFLAMM = "FLVL";
		private string m_HIFLAMM = "FLVU";
		private string m_FLASHPOINT = "FP";
		private string m_TTP = "TPT";
		private string m_PTP = "TPP";
		/// <summary>
		/// SOLP equals the DIPPRPROPNAME of the one conversion entry that DipprInfo.Serialize
		/// builds, so this property gets the square-root conversion in DipprPropUomConvFac.
		/// </summary>
		private string m_SOLUPARA = "SOLP";
		private string m_PC = "PC";
		private string m_TC = "TC";
		private string m_VC = "VC";
		private string m_ZC = "ZC";
		private string m_MVOL25C = "LVOL";
		private string m_HSTD = "HSTD";
		private string m_PARACHOR = "PAR";
		/// <summary>
		/// The literal strings VDWV and VDWA also appear as cases in the fallback switch of
		/// DipprPropUomConvFac, so changing these codes means changing that switch.
		/// </summary>
		private string m_VDWV = "VDWV";
		private string m_VDWA = "VDWA";
		private string m_DIELECTRIC = "DC";
		/// <summary>
		/// The order in which reflection returns these properties does not matter, since they only
		/// form an IN list.
		/// </summary>
		public string GFORMATION
		{
			set{m_GFORMATION=value;}
			get{return m_GFORMATION;}
		}
		public string HCOMBUST
		{
			set{m_HCOMBUST=value;}
			get{return m_HCOMBUST;}
		}
		public string HFORMATION
		{
			set{m_HFORMATION=value;}
			get{return m_HFORMATION;}
		}
		public string HFUSIONNMP
		{
			set{m_HFUSIONNMP=value;}
			get{return m_HFUSIONNMP;}
		}
		public string HVAPNBP
		{
			set{m_HVAPNBP=value;}
			get{return m_HVAPNBP;}
		}
		public string NMP
		{
			set{m_NMP=value;}
			get{return m_NMP;}
		}
		public string MW
		{
			set{m_MW=value;}
			get{return m_MW;}
		}
		public string NBP
		{
			set{m_NBP=value;}
			get{return m_NBP;}
		}
		public string RADIUS
		{
			set{m_RADIUS=value;}
			get{return m_RADIUS;}
		}
		public string ACENTRIC
		{
			set{m_ACENTRIC=value;}
			get{return m_ACENTRIC;}
		}
		public string AUTOIGNITION
		{
			set{m_AUTOIGNITION=value;}
			get{return m_AUTOIGNITION;}
		}
		public string DIPOLE
		{
			set{m_DIPOLE=value;}
			get{return m_DIPOLE;}
		}
		public string LOFLAMM
		{
			set{m_LOFLAMM=value;}
			get{return m_LOFLAMM;}
		}
		public string HIFLAMM
		{
			set{m_HIFLAMM=value;}
			get{return m_HIFLAMM;}
		}
		public string FLASHPOINT
		{
			set{m_FLASHPOINT=value;}
			get{return m_FLASHPOINT;}
		}
		public string TTP
		{
			set{m_TTP=value;}
			get{return m_TTP;}
		}
		public string PTP
		{
			set{m_PTP=value;}
			get{return m_PTP;}
		}
		public string SOLUPARA
		{
			set{m_SOLUPARA=value;}
			get{return m_SOLUPARA;}
		}
		public string PC
		{
			set{m_PC=value;}
			get{return m_PC;}
		}
		public string TC
		{
			set{m_TC=value;}
			get{return m_TC;}
		}
		public string VC
		{
			set{m_VC=value;}
			get{return m_VC;}
		}
		public string ZC
		{
			set{m_ZC=value;}
			get{return m_ZC;}
		}
		public string MVOL25C
		{
			set{m_MVOL25C=value;}
			get{return m_MVOL25C;}
		}
		public string HSTD
		{
			set{m_HSTD=value;}
			get{return m_HSTD;}
		}
		public string PARACHOR
		{
			set{m_PARACHOR=value;}
			get{return m_PARACHOR;}
		}
		public string VDWV
		{
			set{m_VDWV=value;}
			get{return m_VDWV;}
		}
		public string VDWA
		{
			set{m_VDWA=value;}
			get{return m_VDWA;}
		}
		public string DIELECTRIC
		{
			set{m_DIELECTRIC=value;}
			get{return m_DIELECTRIC;}
		}
	}
}
