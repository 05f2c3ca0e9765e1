/*
 * Reports a command's state as a State value together with a history string. The State enum
 * defines seven contract values from CmdNotFound to Aborted, plus a set of extra names that all
 * equal Success. Testing a value against any of those names is therefore the same comparison as
 * testing it against Success.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "StatusMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/StatusMsg")]
    public class StatusMsg : IResponse, System.Runtime.Serialization.IExtensibleDataObject {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string History {
            get;
            set;
        }
        
        /// <summary>
        /// CmdNotFound is the zero value, so an unset or omitted status reads as CmdNotFound rather
        /// than Created.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public State Status {
            get;
            set;
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
        
        [DataContract(Name="StatusMsg.State", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/StatusMsg")]
        public enum State {
            [System.Runtime.Serialization.EnumMemberAttribute()]
            CmdNotFound = 0,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Created = 1,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Queued = 2,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Working = 3,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Error = 4,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Success = 5,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Aborted = 6,

            // The test API's names (049) for the state of a request that has succeeded; not part of
            // the contract (no EnumMember), so they are never sent.
            Completed = Success,
            COMPLETED = Success,
            OK = Success,
            Executed = Success,
            Finished = Success,
            Finished_Ok = Success,
            SUCCESS = Success,
            ACTION_SUCCESS = Success,
            StateSuccess = Success,
            Applied = Success,
            DirectAccess = Success,
            Output = Success,
            /// <summary>
            /// Every alias, this one included, has the value 5, so a switch over State cannot have
            /// separate cases for Success and an alias; C# rejects the duplicate case labels.
            /// </summary>
            Running = Success,
        }
    }
}
