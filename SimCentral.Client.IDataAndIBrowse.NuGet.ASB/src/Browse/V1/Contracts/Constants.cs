/*
 * Holds the browse contract's revision as an integer constant.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts {
    
    
    public static class Constants {
        
        public const int ContractRevision = 2;
    }
}
