using System.IO;
using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///   Sent to the server to begin an export library reply.  It contains the
    ///   command status, name of the library (so the client can associate the
    ///   data stream output) and the data stream containing the library export
    ///   data.
    /// </summary>
    [DataContract(Name = "ExportLibraryMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ExportLibraryMsg")]
    public class ExportLibraryMsg : IResponse, IExtensibleDataObject
    {
        /// <summary>
        /// The enum names are wire values. A value added here cannot be read by older clients.
        /// </summary>
        [DataContract(Name = "ExportLibraryMsg.CmdStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ExportLibraryMsg")]
        public enum CmdStatus
        {
            [EnumMember]
            NoStatus,
            [EnumMember]
            Success
        }

        #region Data Members

        // Status of the export command
        [DataMemberAttribute]
        private CmdStatus commandStatus;

        // Name of the library
        [DataMemberAttribute]
        private string libName;

        #endregion

        /// <summary>
        ///   CommandStatus is the status of the sent command.
        /// </summary>
        public CmdStatus CommandStatus
        {
            // This defaults to NoStatus until the server sets it.
            get { return commandStatus; }
            set { commandStatus = value; }
        }

        /// <summary>
        ///   ExportStream is the MemoryStream used to export the export library file.
        /// </summary>
        public MemoryStream ExportStream
        {
            // The stream is serialized as a data member, so its contents are buffered in full
            // inside the message rather than streamed.
            get { return stream; }
            set { stream = value; }
        }
        /// <summary>
        /// This is declared after the properties but still serialized by its field name "stream".
        /// Member order on the wire follows the serializer's rules, not source order.
        /// </summary>
        [DataMember] 
        private MemoryStream stream;

        /// <summary>
        /// The name of the library to return
        /// </summary>
        public string LibName
        {
            get { return libName; }
            set { libName = value; }
        }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
    }
    #region Response message types

    #endregion
}
