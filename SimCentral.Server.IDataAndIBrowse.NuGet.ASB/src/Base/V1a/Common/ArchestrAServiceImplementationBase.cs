using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common
{
    /// <summary>
    /// The base of a V1/V2 ArchestrA service: it answers the connection operations through
    /// Connection and keeps the connection of the request being served.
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

        public void AuthenticateMe(AuthenticateMeRequest request)
        {
            Connection.AuthenticateMe(request);
        }

        public RenewResponse Renew(RenewRequest request)
        {
            return Connection.Renew(request);
        }

        public void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request)
        {
        }

        public void Disconnect(DisconnectRequest request)
        {
            Connection.Disconnect(request);
        }

        /// <summary>
        /// Keeping a connection alive needs nothing here: connections stay open until closed.
        /// </summary>
        public virtual void KeepAlive(KeepAliveRequest request)
        {
        }
    }
}
