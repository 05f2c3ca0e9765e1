/*
 * Holds one pair of component names with their databank, database type and library, serialized as
 * the Componenti, Componentj, Databank, DbType and Library elements. It can be built from separate
 * strings, copied field by field from an MTCompPair, or left empty for XmlSerializer to fill
 * through the properties.
 */
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using TDMCtlLib;
using TDMAccess;





namespace TDMBelbeno
{
	/// <summary>
	/// This is a wrapper class for exchanging XML data - not in the excempted list.
	/// </summary>
	public class MTGCompPair
	{
		public MTGCompPair(string	componenti,
						  string	componentj,
						  string	databank,
						  string	dbtype,
						  string	library)
		{
			m_componenti = 	componenti;
			m_componentj = 	componentj;
			m_databank = 	databank;
			m_dbtype = 		dbtype;
			m_library = 	library;


		}
		/// <summary>
		/// A null pair leaves all five fields null, the same result as the parameterless
		/// constructor.
		/// </summary>
		public MTGCompPair(MTCompPair componentPair)
		{
			if(componentPair != null)
			{
				m_componenti = 	componentPair.COMPI;
				m_componentj = 	componentPair.COMPJ;
				m_databank = 	componentPair.DBANK;
				m_dbtype = 		componentPair.DBTYPE;
				m_library = 	componentPair.LIB;

			}
		}

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to build the object before it
		/// sets the properties.
		/// </summary>
		public MTGCompPair()
		{
		}

		private string m_componenti = null;
		[System.Xml.Serialization.XmlElement(ElementName="Componenti")]
		public string Namei{get{return m_componenti;} set {m_componenti = value;}}

		private string m_componentj = null;
		[System.Xml.Serialization.XmlElement(ElementName="Componentj")]
		public string Namej{get{return m_componentj;} set {m_componentj = value;}}

		private string m_databank = null;
		[System.Xml.Serialization.XmlElement(ElementName="Databank")]
		public string Databank{get{return m_databank;} set {m_databank = value;}}

		private string m_dbtype = null;
		[System.Xml.Serialization.XmlElement(ElementName="DbType")]
		public string DbType{get{return m_dbtype;} set {m_dbtype = value;}}

		private string m_library = null;
		[System.Xml.Serialization.XmlElement(ElementName="Library")]
		public string Library{get{return m_library;} set {m_library = value;}}
	}
}
