namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System;
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "ServerInfoMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/ServerInfoMsg")]
    public class ServerInfoMsg : System.Runtime.Serialization.IExtensibleDataObject {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly int processId;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly int sessionId;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly int threadId;
        
        /// <summary>
        /// The serializer builds received instances without running initializers or the
        /// constructor, so on the receiving side this value comes from the message and is 0 if the
        /// member is missing.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly int simId = -1;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly string version = "0.0.0.1";

        public ServerInfoMsg(int id) {
            this.sessionId = id;
            this.processId = System.Diagnostics.Process.GetCurrentProcess().Id;
            // Taken on the thread that calls the constructor, so building the message on another
            // thread records that thread instead.
            this.threadId = Environment.CurrentManagedThreadId;
        }

        public int NextGenSimId {
            get {
                return this.simId;
            }
        }
        
        public int ProcessId {
            get {
                return this.processId;
            }
        }
        
        public int SessionId {
            get {
                return this.sessionId;
            }
        }
        
        public int ThreadId {
            get {
                return this.threadId;
            }
        }
        
        public string Version {
            get {
                return this.version;
            }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
