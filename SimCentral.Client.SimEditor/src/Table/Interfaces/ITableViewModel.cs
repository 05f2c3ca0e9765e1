using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// The Interface is inherited by the ModelTableViewModel and ParameterTableViewModel
    /// This contains the Processed Data which would be used by UI for displaying
    /// </summary>
    public interface ITableViewModel : IDisposable, IExportToFileContext, IGridViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// The model for the view
        /// </summary>
        ITable Table { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the view is in view mode.
        /// At app level aggregate the views state.
        /// </summary>
        bool IsViewMode { get; }

        /// <summary>
        /// List of formatted processed headers for the Grid. It is reflection of Table Variables and Parameters.
        /// </summary>
        IList<IHeaderViewModel> TableVariableParamCollection { get; }

        /// <summary>
        /// List of Models those will be shown in the grid when Models is clicked from Toggle Grid button.
        /// </summary>
        IList<IHeaderViewModel> TableModelCollection { get; }

        /// <summary>
        /// Gets or sets SelectedTable's Model Item which will be enumerated to launch the Multi-edit dialog box.
        /// </summary>
        IEnumerable<IHeaderViewModel> SelectedHeaderModels { get; }

        /// <summary>
        /// Gets or sets SelectedTable's Variable Item which will be enumerated to launch the Multi-edit dialog box.
        /// </summary>
        IEnumerable<IHeaderViewModel> SelectedHeaderVariables { get; }

        /// <summary>
        /// Method to set selected items from window or pane.
        /// </summary>
        /// <param name="itemType">Item Model or VariableParameter</param>
        /// <param name="selectedRecords">Selected items list.</param>
        void SetSelectedItems(CommonConstants.TableItemType itemType, IEnumerable<IHeaderViewModel> selectedRecords);

        /// <summary>
        /// List of columns to exclude in Excel report
        /// </summary>
        string ExcludedVariablesParametersForExcelReport { get; set; }

        /// <summary>
        ///  A command for a view mode and edit mode toggling
        /// </summary>
        ICommand ToggleViewModeCommand { get; }

        /// <summary>
        /// Returns Tables status to oslisten.
        /// </summary>
        JObject ItemStatus { get; }

        /// <summary>
        /// Gets the title of the pane 
        /// </summary>
        new string Title { get; set; }
    }
}
