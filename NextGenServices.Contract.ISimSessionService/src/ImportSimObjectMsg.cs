using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///     Returns the status after attempting to import a SimObject.
    /// </summary>
    [DataContract(Name = "ImportSimObjectMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ImportSimObjectMsg")]
    public class ImportSimObjectMsg : IResponse, IExtensibleDataObject
    {
        [DataContract(Name = "ImportSimObjectMsg.CmdStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ImportSimObjectMsg")]
        public enum CmdStatus
        {
            /// <summary>
            /// The enum names are wire values. A value added here cannot be read by older clients.
            /// </summary>
            [EnumMember]
            NoStatus,
            [EnumMember]
            Success
        };

        #region Data Members

        // Command status from the import command
        [DataMember]
        public CmdStatus CommandStatus { get; set; }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
        #endregion
    }
}
