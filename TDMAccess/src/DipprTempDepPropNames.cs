/*
 * Holds the property-ID codes of the temperature-dependent properties, each as a string field with
 * a default code and a read/write property. DipprUtil.GetTDepPropDataQuery reflects over every
 * public property of a fresh instance and quotes each value into the PropertyID IN list of its
 * Tdep_Coefficients query. Every property added here is therefore queried, and none may return
 * null.
 */
namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprTempDepPropNames.
	/// </summary>
	/// 
	public class DipprTempDepPropNames
	{
		private string m_LiquidDensity = "LDN";
		private string m_LiquidThermal = "LTC";
		private string m_LiquidViscosity = "LVS";
		private string m_SolidDensity = "SDN";
		private string m_SurfaceTension = "ST";
		private string m_VaporPressure = "VP";
		private string m_VaporThermal = "VTC";
		private string m_VaporViscosity = "VVS";
		/// <summary>
		/// HVP also appears as HVAPNBP in DipprPropNames, so this code is requested by both
		/// queries.
		/// </summary>
		private string m_LatentHeat = "HVP";
		/// <summary>
		/// SCP, LCP and ICP are the codes listed in the transformationReqProp and unSupportedProp
		/// entries that DipprInfo.Serialize builds.
		/// </summary>
		private string m_SolidHeatCapacity = "SCP";
		private string m_LiquidHeatCapacity = "LCP";
		private string m_IGHeatCapacity = "ICP";
		public string LiquidDensity
		{
			set{m_LiquidDensity=value;}
			get{return m_LiquidDensity;}
		}
		public string LiquidThermal
		{
			set{m_LiquidThermal=value;}
			get{return m_LiquidThermal;}
		}
		public string LiquidViscosity
		{
			set{m_LiquidViscosity=value;}
			get{return m_LiquidViscosity;}
		}
		public string SolidDensity
		{
			set{m_SolidDensity=value;}
			get{return m_SolidDensity;}
		}
		public string SurfaceTension
		{
			set{m_SurfaceTension=value;}
			get{return m_SurfaceTension;}
		}
		public string VaporPressure
		{
			set{m_VaporPressure=value;}
			get{return m_VaporPressure;}
		}
		public string VaporThermal
		{
			set{m_VaporThermal=value;}
			get{return m_VaporThermal;}
		}
		public string VaporViscosity
		{
			set{m_VaporViscosity=value;}
			get{return m_VaporViscosity;}
		}
		public string LatentHeat
		{
			set{m_LatentHeat=value;}
			get{return m_LatentHeat;}
		}
		public string SolidHeatCapacity
		{
			set{m_SolidHeatCapacity=value;}
			get{return m_SolidHeatCapacity;}
		}
		public string LiquidHeatCapacity
		{
			set{m_LiquidHeatCapacity=value;}
			get{return m_LiquidHeatCapacity;}
		}
		public string IGHeatCapacity
		{
			set{m_IGHeatCapacity=value;}
			get{return m_IGHeatCapacity;}
		}

	}

}
