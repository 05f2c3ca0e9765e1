using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///     Returns the status after attempting to import a library.
    /// </summary>
    [DataContract(Name = "ImportLibraryMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ImportLibraryMsg")]
    public class ImportLibraryMsg : IResponse, IExtensibleDataObject
    {
        #region Inner Classes

        /// <summary>
        ///     The various import library status/types that precede the msg.
        /// </summary>
        [DataContract(Name = "ImportLibraryMsg.ImpStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/ImportLibraryMsg")]
        public enum ImpStatus 
        { 
            /// <summary>
            /// The enum names are wire values. This enum mirrors ImportSimulationMsg.ImpStatus, but
            /// the two are distinct types in separate namespaces.
            /// </summary>
            [EnumMember]
            NoStatus, 
            [EnumMember]
            Invalid, 
            [EnumMember]
            Locked, 
            [EnumMember]
            FileImported 
        };

        #endregion

        #region Data Members

        // Command status from the import command
        [DataMemberAttribute]
        private ImpStatus importStatus;

        // Imported library name
        [DataMemberAttribute]
        private string name;
        #endregion

        /// <summary>
        /// The name of the imported library
        /// </summary>
        public string Name
        {
            // On the wire this is the field "name". It is null when nothing was assigned.
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        ///     The status of the import.
        /// </summary>
        public ImpStatus ImportStatus
        {
            // This defaults to NoStatus until the server sets it.
            get { return importStatus; }
            set { importStatus = value; }
        }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
    }
}
