/*
 * XML-serialized part of DipprInfo holding the coefficient column names and the equation-number
 * map; each array element is written as a repeated ColName or CorrIdx element.
 */
using System.Xml.Serialization;

namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprTDepPropInfo.
	/// </summary>

	public class DipprTDepPropInfo
	{
		private string[] m_coeffColName;
		private DipprTDMCorrIdxMap[] m_dipprTdmCorrMap;

		[XmlElement(ElementName="ColName")]
		public string[] COEFFCOLNAME
		{
			get{return m_coeffColName;}
			set{m_coeffColName=value;}
		}

		[XmlElement(ElementName="CorrIdx")]
		public DipprTDMCorrIdxMap[] CORRIDXMAP
		{
			get{return m_dipprTdmCorrMap;}
			set{m_dipprTdmCorrMap=value;}
		}

		public DipprTDepPropInfo()
		{
		}
	}
}
