/*
 * Exposes a fixed revision number for the V2 browse contracts.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts {
    
    
    public static class Constants {
        
        /// <summary>
        /// Being const, this value is compiled into any assembly that references it.
        /// </summary>
        public const int ContractRevision = 1;
    }
}
