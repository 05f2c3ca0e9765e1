/*
 * Holds process-wide ASB options as static auto-properties that any caller can read or change at
 * any time, and a change is seen by every reader. Flags start false, names and the certificate
 * locator start empty, and certificate lookup defaults to subject name.
 */
using System.Security.Cryptography.X509Certificates;

namespace SimCentral.Server.IConfig.NuGet.ASB.Common
{
    /// <summary>
    /// Process-wide ASB settings shared by the SOAP layer; each starts at its default and may be
    /// set by the host.
    /// </summary>
    public static class ApplicationSettings
    {
        public static bool CollectStackTracesInResult { get; set; }

        public static bool EnableForceTrace { get; set; }

        public static string TraceEventLogName { get; set; } = string.Empty;

        public static string TraceEventLogSourceName { get; set; } = string.Empty;

        public static string TraceEventFileName { get; set; } = string.Empty;

        public static bool ValidateAssemblySignature { get; set; }

        public static bool ValidateAssemblyEvidence { get; set; }

        public static string CertificateLocator { get; set; } = string.Empty;

        public static bool EnableTLS { get; set; }

        public static X509FindType CertificateFindType { get; set; } = X509FindType.FindBySubjectName;

        /// <summary>
        /// Store location and store name are kept as enum names in strings, LocalMachine and My, so
        /// a reader must parse them back into StoreLocation and StoreName.
        /// </summary>
        public static string CertificateStoreLocation { get; set; } = StoreLocation.LocalMachine.ToString();

        public static string CertificateStoreName { get; set; } = StoreName.My.ToString();
    }
}
