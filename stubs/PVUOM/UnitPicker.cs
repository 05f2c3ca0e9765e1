// Stand-in for the PVUOM.ocx ActiveX unit picker (class id 6F6ECCB3-...) behind PVUOMLib's
// _DPVUOM: a managed control that shows a unit of a unit class and, when changing units is
// allowed, lets the user pick another from the class's units in a small dialog. The units come
// from the units-of-measure server's stand-in (stubs/UOMServer). Setting Unit, or picking one,
// raises UnitChanged: lVal 1 when the values shown are to be converted to the new unit, 2
// (picked with "convert" unchecked) when the new unit is taken for the values as they stand.
using System;
using System.Drawing;
using System.Windows.Forms;
using PVUOMLib;

namespace PVUOM
{
    public class UnitPicker : UserControl, _DPVUOM, _DPVUOMEvents_Event
    {
        public const string CLSID = "{6F6ECCB3-7C84-4544-B323-3682B7549882}";
        public const int CONVERTED = 1, KEPT = 2;

        private readonly Button button;
        private string uomClass = "";
        private string unit = "";

        public UnitPicker()
        {
            button = new Button { Dock = DockStyle.Fill, FlatStyle = FlatStyle.Flat, Name = "unitButton", BackColor = SystemColors.Window, ForeColor = SystemColors.WindowText };
            button.Click += (s, e) => ((_DPVUOM)this).DisplayChangeDialog();
            Controls.Add(button);
        }

        public event _DPVUOMEvents_UnitChangedEventHandler UnitChanged;

        /// <summary>The unit file given (uomdata.txt); the units themselves come from the units-of-measure server.</summary>
        int _DPVUOM.SetUOMDataFile(string uomDataFile)
        {
            return 0;
        }

        /// <summary>The state file given; the picker keeps its state in its properties.</summary>
        int _DPVUOM.SetUOMState(string uomStateFile)
        {
            return 0;
        }

        /// <summary>Lets the user pick another unit of the class; returns 1 when one was picked.</summary>
        int _DPVUOM.DisplayChangeDialog()
        {
            if (allowChange == 0 || uomClass.Length == 0)
                return 0;
            using (Form dlg = new Form { Text = "Units", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(220, 96) })
            {
                ComboBox units = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "units" };
                units.Items.AddRange(UOMServer.UomServer.Instance.getUnitNames(uomClass));
                units.SelectedItem = unit;
                CheckBox convert = new CheckBox { Text = "Convert values", Checked = true, Name = "convert" };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "ok" };
                units.SetBounds(8, 8, 204, 21);
                convert.SetBounds(8, 36, 204, 20);
                ok.SetBounds(137, 64, 75, 23);
                dlg.Controls.AddRange(new Control[] { units, convert, ok });
                dlg.AcceptButton = ok;
                if (dlg.ShowDialog(this) != DialogResult.OK || units.SelectedItem == null || Equals(units.SelectedItem, unit))
                    return 0;
                SetUnit((string)units.SelectedItem, convert.Checked ? CONVERTED : KEPT);
                return 1;
            }
        }

        void _DPVUOM.AboutBox()
        {
            MessageBox.Show("Units of measure picker", "About");
        }

        private void SetUnit(string value, int lVal)
        {
            unit = value ?? "";
            button.Text = unit;
            UnitChanged?.Invoke(lVal);
        }

        // The picker's own colours: its host (the ActiveX wrapper) asks the picker for its
        // colours, so the picker can't take the host's as a WinForms control would.
        uint _DPVUOM.BackColor
        {
            get { return (uint)ColorTranslator.ToOle(button.BackColor); }
            set { button.BackColor = ColorTranslator.FromOle((int)value); }
        }

        uint _DPVUOM.ForeColor
        {
            get { return (uint)ColorTranslator.ToOle(button.ForeColor); }
            set { button.ForeColor = ColorTranslator.FromOle((int)value); }
        }

        string _DPVUOM.UOMClass
        {
            get { return uomClass; }
            set
            {
                uomClass = value ?? "";
                string[] names = UOMServer.UomServer.Instance.getUnitNames(uomClass);
                if (Array.IndexOf(names, unit) < 0)
                {
                    unit = names[0];
                    button.Text = unit;
                }
            }
        }

        string _DPVUOM.Unit
        {
            get { return unit; }
            set { SetUnit(value, CONVERTED); }
        }

        int _DPVUOM.hWnd
        {
            get { return Handle.ToInt32(); }
            set { }
        }

        sbyte _DPVUOM.Enabled
        {
            get { return (sbyte)(Enabled ? -1 : 0); }
            set { Enabled = value != 0; }
        }

        string _DPVUOM.Text
        {
            get { return button.Text; }
            set { button.Text = value; }
        }

        /// <summary>The basis of the values (_UOMBasis: molar, mass ...).</summary>
        int _DPVUOM.Basis { get; set; } = (int)_UOMBasis.basisMolar;

        private sbyte allowChange = -1;

        sbyte _DPVUOM.AllowChangeUnits
        {
            get { return allowChange; }
            set { allowChange = value; }
        }
    }
}
