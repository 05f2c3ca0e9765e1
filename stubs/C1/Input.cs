// Stand-in for ComponentOne's C1Input (C1.Win.C1Input), which is not served: the numeric edit box
// that C1Float wraps, over a WinForms TextBox. Its Value is the typed number (DataType), or DBNull
// when the box is empty and EmptyAsNull is set.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    public class C1NumericEdit : TextBox, ISupportInitialize
    {
        private object value = DBNull.Value;
        private FormatTypeEnum formatType = FormatTypeEnum.GeneralNumber;

        public Type DataType { get; set; } = typeof(double);
        public bool EmptyAsNull { get; set; }
        public DropDownControlButtonFlags VisibleButtons { get; set; }

        public FormatTypeEnum FormatType
        {
            get { return formatType; }
            set { formatType = value; ShowValue(); }
        }

        public event EventHandler ValueChanged;

        public object Value
        {
            get { return value; }
            set
            {
                object v = value == null || value is DBNull ? (object)DBNull.Value : Convert.ChangeType(value, DataType, CultureInfo.CurrentCulture);
                bool changed = !Equals(v, this.value);
                this.value = v;
                ShowValue();
                if (changed)
                    ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ShowValue()
        {
            if (value is DBNull)
                Text = "";
            else if (formatType == FormatTypeEnum.Scientific && value is IFormattable)
                Text = ((IFormattable)value).ToString("E", CultureInfo.CurrentCulture);
            else
                Text = Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>Text typed into the box becomes the value when the box is left.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if (Text.Trim().Length == 0)
            {
                if (EmptyAsNull)
                    Value = DBNull.Value;
                return;
            }
            double d;
            if (double.TryParse(Text, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
                Value = d;
            else
                ShowValue();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public enum FormatTypeEnum { GeneralNumber, Scientific }
    public enum DropDownControlButtonFlags { None }
}
