using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    ///     Defines a group of faults as a result of processing a command.
    /// </summary>
    [DataContract(Name = "GroupCommandFault", 
        Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.1/GroupCommandFault")]
    public class GroupCommandFault
    {
        // the individual faults that occurred
        [DataMember]
        public CommandFault[] Faults { get; set; }
    }
}
