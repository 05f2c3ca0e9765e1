/*
 * Names three connection repository providers, numbered 0 to 2 in declaration order.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common {
    
    
    public enum ConnectionRepositoryProviderType {
        
        InMemory,
        
        SQLServer,
        
        XMLFile,
    }
}
