using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    /// <summary>
    /// What the consumer keeps about one of its connections: its trust, when it was made and for
    /// how long, the cryptographic configuration it uses, its Diffie-Hellman keys and the number of
    /// its last message.
    /// </summary>
    [Serializable]
    public class ConnectionData
    {
        public Guid Id { get; set; }

        public ProxyTrustLevel Trust { get; set; }

        public DateTime TimeCreated { get; set; }

        public TimeSpan ConnectionLifetimeTimeSpan { get; set; }

        public string CryptographicConfigurationName { get; set; }

        public byte[] PrivateKey { get; set; }

        public byte[] LocalPublicKey { get; set; }

        public byte[] ConnectionKey { get; set; }

        public ulong MessageNumber { get; set; }
    }
}
