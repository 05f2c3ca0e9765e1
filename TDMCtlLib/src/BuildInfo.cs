/*
 * Holds build kit data mapped by XmlSerializer to a Build_Kit_Information root element with
 * KIT_NUMBER and BUILD_DATE child elements, both kept as plain strings.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for BuildInfo.
	/// </summary>
	[XmlRoot("Build_Kit_Information")]
	public class BuildInfo
	{
		#region Public Properties
		[XmlElement(ElementName="KIT_NUMBER")]
		public string KIT_NUMBER
		{
			get
			{
				return this.kit_number;
			}
			set
			{
				this.kit_number = value;
			}
		}
		[XmlElement(ElementName="BUILD_DATE")]
		public string BUILD_DATE
		{
			get
			{
				return this.build_date;
			}
			set
			{
				this.build_date = value;
			}
		}
		#endregion
		#region Private Variables
		private string kit_number;
		private string build_date;
		#endregion
		#region Constructors
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor.
		/// </summary>
		public BuildInfo()
		{
		}		
		#endregion
	}
}
