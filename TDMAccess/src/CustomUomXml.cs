/*
 * Maps the CustomUom.xml layout for XmlSerializer: a UOMSlates root holding a DefaultSlate name
 * and a list of custom slates. Each slate has a name, parent and root slate, a default flag, and
 * Data entries pairing a property name with a unit. loadDefaultSlate reads only the default name
 * and each slate's name and data.
 */
using System.Xml.Serialization;
namespace TDMAccess
{
	[XmlRoot("UOMSlates")]
	public class UOMSlates
	{
		private string m_defaultSlateName;
		[XmlElement(ElementName = "DefaultSlate")]
		public string DEFAULTSLATE
		{
			get
			{
				return m_defaultSlateName;
			}
			set
			{
				m_defaultSlateName = value;
			}
		}
		private CustomUomSlateXml[] m_customSlates;
		/// <summary>
		/// The list element takes the property's own name, CUSTOMSLATES, and each entry in it is
		/// written as a CustomSlate element.
		/// </summary>
		[XmlArrayItem("CustomSlate")]
		public CustomUomSlateXml[] CUSTOMSLATES
		{
			get
			{
				return m_customSlates;
			}
			set
			{
				m_customSlates = value;
			}
		}
	}

	/// <summary>
	/// This root name applies only when a slate is serialized on its own; inside UOMSlates the item
	/// name CustomSlate is used instead.
	/// </summary>
	[XmlRoot("Slate")]
	public class CustomUomSlateXml
	{
		private string m_SlateName;
		private string m_ParentSlate;
		private string m_RootSlate;
		private bool m_isDefault;
		[XmlElement(ElementName = "Name")]
		public string NAME
		{
			get
			{
				return m_SlateName;
			}
			set
			{
				m_SlateName = value;
			}
		}
		[XmlElement(ElementName = "ParentSlate")]
		public string PARENTSLATE
		{
			get
			{
				return m_ParentSlate;
			}
			set
			{
				m_ParentSlate = value;
			}
		}
		[XmlElement(ElementName = "RootSlate")]
		public string ROOTSLATE
		{
			get
			{
				return m_RootSlate;
			}
			set
			{
				m_RootSlate = value;
			}
		}
		[XmlElement(ElementName = "IsDefault")]
		public bool ISDEFAULT
		{
			get
			{
				return m_isDefault;
			}
			set
			{
				m_isDefault = value;
			}
		}
		private UomSlateData[] m_Data;
		[XmlArrayItem("Data")]
		public UomSlateData[] SLATEDATA
		{
			get
			{
				return m_Data;
			}
			set
			{
				m_Data = value;
			}
		}
	}

	public class UomSlateData
	{
		private string m_Propname;
		private string m_Uom;
		/// <summary>
		/// Matched against a property's display name, ignoring case, when custom units are
		/// re-applied.
		/// </summary>
		[XmlElement(ElementName = "Property")]
		public string PROPERTY
		{
			get
			{
				return m_Propname;
			}
			set
			{
				m_Propname = value;
			}
		}
		[XmlElement(ElementName = "Uom")]
		public string UOM
		{
			get
			{
				return m_Uom;
			}
			set
			{
				m_Uom = value;
			}
		}
	}
}
