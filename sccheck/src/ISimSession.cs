namespace sccheck
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9", ConfigurationName = "SimSessionService.ISimSession")]
    public interface ISimSession
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/Ping", ReplyAction = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/PingResponse")]
        string Ping(string p);
    }
}
