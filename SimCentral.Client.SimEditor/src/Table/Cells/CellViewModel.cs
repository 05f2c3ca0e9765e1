using System;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.SimEditor.Table.Cells
{
    /// <summary>
    /// View model for TableView cell
    /// </summary>
    public class CellViewModel : GridCellViewModel, Interfaces.ICellValueViewModel
    {
        private readonly ITableItem tableModelObject;
        private readonly ITableVariableParameter tableVarParamObject;

        /// <summary>
        /// Occurs when [cell refresh].
        /// </summary>
        public event EventHandler CellRefresh;

        /// <summary>
        /// Initializes a new instance of the <see cref="CellViewModel" /> class.
        /// </summary>
        /// <param name="tableModel">The table model.</param>
        /// <param name="tableVarParam">The table variable parameter</param>
        /// <param name="tableViewModel">The table view model.</param>
        /// <param name="valueProvider">Value provider</param>
        public CellViewModel(ITableItem tableModel, ITableVariableParameter tableVarParam, ITableViewModel tableViewModel, object valueProvider)
            : base(tableViewModel, false)
        {
            valueProvider.ThrowIfNullArgument(nameof(valueProvider));
            tableModel.ThrowIfNullArgument(nameof(tableModel));
            tableVarParam.ThrowIfNullArgument(nameof(tableVarParam));
            tableViewModel.ThrowIfNullArgument(nameof(tableViewModel));

            this.tableModelObject = tableModel;
            this.tableVarParamObject = tableVarParam;
            this.tableModelObject.PropertyChanged += this.TableModelPropertyChanged;
            this.tableVarParamObject.PropertyChanged += this.TableModelPropertyChanged;
            this.ValueProvider = valueProvider;
        }

        /// <summary>
        /// A name change alters the binding path, so the view must rebuild its bindings; a sequence
        /// change moves the cell, so every position-derived property is raised again.
        /// </summary>
        private void TableModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Name", StringComparison.Ordinal))
            {
                this.OnCellRefreshed();
                this.OnPropertyChanged("AutomationId");
            }
            else if (e.PropertyName.Equals("SequenceId", StringComparison.Ordinal))
            {
                this.OnPropertyChanged("Row");
                this.OnPropertyChanged("Column");
                this.OnPropertyChanged("TabIndex");
                this.OnPropertyChanged("ItemStatus");
            }
        }

        /// <summary>
        /// Called when [cell refreshed].
        /// </summary>
        private void OnCellRefreshed()
        {
            this.CellRefresh?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the value provider that we used to identify each individual cell.
        /// This could be a UomManager instance or a Model instance, 
        /// but not a UomOption or a BaseUom. 
        /// </summary>
        /// <value>Value provider</value>
        public object ValueProvider { get; private set; }

        /// <summary>
        /// Gets the row.
        /// </summary>
        /// <value>The row.</value>
        public override int Row
        {
            get { return this.tableVarParamObject.SequenceId; }
        }

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <value>The column.</value>
        public override int Column
        {
            // The model header takes column zero, so model columns are shifted by one.
            get { return this.tableModelObject.SequenceId + 1; }
        }

        /// <summary>
        /// Gets the tab index.
        /// </summary>
        /// <value>
        /// The tab index.
        /// </value>
        public int TabIndex
        {
            get
            {
                // Row and column are each zero-padded to three digits and concatenated, so row 4,
                // column 12 gives "004012", which parses to 4012, giving row-major tab order.
                var sRow = this.Row > 99 ? this.Row.ToString(System.Globalization.CultureInfo.InvariantCulture) : this.Row > 9 ? $"0{this.Row}" : $"00{this.Row}";
                var sColumn = this.Column > 99 ? this.Column.ToString(System.Globalization.CultureInfo.InvariantCulture) : this.Column > 9 ? $"0{this.Column}" : $"00{this.Column}";
                return int.Parse(sRow + sColumn, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the full name of the model's property path
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The full path</returns>
        public string GetPropertyFullPath(string propertyName = "Value")
        {
            string itemName = this.tableModelObject.Name;
            // Stands in for an unnamed model so the binding path keeps three segments.
            if (string.IsNullOrEmpty(this.tableModelObject.Name))
            {
                itemName = "$$$";
            }

            // For example, model "Separator" with variable "Pressure" gives
            // "Separator.Pressure.Value".
            return itemName + "." + this.tableVarParamObject.Name + "." + propertyName;
        }

        /// <summary>
        /// Gets whether we're using a numeric UomOption or not. Numeric UomOptions
        /// are wrappers around float and double types (respectively).
        /// </summary>
        /// <value>true if [the value is numeric]; otherwise, false.</value>
        public bool IsValueProvidedNumericType
        {
            get
            {
                // Any data type other than the five listed counts as numeric, including types not
                // named here.
                return !(this.tableVarParamObject.DataType.Equals("String", StringComparison.Ordinal) ||
                    this.tableVarParamObject.DataType.Equals("Fluid Type", StringComparison.Ordinal) ||
                    this.tableVarParamObject.DataType.Equals("Enumeration", StringComparison.Ordinal) ||
                    this.tableVarParamObject.DataType.Equals("Curve Type", StringComparison.Ordinal) ||
                    this.tableVarParamObject.DataType.Equals("Model Type", StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// Used by memory profiling test
        /// </summary>
        public override string AutomationId
        {
            get
            { // sample : Separator.Pressure
                return this.tableModelObject.Name + "." + this.tableVarParamObject.Name;
            }
        }

        /// <summary>
        /// For cell positioning
        /// </summary>
        public override Newtonsoft.Json.Linq.JObject ItemStatus
        {
            get
            {
                return Newtonsoft.Json.Linq.JObject.FromObject(new { Row = this.Row, Column = this.Column });
            }
        }

        /// <summary>
        /// Cleanup the event handling 
        /// </summary>
        public override void Dispose()
        {
            // Unhooks from both models so they do not keep this cell alive; clearing CellRefresh
            // drops any view still subscribed.
            base.Dispose();
            this.tableVarParamObject.PropertyChanged -= this.TableModelPropertyChanged;
            this.tableModelObject.PropertyChanged -= this.TableModelPropertyChanged;
            this.CellRefresh = null;
        }
    }
}
