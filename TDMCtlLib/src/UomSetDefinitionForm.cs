/*
 * Fills a grid with each slate property's name, class and unit, and lets the unit column be edited
 * only when READWRITE is set before setGuiData. Save checks every unit against its class through
 * UOMServ, then writes all rows back at once.
 */
using System;
using System.Windows.Forms;
using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// Shows the unit of each property in a units slate and, for a user slate (READWRITE), lets
	/// the units be changed; Save writes them to the slate. A unit its class does not know is
	/// refused.
	/// </summary>
	public class UomSetDefinitionForm : Form
	{
		private DataGridView grid;
		private Button btnSave;
		private Button btnClose;
		private string slateName;
		private UOMProperty[] props;

		public bool READWRITE { get; set; }

		public UomSetDefinitionForm()
		{
			InitializeComponent();
		}

		public void setGuiData(string slate, string parentSlate)
		{
			slateName = slate;
			Text = "Uom Slate " + slate + (parentSlate == null ? "" : " (from " + parentSlate + ")");
			props = UOMServ.instance().getSlateUomValues(slate);
			grid.Rows.Clear();
			foreach (UOMProperty p in props)
				grid.Rows.Add(p.dispName, p.propClass, p.Uom);
			grid.Columns[2].ReadOnly = !READWRITE;
			btnSave.Enabled = READWRITE;
		}

		private void InitializeComponent()
		{
			grid = new DataGridView();
			btnSave = new Button();
			btnClose = new Button();
			SuspendLayout();
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.RowHeadersVisible = false;
			grid.Columns.Add("Property", "Property");
			grid.Columns.Add("Class", "Class");
			grid.Columns.Add("Unit", "Unit");
			grid.Columns[0].ReadOnly = true;
			grid.Columns[1].ReadOnly = true;
			grid.SetBounds(12, 12, 360, 300);
			grid.Name = "grid";
			btnSave.SetBounds(216, 320, 75, 23);
			btnSave.Name = "btnSave";
			btnSave.Text = "Save";
			btnSave.Click += new EventHandler(btnSave_Click);
			btnClose.SetBounds(297, 320, 75, 23);
			btnClose.Name = "btnClose";
			btnClose.Text = "Close";
			btnClose.DialogResult = DialogResult.Cancel;
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(384, 354);
			Controls.Add(grid);
			Controls.Add(btnSave);
			Controls.Add(btnClose);
			Name = "UomSetDefinitionForm";
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			grid.EndEdit();
			UOMServ serv = UOMServ.instance();
			// Grid row i is props[i], since rows are added in array order and users cannot add or
			// delete rows.
			for (int i = 0; i < props.Length; i++)
			{
				// A null cell becomes an empty string here, so Trim cannot throw.
				string unit = Convert.ToString(grid.Rows[i].Cells[2].Value).Trim();
				if (!serv.IsValidUOMUnit(props[i].propClass, unit))
				{
					MessageBox.Show(this, unit + " is not a unit of " + props[i].dispName + ".", "Uom Slate", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					// Earlier rows already hold their new units in props, but nothing is saved.
					return;
				}
				props[i].Uom = unit;
			}
			serv.saveUomDetails(slateName, props);
			DialogResult = DialogResult.OK;
		}
	}
}
