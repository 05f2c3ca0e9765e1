/*
 * VariantValue list that raises change notifications when items are added, removed or replaced.
 */
using System.Collections.ObjectModel;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common
{
    public class VariantValueCollection : ObservableCollection<VariantValue>
    {
        public VariantValueCollection() : base()
        {
            // No implementation required.
        }
    }
}
