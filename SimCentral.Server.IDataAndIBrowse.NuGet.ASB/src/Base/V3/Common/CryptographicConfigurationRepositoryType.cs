/*
 * Four repository kinds for cryptographic configuration; ASBFrameworkRegistry is zero, the default
 * value.
 */
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common {
    
    
    public enum CryptographicConfigurationRepositoryType {
        
        ASBFrameworkRegistry,
        
        XmlFile,
        
        SqlServer,
        
        Custom,
    }
}
