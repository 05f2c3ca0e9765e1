/*
 * Declares the version-2 SOAP message contracts: an empty base message, a connected request and
 * response pair, and wrapped requests and responses for connecting, authenticating, renewing,
 * updating authentication configuration and disconnecting. Every type is a member-less marker
 * whose place in the hierarchy and wrapper name set the message shape.
 */
using System.ServiceModel;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data
{
    [MessageContract]
    public class ServiceMessage
    {
    }

    /// <summary>
    /// A message on an open connection; Connection.Sign stamps it with its ConnectionValidator.
    /// </summary>
    [MessageContract]
    public class ConnectedRequest : ServiceMessage
    {
    }

    /// <summary>
    /// Deriving from ConnectedRequest means every response is itself a ConnectedRequest, so
    /// whatever marks a request also reaches responses.
    /// </summary>
    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
    }

    /// <summary>
    /// ConnectRequest derives straight from ServiceMessage, so it is not a ConnectedRequest;
    /// IsWrapped puts the body inside a ConnectRequest element in the messages namespace.
    /// </summary>
    [MessageContract(WrapperName = "ConnectRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class ConnectRequest : ServiceMessage
    {
    }

    /// <summary>
    /// The response for a connection is a ConnectedResponse even though its request is not a
    /// ConnectedRequest.
    /// </summary>
    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
    }

    [MessageContract(WrapperName = "AuthenticateMeRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class AuthenticateMeRequest : ConnectedRequest
    {
    }

    [MessageContract(WrapperName = "RenewRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class RenewRequest : ConnectedRequest
    {
    }

    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
    }

    /// <summary>
    /// The wire element is UpdateSystemAuthenticationConfiguration without the Request suffix;
    /// renaming the class does not change it.
    /// </summary>
    [MessageContract(WrapperName = "UpdateSystemAuthenticationConfiguration", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
    }

    [MessageContract(WrapperName = "DisconnectRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class DisconnectRequest : ConnectedRequest
    {
    }
}
