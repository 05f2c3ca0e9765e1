using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// The mode a simulation runs in. The server indexes per-mode arrays with the value, so the
    /// values are 0 to 2 and there are no others; the names are what ToString sends to clients.
    /// </summary>
    [DataContract(Name = "SimulationMode", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/SimulationMode")]
    public enum SimulationMode
    {
        [EnumMember]
        Process = 0,
        [EnumMember]
        FluidFlow = 1,
        [EnumMember]
        Dynamics = 2,
    }
}
