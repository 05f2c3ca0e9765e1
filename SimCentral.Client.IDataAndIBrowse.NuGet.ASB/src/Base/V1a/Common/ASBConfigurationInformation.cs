/*
 * Holds one set of configuration values as plain auto-properties with no logic, validation or
 * defaults.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common
{
    public class ASBConfigurationInformation
    {
        public string SolutionName { get; set; }

        public string Generator { get; set; }
        public string Prime { get; set; }
        public string HashAlgorithm { get; set; }
        public string InitializationVector { get; set; }
        public string SaltValue { get; set; }
        /// <summary>
        /// Like KeySize, this defaults to zero when never assigned, since nothing here sets an
        /// initial value.
        /// </summary>
        public int PasswordDerivationIterations { get; set; }
        public int KeySize { get; set; }
        public string EncryptedSharedSecret { get; set; }
        public string EncryptedCertificate { get; set; }

        /// <summary>
        /// Held as a string rather than a bool, so it is not converted or checked here.
        /// </summary>
        public string IsDefault { get; set; }
        public string SRNodeName { get; set; }
        public string PrimaryGlobalDiscovery { get; set; }
        public string SecondaryGlobalDiscovery { get; set; }
        public string PrimaryUniversalDiscovery { get; set; }
        public string SecondaryUniversalDiscovery { get; set; }
    }
}
