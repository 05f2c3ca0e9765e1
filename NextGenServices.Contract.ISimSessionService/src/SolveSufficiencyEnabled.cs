using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// Whether a simulation solves by itself as soon as it is sufficiently specified. The names
    /// are what ToString sends to clients.
    /// </summary>
    [DataContract(Name = "SolveSufficiencyEnabled", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/SolveSufficiencyEnabled")]
    public enum SolveSufficiencyEnabled
    {
        [EnumMember]
        On = 0,
        [EnumMember]
        Off = 1,
    }
}
