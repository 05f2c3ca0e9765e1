using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using TDMCtlLib;
using TDMAccess;


namespace TDMBelbeno
{
	/// <summary>
	/// This is a wrapper class for exchanging XML data - not in the excempted list.
	/// </summary>
	public class MTGLibrary
	{
		/// <summary>
		/// Parameterless constructor needed by XmlSerializer when reading library lists.
		/// </summary>
		public MTGLibrary(){}

		private string m_libname;
		private string m_libpath;
		private string m_type;
		private string m_exists;

		/// <summary>
		/// Status is not set here and stays null until assigned.
		/// </summary>
		public MTGLibrary(string m_libname,string m_libpath ,string m_type)
		{
			this.m_libname = m_libname;
			this.m_libpath = m_libpath;
			this.m_type = m_type;
		}

		/// <summary>
		/// LibName
		/// </summary>
		[System.Xml.Serialization.XmlElement(ElementName="Name")]
		public string Name{get{return m_libname;} set {m_libname = value;}}

		/// <summary>
		/// LibPath
		/// </summary>
		[System.Xml.Serialization.XmlElement(ElementName="Path")]
		public string Path{get{return m_libpath;} set {m_libpath = value;}}

		/// <summary>
		/// Type
		/// </summary>
		[System.Xml.Serialization.XmlElement(ElementName="Type")]
		public string Type{get{return m_type;} set {m_type = value;}}

		/// <summary>
		/// Status
		/// </summary>
		[System.Xml.Serialization.XmlElement(ElementName="Status")]
		public string Status{get{return m_exists;} set {m_exists = value;}}

	}
}
