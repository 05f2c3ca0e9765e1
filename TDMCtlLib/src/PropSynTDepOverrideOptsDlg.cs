using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TDMCtlLib
{
	/// <summary>
	/// After a property synthesis, lists the temperature-dependent correlations (by index) and the
	/// fixed properties it changed; the ones checked keep the new values, the others are put back.
	/// </summary>
	public class PropSynTDepOverrideOptsDlg : Form
	{
		private CheckedListBox changes;
		private Button btnOK;
		private Button btnCancel;
		private bool fixedListed;

		public int tDepPropCorrIndexOverrideCount;
		public int[] tDepPropCorrIndexOverrideList = new int[0];
		public bool isFixedPropSelected;

		public PropSynTDepOverrideOptsDlg()
		{
			changes = new CheckedListBox { Name = "changes", CheckOnClick = true };
			btnOK = new Button { Name = "btnOK", Text = "OK" };
			btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			changes.SetBounds(12, 12, 300, 200);
			btnOK.SetBounds(156, 220, 75, 23);
			btnCancel.SetBounds(237, 220, 75, 23);
			btnOK.Click += new EventHandler(btnOK_Click);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(324, 254);
			Controls.AddRange(new Control[] { changes, btnOK, btnCancel });
			Name = "PropSynTDepOverrideOptsDlg";
			Text = "Keep the new values of";
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>The correlation indexes changed, and whether fixed properties changed; all start checked.</summary>
		public void SetPropListForDisplay(object[] corrIndexes, bool fixedPropChanged)
		{
			changes.Items.Clear();
			foreach (object index in corrIndexes)
				changes.Items.Add(index, true);
			fixedListed = fixedPropChanged;
			if (fixedPropChanged)
				changes.Items.Add("Fixed properties", true);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			List<int> kept = new List<int>();
			isFixedPropSelected = false;
			for (int i = 0; i < changes.Items.Count; i++)
			{
				if (!changes.GetItemChecked(i))
					continue;
				if (fixedListed && i == changes.Items.Count - 1)
					isFixedPropSelected = true;
				else
					kept.Add(Convert.ToInt32(changes.Items[i]));
			}
			tDepPropCorrIndexOverrideList = kept.ToArray();
			tDepPropCorrIndexOverrideCount = kept.Count;
			DialogResult = DialogResult.OK;
		}
	}
}
