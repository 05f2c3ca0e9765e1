/*
 * Wraps the unit-conversion entries of DipprInfo.xml; each array element is written as a repeated
 * UomConvInfo element.
 */
using System.Xml.Serialization;

namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprUomInfo.
	/// </summary>
	/// 

	public class DipprUomInfo
	{
		private DipprUomConvInfo[] uomInfo;

		[XmlElement(ElementName="UomConvInfo")]
		public DipprUomConvInfo[] UomConvInfo
		{
			get{return uomInfo;}
			set{uomInfo=value;}
		}

		public DipprUomInfo()
		{
		}
	}
}
