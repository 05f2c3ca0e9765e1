using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using TDMAccess;

namespace RegressCtlLib
{
	public partial class DataSetControl
	{
		/// <summary>
		/// Writes the data set's setup as the setup page shows it into the case: its components,
		/// data type, iso conditions (the values in internal units, with the units shown) and
		/// selected variables; then shows whether the setup is complete.
		/// </summary>
		private void btnOkDataSetUp_Click(object sender, EventArgs e)
		{
			if (dataSetObj == null || isProgrammatic)
				return;

			ArrayList comps = new ArrayList();
			foreach (ListViewItem item in dataSetCompsView.Items)
				comps.Add(item.SubItems[0].Text);
			ArrayList vars = new ArrayList();
			foreach (ListViewItem item in dataTypeVarsView_Select1.Items)
				vars.Add(rgUtilObj.GetVarNameFromDesc(item.SubItems[0].Text));

			int isoCond = (chkBoxIsothermal.Checked ? 1 : 0) + (chkBoxIsobaric.Checked ? 2 : 0);
			IsoCondInfo isoP = new IsoCondInfo { val = IsoValue(tbPres), unc = RGDataSet.DUndef, uom = axPVUOMPres.Unit };
			IsoCondInfo isoT = new IsoCondInfo { val = IsoValue(tbTemp), unc = RGDataSet.DUndef, uom = axPVUOMTemp.Unit };

			dataSetObj.dataType = GetDataTypeShortDesc(cmbDataType.Text);
			dataSetObj.compsSelected = comps;
			dataSetObj.dataVariableList = vars;
			dataSetObj.isoCond = isoCond;
			dataSetObj.isoPData = isoP;
			dataSetObj.isoTData = isoT;

			rgServer.addDataSetComponents(dataSetObj.caseId, dataSetObj.dataSetId, comps);
			short[] varIds = rgUtilObj.getDataVarInfo(vars).Cast<DSVarInfo>().Select(v => (short)v._enum).ToArray();
			rgServer.setDataSetUpInfo(dataSetObj.caseId, dataSetObj.dataSetId, rgUtilObj.getDataTypeEnum(dataSetObj.dataType),
				isoCond, isoP, isoT, varIds);
			checkDataSetUpStatus();
		}

		private static double IsoValue(TextBox box)
		{
			return box.Tag is double ? (double)box.Tag : RGDataSet.DUndef;
		}

		/// <summary>Shows the description of the variable under the mouse in a variables list.</summary>
		private void displayToolTip(object sender, MouseEventArgs e)
		{
			ListView list = (ListView)sender;
			ListViewItem item = list.GetItemAt(e.X, e.Y);
			string text = item == null ? "" : item.Text;
			if (proTip.GetToolTip(list) != text)
				proTip.SetToolTip(list, text);
		}
	}
}
