/*
 * Describes one unit-conversion entry of DipprInfo.xml: a unit class, the DIPPR and TDM internal
 * units, an optional property name and an optional math operation. Fields start null or false, so
 * elements missing from the XML stay that way. DipprPropUomConvFac tests DIPPRPROPNAME for null
 * but calls ToUpper on UOMCLASS directly.
 */
using System.Xml.Serialization;

namespace TDMAccess
{
	/// <summary>
	/// Summary description for DipprUomConvInfo.
	/// </summary>
	///
	[XmlRoot("UomInfo")]

	public class DipprUomConvInfo
	{
		private string m_uomClass = null;
		private string m_dipprUnit = null;
		private string m_dipprPropName = null;
		private string m_tdmInternalUnit = null;
		private bool m_applyMathOp = false;
		private string m_mathOp = null;

		[XmlElement(ElementName="DipprPropName")]
		public string DIPPRPROPNAME
		{
			get{return m_dipprPropName;}
			set{m_dipprPropName = value;}
		}

		[XmlElement(ElementName="UomClass")]
		public string UOMCLASS
		{
			get{return m_uomClass;}
			set{m_uomClass=value;}
		}

		[XmlElement(ElementName="DipprUnit")]
		public string DIPPRUNIT
		{
			get{return m_dipprUnit;}
			set{m_dipprUnit=value;}
		}

		[XmlElement(ElementName="TdmInternalUnit")]
		public string TDMINTERNALUNIT
		{
			get{return m_tdmInternalUnit;}
			set{m_tdmInternalUnit=value;}
		}

		[XmlElement(ElementName="ApplyMathOperation")]
		public bool ISMATHOP
		{
			get{return m_applyMathOp;}
			set{m_applyMathOp=value;}
		}

		/// <summary>
		/// Holds an e_MathOp name as text and is read only when ISMATHOP is true.
		/// </summary>
		[XmlElement(ElementName="MATHOP")]
		public string MATHOP
		{
			get{return m_mathOp;}
			set{m_mathOp=value;}
		}
	}
}
