using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// What a help file belongs to. The names are wire values (the proxy's copy carries the same
    /// contract).
    /// </summary>
    [DataContract(Name = "HelpType", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/HelpType")]
    public enum HelpType
    {
        [EnumMember]
        Model = 0,
        [EnumMember]
        Library = 1,
    }
}
