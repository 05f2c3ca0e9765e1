/*
 * Carries one component's name, databank and library, which XmlSerializer writes and reads as the
 * Name, Databank and Library elements through the public properties and parameterless constructor.
 * A static helper joins two component arrays into a new one.
 */
using System;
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
	public class MTGComp
	{
		private string m_name;
		private string m_dbank;
		private string m_library;
		
		public MTGComp(string name, string dbank,string library){
			m_name = name;
			m_dbank = dbank;
			m_library = library;
		}
		public MTGComp(){}
		[System.Xml.Serialization.XmlElement(ElementName="Name")]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		[System.Xml.Serialization.XmlElement(ElementName="Databank")]
		public string Databank
		{
			get
			{
				return m_dbank;
			}
			set
			{
				m_dbank = value;
			}
		}
		[System.Xml.Serialization.XmlElement(ElementName="Library")]
		public string Library
		{
			get
			{
				return m_library;
			}
			set
			{
				m_library = value;
			}
		}

		/// <summary>
		/// Returns a new array with arrayToHold's items first and then arrayToAdd's; e.g. 2 held
		/// plus 3 added gives 5, with the added items at indexes 2 to 4. Neither input array is
		/// changed.
		/// </summary>
		public static MTGComp[] addToArray(MTGComp[] arrayToHold, MTGComp[] arrayToAdd)
		{
			// A null addition returns arrayToHold itself, which may also be null.
			if (arrayToAdd == null)
				return arrayToHold;

			int numComps = 0;
			if (arrayToHold != null)
				numComps+=arrayToHold.Length;
			numComps+=arrayToAdd.Length;
			MTGComp[] fullArray = new MTGComp[numComps];

			int startPoint = 0;
			if(arrayToHold != null)
			{
				arrayToHold.CopyTo(fullArray,startPoint);
				startPoint = arrayToHold.Length;
			}
			arrayToAdd.CopyTo(fullArray,startPoint);
			return fullArray;
		}

	}

}
