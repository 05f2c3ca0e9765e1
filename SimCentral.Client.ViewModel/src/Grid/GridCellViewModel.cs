/*
 * Represents one grid cell and keeps its selection, highlight and paste state in step with the
 * owning grid view model. The constructor subscribes to the grid's PropertyChanged, and selection
 * changes there re-raise IsHighlighted and IsSelected so bindings re-read them. The grid's event
 * holds a reference to the cell until Dispose removes the handler. Row and column can be shifted
 * one step at a time, after which SetAutomationDetails rebuilds the automation id and status from
 * the new position. The paste command, tooltip and header are forwarded from the grid's action
 * view model.
 */
namespace SimCentral.Client.ViewModel.Grid
{
#region Namespaces
using System;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities.NotificationObjects;
using Newtonsoft.Json.Linq;
#endregion

    public class GridCellViewModel : NotificationObjectMapper, ICellViewModel, IDisposable
        {
            #region Constructors

            protected GridCellViewModel(IGridViewModel gridViewmodel, bool isPasteSupported = true)
            {
                this.gridViewmodel = gridViewmodel;
                this.isPasteSupported = isPasteSupported;

                this.gridViewmodel.PropertyChanged += this.GridViewmodelPropertyChanged;
            }

            private void GridViewmodelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // A null or empty property name means every property may have changed, so it is
                // handled like a selection change.
                if (string.IsNullOrEmpty(e.PropertyName) ||
                    e.PropertyName.Equals("SelectedHeaderModels", System.StringComparison.Ordinal) ||
                    e.PropertyName.Equals("SelectedHeaderVariables", System.StringComparison.Ordinal) ||
                    e.PropertyName.Equals("SelectedItems", System.StringComparison.Ordinal))
                {
                    this.OnPropertyChanged("IsHighlighted");
                    // IsSelected is raised as well, even though its value is a stored field and
                    // does not depend on the grid.
                    this.OnPropertyChanged("IsSelected");
                }
            }

            public virtual void Dispose()
            {
                this.gridViewmodel.PropertyChanged -= this.GridViewmodelPropertyChanged;
            }

            #endregion

            #region Properties

            public virtual int Row
            {
                get { return this.row; }
            }

            public virtual int Column
            {
                get
                {
                    return this.column;
                }
            }

            public virtual string Value { get; set; }

            public virtual string Tooltip { get; set; }

            public virtual string AutomationId
            {
                get { return this.automationId; }
            }

            public virtual JObject ItemStatus
            {
                get { return this.itemStatus; }
            }

            public virtual bool IsSelected
            {
                get
                {
                    return this.isSelected;
                }

                set
                {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }

            public virtual bool IsHighlighted
            {
                get
                {
                    // A cell is highlighted when any selected item shares its row or its column.
                    // Example: with a selected item at (2,3), cells (2,0) and (0,3) are both
                    // highlighted.
                    return this.gridViewmodel.SelectedItems.Any(item => item.Row == this.Row || item.Column == this.Column);
                }
            }

            public bool IsRowHighlighted { get; set; }

            #endregion

            #region Public Methods

            /// <summary>
            /// These shifts change only the stored position and raise no notification. AutomationId
            /// and ItemStatus keep their old values until SetAutomationDetails is called.
            /// </summary>
            public void IncrementColumnNumber()
            {
                this.column = this.column + 1;
            }

            public void DecrementColumnNumber()
            {
                this.column = this.column - 1;
            }

            public void IncrementRowNumber()
            {
                this.row = this.row + 1;
            }

            public void DecrementRowNumber()
            {
                this.row = this.row - 1;
            }

            public void SetAutomationDetails()
            {
                // Example: a gridName of "Grid1" at row 2, column 3 gives "Grid1 R2C3". gridName
                // is never assigned in this class, so unless a derived class sets it the id starts
                // with the space.
                this.automationId = this.gridName + " R" + this.Row + "C" + this.Column;
                this.OnPropertyChanged("AutomationId");

                this.itemStatus = JObject.FromObject(new { Row = this.Row, Column = this.Column });
                this.OnPropertyChanged("ItemStatus");
            }

            public ICommand PasteCommand
            {
                get
                {
                    return this.gridViewmodel.ActionViewModel.PasteCommand;
                }
            }

            public string PasteTooltip
            {
                get
                {
                    return this.gridViewmodel.ActionViewModel.PasteTooltip;
                }
            }

            public string PasteHeader
            {
                get
                {
                    return this.gridViewmodel.ActionViewModel.PasteHeader;
                }
            }

            public virtual bool CanPaste
            {
                get
                {
                    // Null is passed as the command parameter. The action view model's CanPaste
                    // ignores it, so the result depends only on the grid's selection and this
                    // cell's paste support.
                    var canExecute = this.isPasteSupported && this.gridViewmodel.ActionViewModel.PasteCommand.CanExecute(null);

                    return canExecute;
                }
            }

            public virtual bool IsPasteSupported
            {
                get { return this.isPasteSupported; }
            }
            #endregion

            #region Fields

            private readonly IGridViewModel gridViewmodel;
            private bool isSelected;

            protected int row;
            protected int column;

            private readonly bool isPasteSupported;

            protected string gridName;
            protected JObject itemStatus;
            protected string automationId;

            #endregion
        }
}
