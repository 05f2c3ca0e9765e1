/*
 * Response message for copying a simulation: it reports whether a new simulation was created and
 * whether an old one was found, each paired with a status from the nested enum. The private fields
 * are the serialized members, so their names are the wire names, and the properties only wrap
 * them. ExtensionData keeps incoming members this contract does not recognise, so they are written
 * back on reserialization.
 */
using System.Runtime.Serialization;
namespace NextGenServices.Contract.ISimSessionService.Messages
{
    [DataContract(Name = "CopySimulationMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/CopySimulationMsg")]
    public class CopySimulationMsg : IResponse, IExtensibleDataObject
    {
        #region includes

        /// <summary>
        /// The enum has its own contract name and namespace, and each value goes on the wire by its
        /// member name. Renaming a member therefore changes the contract.
        /// </summary>
        [DataContract(Name = "CopySimulationMsg.SimStatus", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/CopySimulationMsg")]
        public enum SimStatus
        {
            [EnumMember]
            NoStatus,
            [EnumMember]
            Invalid,
            [EnumMember]
            Locked,
            [EnumMember]
            SimFound,
            [EnumMember]
            SimCopied,
            [EnumMember]
            SimNotFound,
            [EnumMember]
            SimExists,
            [EnumMember]
            MissingSim
        }
        #endregion

        [DataMemberAttribute]
        private bool newSimCreated;

        /// <summary>
        /// When a status is never set it stays NoStatus, the enum's first value (zero).
        /// </summary>
        [DataMemberAttribute]
        private SimStatus newSimStatus;

        [DataMemberAttribute]
        private bool oldSimFound;

        [DataMemberAttribute]
        private SimStatus oldSimStatus;

        #region Public properties

        public bool NewSimCreated
        {
            get { return newSimCreated; }
            set { newSimCreated = value; }
        }

        public SimStatus NewSimStatus
        {
            get { return newSimStatus; }
            set { newSimStatus = value; }
        }

        public bool OldSimFound
        {
            get { return oldSimFound; }
            set { oldSimFound = value; }
        }

        public SimStatus OldSimStatus
        {
            get { return oldSimStatus; }
            set { oldSimStatus = value; }
        }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
        #endregion
    }

}
