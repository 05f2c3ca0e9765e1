/*
 * Three proxy trust levels ordered None, Partial, Full, numbered 0 to 2.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common {
    
    
    public enum ProxyTrustLevel {
        
        None,
        
        Partial,
        
        Full,
    }
}
