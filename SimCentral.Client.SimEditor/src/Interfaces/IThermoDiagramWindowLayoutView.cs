using SimCentral.Client.IUIServices;
using System.Windows;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Layout view for thermo diagram windows.
    /// </summary>
    public interface IThermoDiagramWindowLayoutView : IPaneLayoutView
    {
        /// <summary>
        /// Gets or sets the Thermo Diagram view visibility 
        /// </summary>
        Visibility ThermoDiagramViewVisibility { get; set; }
    }
}
