/*
 * Two roles a connection can take; Consumer is zero, the default value.
 */
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common {
    
    
    public enum ConnectionRole {
        
        Consumer,
        
        Service,
    }
}
