/*
 * Observable list of WriteValue entries sent as the Values body member of each write request.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts {
    
    
    public class WriteValueCollection : System.Collections.ObjectModel.ObservableCollection<WriteValue> {
        
        public WriteValueCollection() {
        }
    }
}
