/*
 * A remotable library-description record whose name, location, type and primary flag map to XML
 * elements under a "Libraries" root through XmlSerializer attributes. It also moves XML text
 * between files and strings: deserialize returns a file's raw text, and serialize parses a string
 * and writes it out as a document.
 */
namespace RemoteTDM
{
	
	using System;
	using System.Xml;
	using System.Xml.Serialization;
	using System.IO;
	using System.Security.AccessControl;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Http;
	using TDMCtlLib;


	[XmlRoot ("Libraries")]
	public class LibCfg : MarshalByRefObject, CFGBelbeno
	{
		#region Generic functions
		/// <summary>
		/// Returns a new LibCfg with default values, so no field of this instance carries over.
		/// </summary>
		public CFGBelbeno getInstance()
		{
			// dummy method as file instance is created
			// at the invoking end;
			return new LibCfg();
		}
		#endregion Generic functions


		#region LibCfg			
		private string m_name;
		private string m_location;
		private string m_type;
		private bool m_primLib = false;

		public LibCfg ()
		{
			this.m_primLib = false;
		}

		[XmlElement (ElementName = "Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value;}
		}
	
		[XmlElement (ElementName = "Location")]
		public string Location
		{
			get { return m_location; }
			set { m_location = value;}
		}

		[XmlElement (ElementName = "Type")]
		public string Type
		{
			get { return m_type; }
			set { m_type = value;}
		}

		[XmlElement (ElementName = "IsPrimary")]
		public bool IsPrimary
		{
			get { return m_primLib; }
			set { m_primLib = value;}
		}

		/// <summary>
		/// Returns false with xmlStr left null when the file does not exist; otherwise the whole
		/// file text comes back unparsed, so malformed XML is not detected here.
		/// </summary>
		public bool deserialize (string libDesc, out string xmlStr)
		{
			xmlStr = null;
			if (!File.Exists (libDesc))
				return false;

			TextReader stmReader = new StreamReader (libDesc);
			xmlStr = stmReader.ReadToEnd ();
			stmReader.Close ();

			return true;
		}

		public void serialize (string userCfgFile, string xmlStr)
		{
			Console.WriteLine("Serializing:" + userCfgFile);
			XmlDocument xmlDoc = new XmlDocument();
			// LoadXml throws on text that is not well-formed, so in that case nothing is written;
			// otherwise Save replaces any existing file.
			xmlDoc.LoadXml(xmlStr);
			xmlDoc.Save(userCfgFile);
			Console.WriteLine("Serialized:" + userCfgFile);
		}
	}
	#endregion LibCfg			
}
