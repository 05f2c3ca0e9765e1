using System.IO;
using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///   Sent to the server to begin an export simulation reply.  It contains the
    ///   command status, name of the simulation (so the client can associate the
    ///   data stream output) and the data stream containing the simulation
    ///   export data.
    /// </summary>
    [DataContract(Name = "ExportSimulationMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ExportSimulationMsg")]
    public class ExportSimulationMsg : IResponse, IExtensibleDataObject
    {
        [DataMember]
        private CmdStatus commandStatus;
        [DataMember]
        private string simName;
        [DataMember]
        private MemoryStream stream;

        /// <summary>
        ///  Shows the error status of the command.
        /// </summary>
        public CmdStatus CommandStatus
        {
            // This defaults to NoStatus until the server sets it.
            get { return commandStatus; }
            set { commandStatus = value; }
        }

        /// <summary>
        /// The memory stream of the data to send to the client.
        /// </summary>
        public MemoryStream ExportStream
        {
            // The MemoryStream is carried whole inside the message, so the full export is held in
            // memory on both sides.
            get { return stream; }
            set { stream = value; }
        }

        /// <summary>
        /// Sets and returns the path and name of the simulation to be exported.
        /// </summary>
        public string SimName
        {
            // On the wire this is the field "simName". Renaming the field changes the contract.
            get { return simName; }
            set { simName = value; }
        }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108

        /// <summary>
        /// The enum names are wire values. TooLarge exists only here among the export status enums,
        /// so clients must handle it separately from the other exports.
        /// </summary>
        [DataContract(Name = "ExportSimulationMsg.CmdStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ExportSimulationMsg")]
        public enum CmdStatus { 
            [EnumMember]
            NoStatus,
            [EnumMember]
            Success, 
            [EnumMember]
            TooLarge
        };

        #region Response message types

        #endregion
    }
}
