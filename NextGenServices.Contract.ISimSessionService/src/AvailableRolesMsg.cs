using System.Collections.Generic;
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// The Name and Namespace together identify this contract on the wire. Changing either,
    /// including the version segment, breaks clients generated against the current contract.
    /// </summary>
    [DataContract(Name = "AvailableRolesMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.33/AvailableRolesMsg")]
    public class AvailableRolesMsg : IResponse, IExtensibleDataObject
    {
        #region Public Properties
        
        /// <summary>
        /// Gets the Details
        /// </summary>
        [DataMemberAttribute]
        public List<RoleMsg> Roles
        {
            // Only the serializer sets this property, so callers fill the list held in the field instead of
            // replacing it.
            get { return roleDetails; }
            private set { roleDetails = value; }
        }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// This field starts empty, so on a locally built instance Roles is never
        /// null.
        /// </summary>
        private List<RoleMsg> roleDetails = new List<RoleMsg>();

        #endregion Private Fields
    }
}
