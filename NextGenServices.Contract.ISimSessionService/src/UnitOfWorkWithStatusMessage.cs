/*
 * Bundles a StatusMsg with a UnitOfWorkMsg. The DataContract gives no name or namespace, so the
 * class name and a default namespace built from the CLR namespace are used. Without
 * IExtensibleDataObject, unknown members are dropped when a message is read.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Runtime.Serialization;

    [DataContractAttribute()]
    public class UnitOfWorkWithStatusMessage {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StatusMsg CommandStatus {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UnitOfWorkMsg UnitOfWorkMessage {
            get;
            set;
        }
    }
}
