using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// The base of a V3 ArchestrA service: it answers the IArchestrAService connection operations
    /// through Connection and keeps the connection of the request being served.
    /// </summary>
    /// <typeparam name="TContract">The service contract.</typeparam>
    /// <typeparam name="TConcrete">The implementing class.</typeparam>
    public abstract class ArchestrAServiceImplementationBase<TContract, TConcrete> : IArchestrAService
        where TConcrete : class, TContract
    {
        /// <summary>
        /// The connection of the last valid request this instance served.
        /// </summary>
        public Guid ConnectionId { get; set; }

        public ConnectResponse Connect(ConnectRequest request)
        {
            return Connection.Connect(request);
        }

        public AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request)
        {
            return Connection.AuthenticateMe(request);
        }

        public RenewResponse Renew(RenewRequest request)
        {
            return Connection.Renew(request);
        }

        public GetStatusItemsResponse GetStatusItems(GetStatusItemsRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            var response = new GetStatusItemsResponse(result);
            if (request.IsValidRequest())
            {
                response.Items = this.GetStatusItems();
                response.Sign(request.MessageInformation.ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }

            return response;
        }

        public GetStatusResponse GetStatus(GetStatusRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            var response = new GetStatusResponse(result);
            if (request.IsValidRequest())
            {
                response.Items = this.GetStatus(request.ItemsToReturn);
                response.Sign(request.MessageInformation.ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }

            return response;
        }

        public void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request)
        {
            Connection.UpdateSystemAuthenticationConfiguration(request);
        }

        public void Disconnect(DisconnectRequest request)
        {
            Connection.Disconnect(request);
        }

        /// <summary>
        /// The status items a derived service reports; none here.
        /// </summary>
        protected virtual StringCollection GetStatusItems()
        {
            return new StringCollection();
        }

        /// <summary>
        /// The values of the requested status items; none here.
        /// </summary>
        protected virtual NamedValueCollection GetStatus(StringCollection itemsToReturn)
        {
            return new NamedValueCollection();
        }
    }

    /// <summary>
    /// Validation and signing of V3 messages through the connection they name.
    /// </summary>
    public static class ConnectedMessageExtensions
    {
        public static bool IsValidRequest(this ConnectedRequest request)
        {
            return Connection.IsValidRequest(request);
        }

        public static void Sign(this ConnectedRequest message, Guid connectionId)
        {
            Connection.Sign(message, connectionId);
        }
    }
}
