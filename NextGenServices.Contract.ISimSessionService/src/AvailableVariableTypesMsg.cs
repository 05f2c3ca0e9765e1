using System.Collections.Generic;
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// The Name and Namespace together identify this contract on the wire. Changing either,
    /// including the version segment, breaks existing clients.
    /// </summary>
    [DataContract(Name = "AvailableVariableTypesMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.23/AvailableVariableTypesMsg")]
    public class AvailableVariableTypesMsg : IResponse, IExtensibleDataObject
    {
        #region Public Properties
        
        /// <summary>
        /// Gets the Details
        /// </summary>
        [DataMemberAttribute]
        public List<VariableTypeMsg> VariableTypes
        {
            // Only the serializer sets this property, so variable types are added to the list held in the
            // field rather than replacing it.
            get { return variableTypes; }
            private set { variableTypes = value; }
        }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// This field starts empty, so on a locally built instance VariableTypes is
        /// never null.
        /// </summary>
        private List<VariableTypeMsg> variableTypes = new List<VariableTypeMsg>();

        #endregion Private Fields
    }
}
