using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common
{
    /// <summary>
    /// A collection of data that is associated with an event.
    /// </summary>
    public class VariantValueCollection : ObservableCollection<VariantValue>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public VariantValueCollection()
        {
        }
    }
}
