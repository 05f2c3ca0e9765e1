using System;
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// The private fields below are the data members, so their names are the wire names.
    /// </summary>
    [DataContract(Name = "LoadHelpMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/LoadHelpMsg")]
    public class LoadHelpMsg : IResponse, IExtensibleDataObject
    {
        [DataContract(Name = "LoadHelpMsg.CmdStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/LoadHelpMsg")]
        public enum CmdStatus
        {
            [EnumMember]
            NoStatus,
            [EnumMember]
            Success
        };

        [DataMemberAttribute]
        private CmdStatus commandStatus;

        [DataMemberAttribute]
        private string libraryName;

        [DataMemberAttribute]
        private string modelName;

        [DataMemberAttribute]
        private int version;

        /// <summary>
        /// The help file travels as a byte array inside the message, so its full size is held in
        /// memory. It is null when there is no content.
        /// </summary>
        [DataMemberAttribute]
        private byte[] helpContent;

        [DataMemberAttribute]
        private string fileName;

        /// <summary>
        /// Shows the error status of the command.
        /// </summary>
        public CmdStatus CommandStatus
        {
            get { return commandStatus; }
            set { commandStatus = value; }
        }

        /// <summary>
        /// The help FileContents
        /// </summary>
        public byte[] Content
        {
            get { return helpContent; }
            set { helpContent = value; }
        }

        /// <summary>
        /// GetSet the library name of the help
        /// </summary>
        public string LibraryName
        {
            get { return libraryName; }
            set { libraryName = value; }
        }

        /// <summary>
        /// Gets/Sets the Model name  of the help file
        /// </summary>
        public string ModelName
        {
            get { return modelName; }
            set { modelName = value; }
        }

        /// <summary>
        /// Gets/Sets the Version No of the help file
        /// </summary>
        public int Version
        {
            // The version is 0 when it is not set.
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets/Sets the file Name of the help file
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
   
        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108

        #region Response message types
        #endregion
    }
}
