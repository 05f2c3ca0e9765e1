using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// One library of a library configuration file (SystemCfg.xml, UserCfg.xml): its name,
	/// location, type and whether it is the primary library. getInstance gives the object that
	/// reads and writes the configuration files: the RemoteTDM server's (CFGWrapper) when a remote
	/// channel is set, else this one, on the local files.
	/// </summary>
	[XmlRoot("Libraries")]
	public class LibCfg : CFGBelbeno
	{
		[XmlElement(ElementName = "Name")]
		public string Name { get; set; }

		[XmlElement(ElementName = "Location")]
		public string Location { get; set; }

		[XmlElement(ElementName = "Type")]
		public string Type { get; set; }

		[XmlElement(ElementName = "IsPrimary")]
		public bool IsPrimary { get; set; }

		public CFGBelbeno getInstance()
		{
			RemoteChannel channel = RemoteChannel.getInstance();
			if (channel.CHANNEL == null)
				return this;
			CFGBelbeno remote = (CFGBelbeno)Activator.GetObject(typeof(CFGBelbeno), "tcp://" + channel.SERVER + ":" + channel.PORT + "/CFGWrapper");
			return remote.getInstance();
		}

		public bool deserialize(string libDesc, out string xmlStr)
		{
			xmlStr = null;
			if (!File.Exists(libDesc))
				return false;
			xmlStr = File.ReadAllText(libDesc);
			return true;
		}

		public void serialize(string userCfgFile, string xmlStr)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlStr);
			xmlDoc.Save(userCfgFile);
		}
	}
}
