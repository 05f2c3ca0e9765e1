using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///     Defines a fault as a result of processing a command.  Allows the
    ///     command to signal an error to the client.
    /// </summary>
    [DataContract(Name = "CommandFault", 
        Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
    public class CommandFault
    {
        // detailed message of why the error occurred
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        ///     Identifies the origin of this fault.  For example this could
        ///     be the name of the calculation, some server entity, external
        ///     database call, etc.
        /// 
        ///     Do not make this too fine grained.  Too many client-side 
        ///     behaviors depend on it.  If need be, you can set the source for 
        ///     the command fault to something unique in code to catch a very
        ///     special fault from a very particular part of the code.
        /// </summary>
        [DataMember]
        public string Source { get; set; }
    }
}
