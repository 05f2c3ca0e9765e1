using SimCentral.Client.ViewModel.Grid;
using SimCentral.Client.ViewModel.Interfaces;
using System;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Common Interface for all the Table Action View Model (i.e ModelGridActionViewModel and ParameterGridActionViewModel)
    /// </summary>
    public interface ITableActionViewModel : IGridActionViewModel, IDisposable
    {
        /// <summary>
        /// Represents the Service used for reordering the models as per user interactions
        /// </summary>
        IReorderService ReorderService { get; }

        /// <summary>
        /// Window Level and Pane level command which intercepts with the respective custom dialog box for the Add operation
        /// then executes the underlying Add command
        /// </summary>
        ICommand AddCommand { get; }

        /// <summary>
        /// Window Level and Pane level command which intercepts with the respective custom dialog box for the Add operation
        /// then executes the underlying Delete command
        /// </summary>
        ICommand DeleteCommand { get; }

        /// <summary>
        /// Tooltip used when hovering over the Delete icon provided in the window level command
        /// </summary>
        string DeleteTooltip { get; }

        /// <summary>
        /// Tooltip used when hovering over the Add icon provided in the window level command
        /// </summary>
        string AddTooltip { get; }
    }
}
