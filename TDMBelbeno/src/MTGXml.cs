using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Configuration;
using System.IO;

using TDMCtlLib;
using TDMAccess;



namespace TDMBelbeno
{
	/// <summary>
	/// This is a wrapper class for exchanging XML data - not in the excempted list.
	/// </summary>
	/// 

	[Serializable()]
	[XmlRoot("MTGData")]
	public class MTGXml
	{
		/// <summary>
		/// mode determines the menu that is visible on the 
		/// user interface, and hence she choices that are 
		/// available to the user.<br>
		/// In the full context, the user has all the menu options
		/// available.<br>
		/// In the component context, the use has the option of 
		/// building regression systems based on a component list.
		/// In addition he also has the option of expanding this
		/// list if desired.<br>
		/// In the regression context, the user has the 
		/// option of a partially built system - meaning all the
		/// components are provided as in the case of the 
		/// component context, but the list of 
		/// sources cannot be expanded.<br>
		/// In the regression context, the user has the
		/// option of a fully built system - meaning both the 
		/// components and the sources are provided.
		/// </summary>
		private RunMode m_mode;

		/// <summary>
		/// Passed to MethodSlates.initialize at startup, so it has to be read before the main
		/// window is built.
		/// </summary>
		[XmlElement("MethodSlates")]
		public MethodSlates slatesUsed;

			/// <summary>
			/// The context determines the initial menu structure 
			/// that the user interface will display.<br>
			/// For the following setting of <b>m_context</b>
			/// <ol>
			/// <li>Full
			/// <li>Component
			/// <li>Method
			/// <li>Regress
			/// </ol>
			/// The initial menu display of the user interface 
			/// would be as follows - 
			/// <ol>
			/// <li>In the full context, the user has all the menu 
			///		options available.
			/// <li>In the component context, the use has the 
			///		option of building regression systems based 
			///		on a component list. In addition he also 
			///		has the option of expanding this list if desired.<br>
			/// <li>In the method context, the user has the
			///		option to partially build a regression systems
			/// <li>In the regression context, the user has the
			///		option of a fully built system - meaning both the 
			///		components and the sources are provided.
			/// </ol>
			/// </summary>
		private String[] m_context = {"Full","Component",
										 "Method","LocalLib","Regress", "None"};

		/// <summary>
		/// the libraries that the Main system holds on to
		/// </summary>
		private MTGLibrary[] m_libraries = null;

		/// <summary>
		/// the Components that the Main system holds on to
		/// </summary>
		private MTGComp[] m_components = null;

		/// <summary>
		/// the subsequently added libraries - which need to be merged in 
		/// to the TDM.xml prior to the exit of the app</summary>
		private MTGLibrary[] m_newLibraries = null;

		/// <summary>
		/// the subsequently added Components - which need to be merged in 
		/// to the TDM.xml prior to the exit of the app
		/// </summary>
		private MTGComp[] m_newComponents = null;

		/// <summary>
		/// the database types that are available - are these really
		/// part of the Setting-file ?
		/// </summary>
		private string[] m_dbTypes = null;

		private bool dataModified = false;

		/// <summary>
		/// the libraries that were identified as "removed or renamed" during the audit
		/// </summary>
		private MTGLibrary[] m_removedLibraries = null;

		private MTGLibrary m_localLibrary = null;

		private MTGCompPair[] m_newComponentPairs = null;

		private string remoteXMLpath = null;
		private string m_workLib = null;
		private string m_RegressInputFile = null;

		public MTGXml()
		{}

        /// <summary>
        /// Read-only, so XmlSerializer writes Mode but never reads it back; the mode is restored
        /// only through Context.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName="Mode")]
		public int Mode{get{return (int)m_mode;} }

		[XmlElement(ElementName="WorkingLibrary")]
		public string WorkLib{get{return m_workLib;} set {m_workLib = value;}}

		/// <summary>
		/// The getter indexes m_context with mode-1, which relies on RunMode values being 1-based
		/// and in the same order as m_context.
		/// </summary>
		[System.Xml.Serialization.XmlElement(ElementName="Context")]
		public string Context{get{return m_context[(int)m_mode-1];}
			set
			{
				// A name that matches no entry leaves the mode at NONE. The match ignores case,
				// and a null value throws.
				m_mode = RunMode.NONE; //reset it to none !
				for(int i=0;i<m_context.Length;i++)
				{
					if(value.ToLower() == m_context[i].ToLower())
					{
						m_mode = (RunMode)(i+1);//to handle the 0-based
												//vs. 1-based problem !
						break;
					}
				}
			}
		}

		[System.Xml.Serialization.XmlElement(ElementName="RemoteXMLPath")]
		public string REMOTEXMLPATH{get{return remoteXMLpath;} set {remoteXMLpath = value;}}

		[System.Xml.Serialization.XmlElement(ElementName="RegressInputFile")]
		public string REGRESSINPUTFILE {get{return m_RegressInputFile;} set {m_RegressInputFile = value;}}


		/// <summary>
		/// Each name is upper-cased on set, and the older names TVIRIAL and PUREBWRS are mapped to
		/// VIRIAL and BWRSPURE. The passed array is changed in place, and a null entry throws.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItem("Name")]
		public string[] DBTypes{get{return m_dbTypes;}
			set{m_dbTypes = value;
				if(m_dbTypes!=null)
				{
					for(int i=0; i < m_dbTypes.Length; i++)
					{
						if(m_dbTypes[i].ToUpper().Equals("TVIRIAL")) //oh, what a kludge !
							{//need this to retain backward compatibility
								m_dbTypes[i] = "VIRIAL";
							}
						if(m_dbTypes[i].ToUpper().Equals("PUREBWRS")) //oh, what a kludge !
						{//need this to retain backward compatibility
							m_dbTypes[i] = "BWRSPURE";
						}
						m_dbTypes[i] = m_dbTypes[i].ToUpper();
					}
				}
			}
		}//DBTypes

        public MTGLibrary[] Libraries{get{return m_libraries;} set {m_libraries = value;}}
		public MTGComp[] Components{get{return m_components;} set {m_components = value;}}

        public MTGLibrary[] NewLibraries { get { return m_newLibraries; } set { m_newLibraries = value; } }
        public MTGLibrary[] RemovedLibraries { get { return m_removedLibraries;} set { m_removedLibraries = value; } }
		public MTGLibrary LocalLibrary{get{return m_localLibrary;} set {m_localLibrary = value;}}

        public MTGComp[] NewComponents { get { return m_newComponents;}set { m_newComponents = value;} }

        [System.Xml.Serialization.XmlElement(ElementName="DataModified")]
		public bool DataModified{get{return dataModified;} set {dataModified = value;}}

		public MTGCompPair[] NewComponentPairs { get { return m_newComponentPairs; } set { m_newComponentPairs = value; } }

		/// <summary>
		/// addNewLib
		/// </summary>
		/// <param name="newLibName"></param>
		public void addNewLib(string newLibName)
		{
			// Names that are already in m_newLibraries are skipped, so each name is listed at most
			// once; the check is case-sensitive.
			MTGLibrary tmpLib = new MTGLibrary(newLibName,null,null);

			for(int i=0;m_newLibraries!=null && i<m_newLibraries.Length;i++)
			{
				if(m_newLibraries[i].Name == newLibName)
					return;
			}

			m_newLibraries = manageLibData(m_newLibraries,tmpLib);
		}

		/// <summary>
		/// addNewLib
		/// </summary>
		/// <param name="newLibName"></param>
		/// <param name="path"></param>
		/// <param name="type"></param>
		public void addNewLib(string newLibName,string path,string type)
		{
			// Same duplicate check as the one-argument overload; path and type of a duplicate are
			// dropped.
			MTGLibrary tmpLib = new MTGLibrary(newLibName,path,type);

			for(int i=0;m_newLibraries!=null && i<m_newLibraries.Length;i++)
			{
				if(m_newLibraries[i].Name == newLibName)
					return;
			}

			m_newLibraries = manageLibData(m_newLibraries,tmpLib);
		}

		/// <summary>
		/// Unlike addNewLib, this does not check for duplicates, so the same name can be listed
		/// more than once.
		/// </summary>
		public void removeLib(string removedLibName)
		{
			MTGLibrary tmpLib = new MTGLibrary(removedLibName,null,null);

			m_removedLibraries = manageLibData(m_removedLibraries,tmpLib);
		}

		public void removeLib(string removedLibName,string path,string type)
		{
			MTGLibrary tmpLib = new MTGLibrary(removedLibName,path,type);

			m_removedLibraries = manageLibData(m_removedLibraries,tmpLib);
		}

		/// <summary>
		/// Returns a copy one element longer with a fresh copy of lib at the end; Status is not
		/// copied. A null array counts as empty.
		/// </summary>
		private MTGLibrary[] manageLibData(MTGLibrary[] libArr, MTGLibrary lib)
		{
			int tmpLen = 0;
			if(libArr != null)
				tmpLen = libArr.Length;
			MTGLibrary[] tmpArr = new MTGLibrary[tmpLen + 1];
			if(libArr != null)
				libArr.CopyTo(tmpArr,0);

			tmpArr[tmpLen] = new MTGLibrary(lib.Name,lib.Path, lib.Type);
			return tmpArr;
		}

		/// <summary>
		/// Grows the array by one and adds the pair by reference; duplicates and null are kept.
		/// </summary>
		public void addNewCompPair(MTGCompPair componentPair)
		{
			if(m_newComponentPairs == null)
				m_newComponentPairs = new MTGCompPair[0];

			int len = m_newComponentPairs.Length;
			MTGCompPair[] tmpArr = new MTGCompPair[len+1];
			m_newComponentPairs.CopyTo(tmpArr,0);
			tmpArr[len] = componentPair;

			m_newComponentPairs = tmpArr;
		}
	}
}
