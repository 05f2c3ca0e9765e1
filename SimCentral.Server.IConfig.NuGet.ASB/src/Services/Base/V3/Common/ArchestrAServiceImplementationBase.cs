using System;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Server.IConfig.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// The base of an IConfig service: it answers the IArchestrAService connection operations
    /// through SystemAuthentication and keeps the connection of the request being served.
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
            return SystemAuthentication.Connect(request);
        }

        public AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request)
        {
            return SystemAuthentication.AuthenticateMe(request);
        }

        public RenewResponse Renew(RenewRequest request)
        {
            return SystemAuthentication.Renew(request);
        }

        public GetStatusItemsResponse GetStatusItems(GetStatusItemsRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            var response = new GetStatusItemsResponse(result);
            if (SystemAuthentication.IsValidRequest(request))
            {
                response.Items = this.GetStatusItems();
                SystemAuthentication.Sign(response, request.MessageInformation.ConnectionId);
            }
            else
            {
                result.AddErrorMessage(SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }

            return response;
        }

        public GetStatusResponse GetStatus(GetStatusRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            var response = new GetStatusResponse(result);
            if (SystemAuthentication.IsValidRequest(request))
            {
                response.Items = this.GetStatus(request.ItemsToReturn);
                SystemAuthentication.Sign(response, request.MessageInformation.ConnectionId);
            }
            else
            {
                result.AddErrorMessage(SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }

            return response;
        }

        public void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request)
        {
        }

        public void Disconnect(DisconnectRequest request)
        {
            SystemAuthentication.Disconnect(request);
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
}
