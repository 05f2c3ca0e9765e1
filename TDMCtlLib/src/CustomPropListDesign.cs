/*
 * Builds a dialog whose checked list holds every public property of AllPureCompData, shown by
 * name. A caller sets PROPLISTSELECTED to pre-check items, shows the dialog, and reads the
 * property back. The selection is replaced only when OK is clicked, so Cancel leaves the earlier
 * list.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TDMCtlLib
{
	/// <summary>
	/// Chooses the properties the Custom tab shows, from all pure-component properties
	/// (AllPureCompData), keeping the order of that list.
	/// </summary>
	public class CustomPropListDesign : Form
	{
		private CheckedListBox props;
		private Button btnOK;
		private Button btnCancel;
		private ArrayList selected = new ArrayList();

		public CustomPropListDesign()
		{
			props = new CheckedListBox { Name = "props", CheckOnClick = true, DisplayMember = "Name" };
			btnOK = new Button { Name = "btnOK", Text = "OK" };
			btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			props.SetBounds(12, 12, 260, 300);
			btnOK.SetBounds(116, 320, 75, 23);
			btnCancel.SetBounds(197, 320, 75, 23);
			btnOK.Click += new EventHandler(btnOK_Click);
			foreach (System.Reflection.PropertyInfo p in typeof(TDMAccess.AllPureCompData).GetProperties())
				props.Items.Add(p);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(284, 354);
			Controls.AddRange(new Control[] { props, btnOK, btnCancel });
			Name = "CustomPropListDesign";
			Text = "Custom Properties";
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>The properties chosen (System.Reflection.PropertyInfo of AllPureCompData).</summary>
		public ArrayList PROPLISTSELECTED
		{
			get { return selected; }
			set
			{
				// Null becomes an empty list, so every item ends up unchecked and the getter never
				// returns null.
				selected = value ?? new ArrayList();
				for (int i = 0; i < props.Items.Count; i++)
					props.SetItemChecked(i, selected.Contains(props.Items[i]));
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// CheckedItems follows item order, so the result keeps the property order of
			// AllPureCompData.
			selected = new ArrayList(props.CheckedItems);
			DialogResult = DialogResult.OK;
		}
	}
}
