using System.ServiceModel;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts
{
    /// <summary>
    /// The base of every request and response message of the IData and IBrowse V1/V2 services.
    /// </summary>
    [MessageContract]
    public class ServiceMessage
    {
    }

    /// <summary>
    /// A response on an open connection, carrying the result of the call.
    /// </summary>
    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
        [MessageBodyMember(Order = 01)]
        public ArchestrAResult Result;

        public ConnectedResponse()
        {
        }

        public ConnectedResponse(ArchestrAResult result)
        {
            this.Result = result;
        }
    }
}
