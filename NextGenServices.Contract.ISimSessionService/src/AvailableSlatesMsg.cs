using System.Collections.Generic;
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// The Name and Namespace together identify this contract on the wire. Changing either,
    /// including the version segment, breaks existing clients.
    /// </summary>
    [DataContract(Name = "AvailableSlatesMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.23/AvailableSlatesMsg")]
    public class AvailableSlatesMsg : IResponse, IExtensibleDataObject
    {
        #region Public Properties
        
        /// <summary>
        /// Gets the Details
        /// </summary>
        [DataMemberAttribute]
        public List<SlateMsg> Slates
        {
            // Only the serializer sets this property, so slates are added to the list held in the field
            // rather than replacing it.
            get { return slateDetails; }
            private set { slateDetails = value; }
        }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// This field starts empty, so on a locally built instance Slates is never
        /// null.
        /// </summary>
        private List<SlateMsg> slateDetails = new List<SlateMsg>();

        #endregion Private Fields
    }
}
