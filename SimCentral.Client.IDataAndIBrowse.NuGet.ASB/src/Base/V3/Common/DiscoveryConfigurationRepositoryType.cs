/*
 * Three discovery configuration repository types, numbered 0 to 2, with no Custom member.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common {
    
    
    public enum DiscoveryConfigurationRepositoryType {
        
        ASBFramework,
        
        XmlFile,
        
        SqlServer,
    }
}
