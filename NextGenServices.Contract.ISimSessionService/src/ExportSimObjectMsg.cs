using System.IO;
using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///   Sent to the server to begin an export simobject.  It contains the
    ///   command status, name of the simobject (so the client can associate
    ///   the data stream output) and the data stream containing the simulation
    ///   export data.
    /// </summary>
    [DataContract(Name = "ExportSimObjectMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ExportSimObjectMsg")]
    public class ExportSimObjectMsg : IResponse, IExtensibleDataObject
    {
        #region Inner Classes

        /// <summary>
        /// The enum names are wire values. A value added here cannot be read by older clients.
        /// </summary>
        [DataContract(Name = "ExportSimObjectMsg.CmdStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ExportSimObjectMsg")]
        public enum CmdStatus 
        { 
            [EnumMember]
            NoStatus, 
            [EnumMember]
            Success 
        };

        #endregion

        #region Data Members

        // Status of the export command
        [DataMemberAttribute]
        public CmdStatus CommandStatus { get; set; }

        /// <summary>
        ///   ExportStream is the MemoryStream used to export the sim object.
        /// </summary>
        [DataMember] 
        public MemoryStream ExportStream { get; set; }

        #endregion

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
    }

    #region Response message types

    #endregion
}
