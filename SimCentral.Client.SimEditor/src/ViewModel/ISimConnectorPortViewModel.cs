using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A node's port drawn with a stub of a given length, which the connector attached to it starts from.
    /// </summary>
    internal interface ISimConnectorPortViewModel : IBasePortViewModel, IConnectorPort
    {
    }
}
