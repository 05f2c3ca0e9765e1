/*
 * Picks the user's default unit-of-measure slate and answers unit lookups against it. A single
 * shared instance holds the chosen slate's property data and name. loadDefaultSlate fills them
 * from the saved CustomUom.xml in the user application folder, or falls back to the master "SI"
 * slate, and along the way re-applies each custom slate's saved units through UOMServ.
 * getDefaultUomValue loads the slate on first use, then resolves a unit class, or a
 * "numerator/denominator" pair, from that data, and asks UOMServ for anything it cannot match.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
namespace TDMAccess
{
	public class CustomUomSlate
	{
		public static CustomUomSlate _instance;

		/// <summary>
		/// Stays null until loadDefaultSlate or the DEFAULTDATA setter fills it; getDefaultUomValue
		/// treats null as the cue to load.
		/// </summary>
		private UOMProperty[] defaultUOMData = null;
		private FileAccess fileAccessObj = new FileAccess();

		private string strDefSlateName = "SI";
		string[] slateNames_master;

		/// <summary>
		/// Creates the shared object on the first call and returns that same object on every later
		/// call.
		/// </summary>
		public static CustomUomSlate instance()
		{
			if (_instance == null)
			{
				_instance = new CustomUomSlate();
			}
			return _instance;
		}

		public UOMProperty[] DEFAULTDATA
		{
			get
			{
				return defaultUOMData;
			}
			set
			{
				defaultUOMData = value;
			}
		}

		public string DEFAULTSLATENAME
		{
			get
			{
				return strDefSlateName;
			}
		}

		public CustomUomSlate()
		{
		}

		public bool loadDefaultSlate()
		{
			// get All Slate Names from master xml file
			UOMServ oUomserv = UOMServ.instance();
			int nSlateCount = 0;
			slateNames_master = oUomserv.getMasterSlateNames();
			// Master slates are counted first and custom slates are added after them, so the
			// search at the end indexes custom slates from slateNames_master.Length upward.
			nSlateCount = slateNames_master.Length;

			XmlSerializer slateSerialiser = new XmlSerializer(typeof(UOMSlates));
			string FilePath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\" + "CustomUom.xml";
			if (!File.Exists(FilePath)) // no saved file, return master SI values
			{
				defaultUOMData = oUomserv.getMasterUomData("SI");
				strDefSlateName = "SI";
				return false;
			}
			UOMSlates streamobj = new UOMSlates();
			// An empty file is not deserialized, and a parse failure is swallowed, so both cases
			// leave an empty UOMSlates with no default and no custom slates.
			if (fileAccessObj.getFileInfo(FilePath).Length > 0)
			{
				StreamReader objReader = File.OpenText(FilePath);
				try
				{
					streamobj = (UOMSlates)slateSerialiser.Deserialize(objReader);
				}
				catch (Exception)
				{
				}
				objReader.Close();
			}
			CustomUomSlateXml[] customslates;

			customslates = null;
			if (streamobj != null)
				customslates = streamobj.CUSTOMSLATES;

			if (customslates != null)
			{
				nSlateCount = nSlateCount + customslates.Length;
			}
			// A default naming a master slate wins at once, so the custom-slate pass below is
			// skipped in that case.
			if (streamobj != null && streamobj.DEFAULTSLATE != null) // set default as mentioned in the file
			{
				for (int i = 0; i < slateNames_master.Length; i++)
				{
					if (streamobj.DEFAULTSLATE == slateNames_master[i])
					{
						defaultUOMData = oUomserv.getSlateUomValues(streamobj.DEFAULTSLATE);
						strDefSlateName = streamobj.DEFAULTSLATE;
						return true;
					}
				}
			}
			if (customslates != null)
			{
				for (int i = 0; i < customslates.Length; i++)
				{
					CustomUomSlateXml slateobj = customslates[i];
					UOMProperty[] propertyobj = oUomserv.getSlateUomValues(slateobj.NAME);
					for (int j = 0; j < propertyobj.Length; j++)
					{
						string slateoriginalname = propertyobj[j].dispName;
						// Property names match ignoring case; the first matching entry sets the
						// unit, and properties with no entry keep the units UOMServ returned.
						for (int k = 0; k < slateobj.SLATEDATA.Length; k++)
						{
							if (slateobj.SLATEDATA[k].PROPERTY.ToLower() == slateoriginalname.ToLower())
							{
								propertyobj[j].Uom = slateobj.SLATEDATA[k].UOM;
								break;
							}
						}
					}
					// save if uom's are changed due to changes in xml file.
					oUomserv.saveUomDetails(customslates[i].NAME, propertyobj);
				}
			}

			// Resets to SI before the search, so a default naming a slate that is no longer in the
			// file falls back to SI and returns false.
			defaultUOMData = oUomserv.getMasterUomData("SI");
			strDefSlateName = "SI";
			if (streamobj != null && streamobj.DEFAULTSLATE != null)
			{
				// check if slate is deleted or not.
				for (int i = slateNames_master.Length; i < nSlateCount; i++)
				{
					if (streamobj.DEFAULTSLATE == customslates[i - slateNames_master.Length].NAME)
					{
						defaultUOMData = oUomserv.getSlateUomValues(streamobj.DEFAULTSLATE);
						strDefSlateName = streamobj.DEFAULTSLATE;
						return true;
					}
				}
			}
			return false;
		}

		public string getDefaultUomValue(string uomClass)
		{
			int index = uomClass.IndexOf('/');
			if (defaultUOMData == null)
				loadDefaultSlate();
			// With a slash, each side is trimmed and looked up by propClass ignoring case, and a
			// result is returned only if both sides are found; if the data maps Length to m and
			// Time to s, "Length / Time" gives "m/s".
			if (index != -1)
			{

				string str1 = uomClass.Substring(0, index);
				string str2 = uomClass.Substring(index + 1);
				StringBuilder strBldr1plugged = null;
				StringBuilder strBldr2plugged = null;
				str1 = str1.Trim();
				str2 = str2.Trim();
				for (int i = 0; i < defaultUOMData.Length; i++)
				{
					if (str1.ToLower() == defaultUOMData[i].propClass.ToLower()) {
						strBldr1plugged = new StringBuilder(defaultUOMData[i].Uom);
					}
					if (str2.ToLower() == defaultUOMData[i].propClass.ToLower())
					{
						strBldr2plugged = new StringBuilder(defaultUOMData[i].Uom);
					}
					if ((strBldr1plugged != null) && (strBldr2plugged != null))
					{
						break;
					}
				}
				if ((strBldr1plugged != null) && (strBldr2plugged != null))
				{
					return strBldr1plugged.ToString() + "/" + strBldr2plugged.ToString();
				}
			}
			else
			{
				// Without a slash the class is compared untrimmed, and the first match wins.
				for (int j = 0; j < defaultUOMData.Length; j++)
				{
					if (uomClass.ToLower() == defaultUOMData[j].propClass.ToLower())
					{
						return defaultUOMData[j].Uom;
					}
				}
			}
			// Reached when no match is found; UOMServ answers using the current default slate
			// name.
			return UOMServ._instance.getDisplay(uomClass, strDefSlateName, "token");
		}
	}
}
