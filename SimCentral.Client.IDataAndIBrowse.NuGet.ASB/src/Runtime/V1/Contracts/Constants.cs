/*
 * Holds one compile-time revision number for these runtime contracts.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts {
    public static class Constants {
        /// <summary>
        /// Callers compile this const value into their own code, so changing it requires rebuilding
        /// them.
        /// </summary>
        public const int ContractRevision = 1;
    }
}
