using System.Xml.Serialization;

namespace TDMAccess
{
    /// <summary>
    /// Where the remote TDM server runs. With no channel set, every access is local. The file
    /// named by the TDM.xml RemoteXMLPath entry deserializes into this class; an instance made
    /// that way becomes the one getInstance returns.
    /// </summary>
    [XmlRoot("RemoteChannel")]
    public class RemoteChannel
    {
        private static RemoteChannel _instance;

        public RemoteChannel()
        {
            _instance = this;
        }

        public static RemoteChannel getInstance()
        {
            if (_instance == null)
                new RemoteChannel();
            return _instance;
        }

        /// <summary>Channel kind, for example "tcp"; null when the server is not remote.</summary>
        public string CHANNEL { get; set; }

        public string SERVER { get; set; }

        public int PORT { get; set; }
    }
}
