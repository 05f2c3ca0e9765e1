/*
 * Two connection roles, Consumer (0) and Service (1), and no others.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common {
    
    
    public enum ConnectionRole {
        
        Consumer,
        
        Service,
    }
}
