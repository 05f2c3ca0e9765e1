using SimCentral.Client.IUIServices;
using System.Windows;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Specific contract for the Table View extending the IPaneLayoutView
    /// </summary>
    public interface ITableView : IPaneLayoutView
    {
        /// <summary>
        /// Gets or sets the visibility loaded based on the ControlVisibilitySettings
        /// </summary>
        Visibility TableViewVisibility { get; set; }
    }
}
