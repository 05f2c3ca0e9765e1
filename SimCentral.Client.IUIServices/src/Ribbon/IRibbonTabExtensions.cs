/*
 * Metadata views for MEF exports. Each carries only an Order, which is used to sort exports before
 * they are added.
 */
using Infragistics.Windows.Ribbon;

namespace SimCentral.Client.IUIServices.Ribbon
{
    public interface IApplicationMenuExtensionMetadata
    {
        int Order { get; }
    }

    public interface IGroupExtensionMetadata
    {
        int Order { get; }
    }
    
    public interface ITabExtensionMetadata
    {
        int Order { get; }
    }
}
