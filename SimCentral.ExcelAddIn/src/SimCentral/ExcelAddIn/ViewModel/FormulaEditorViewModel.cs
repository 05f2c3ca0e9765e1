using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.ExcelAddIn.Helpers;
using SimCentral.ExcelAddIn.Presenter;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace SimCentral.ExcelAddIn.ViewModel
{
    /// <summary>
    /// The "Variable Properties" editor of the active cell's formula: one property per SCVALUE
    /// argument (model, variable, unit, simulation, snapshot), filled from the cell's formula; OK
    /// writes the formula back into the cell.
    /// </summary>
    public class FormulaEditorViewModel : IxvotoViewModelBase
    {
        private readonly Application excel;
        private readonly ReportPresenter reportPresenter;

        public FormulaEditorViewModel(Application excel, ReportPresenter reportPresenter)
        {
            this.excel = excel;
            this.reportPresenter = reportPresenter;
            foreach (var name in Enum.GetNames(typeof(FormulaEditorHelper.SCValueFormulaIndex)))
            {
                FormulaProperties.Add(new FormulaProperty(name));
            }

            if (!string.IsNullOrEmpty(FormulaEditorHelper.GetActiveCellValue(excel)))
            {
                FormulaEditorHelper.FillFormulaProperties(excel, excel.ActiveCell, reportPresenter.DataContext, FormulaProperties);
            }

            OkCommand = new DelegateCommand(Ok, () => true);
            CancelCommand = new DelegateCommand(() => CancelClicked?.Invoke(this, EventArgs.Empty), () => true);
            PickCellCommand = new DelegateCommand<FormulaProperty>(PickCell);
        }

        public event EventHandler OkClicked;

        public event EventHandler CancelClicked;

        public ObservableCollection<FormulaProperty> FormulaProperties { get; } = new ObservableCollection<FormulaProperty>();

        public string SnapshotValue => FormulaProperties[(int)FormulaEditorHelper.SCValueFormulaIndex.Snapshot].PropertyValue;

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Lets the user pick the cell an argument refers to.
        /// </summary>
        public ICommand PickCellCommand { get; }

        private void Ok()
        {
            FormulaEditorHelper.UpdateActiveCellSWithFormulaText(excel, FormulaProperties);
            OkClicked?.Invoke(this, EventArgs.Empty);
        }

        private void PickCell(FormulaProperty property)
        {
            var reference = reportPresenter.GetExcelCellReferenceValue(property.PropertyName, property.CellReference, Properties.Resources.VariableProperties);
            if (reference[0] != null)
            {
                property.CellReference = reference[0];
                property.PropertyValue = reference[1];
            }
        }
    }
}
