using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Common
{
    /// <summary>
    /// The V2 connection operations with plain parameters and out values.
    /// </summary>
    public interface IArchestrAServiceProxy
    {
        ArchestrAResult Connect(Guid connectionId, PublicKey consumerPublicKey, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime);

        void Close();

        Guid ConnectionId { get; }
    }
}
