using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A port that a model's node shows for one of the model's ports.
    /// </summary>
    internal class SimPortViewModel : BasePortViewModel
    {
        public SimPortViewModel(IPortInstance port, INode node)
            : base(port, node)
        {
        }
    }
}
