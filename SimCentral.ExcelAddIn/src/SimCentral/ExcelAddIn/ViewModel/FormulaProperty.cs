using Ixvoto.Utilities.ViewModel;

namespace SimCentral.ExcelAddIn.ViewModel
{
    /// <summary>
    /// One argument of a formula in the formula editor: its name, the value typed or read from a
    /// cell, the cell it refers to, and for the unit whether to write it beside the cell.
    /// </summary>
    public class FormulaProperty : IxvotoViewModelBase
    {
        private string propertyValue;
        private string cellReference;
        private bool insertUom;
        private bool clearUom;

        public FormulaProperty(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }

        public string PropertyValue
        {
            get { return propertyValue; }
            set { propertyValue = value; OnPropertyChanged(nameof(PropertyValue)); }
        }

        public string CellReference
        {
            get { return cellReference; }
            set { cellReference = value; OnPropertyChanged(nameof(CellReference)); }
        }

        public bool InsertUom
        {
            get { return insertUom; }
            set { insertUom = value; OnPropertyChanged(nameof(InsertUom)); }
        }

        public bool ClearUom
        {
            get { return clearUom; }
            set { clearUom = value; OnPropertyChanged(nameof(ClearUom)); }
        }
    }
}
