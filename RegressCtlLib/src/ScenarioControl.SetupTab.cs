/*
 * Loads a regression scenario's description, calculation options and data sets from the
 * RGDataAccess server into the set-up tab, writes the user's edits back, and enables or disables
 * the regression controls to match. loadData fills the set-up lists from rgScenario.
 * SetScenarioSetUp compares the edited lists with rgScenario, sends only the data-set differences
 * to the server, then updates rgScenario. When the Regression tab is selected,
 * scenarioTab_SelectedIndexChanged and SetRegParams rebuild the parameter grid through
 * GetAssociatedCalcOpt. The handlers read the shared rgScenario and rgServer fields, so rgScenario
 * must be set first, through loadData(RGScenario) or RollBack.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

using TDMAccess;
using TDMCtlLib;

namespace RegressCtlLib 
{
	/// <summary>
	/// Summary description for ScenarioControl.
	/// </summary>

	public partial class ScenarioControl : System.Windows.Forms.UserControl, IRGCtrlDelegate
	{
		/// <summary>
		/// Saves the current scenario through RGScenarioXml; it does nothing when no scenario is
		/// loaded.
		/// </summary>
		public void Commit()
		{
			if (rgScenario != null)
			{
				RGScenarioXml rgScenarioXml = new RGScenarioXml(this.rgScenario);
				rgScenarioXml.PersistToXml();
			}
		}

        /// <summary>
        /// Restores the scenario from the per-user XML file named after the scenario, for example
        /// RGScenario_S1.xml for scenario S1. Nothing happens when no scenario is loaded or the
        /// file does not exist.
        /// </summary>
        public void RollBack()
		{
			if (rgScenario == null)
				return;
			FileAccess fileAccess = new FileAccess();
			string windowsTempPath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\" + "RGScenario_" + rgScenario.ScenarioNm + ".xml";
			if (System.IO.File.Exists(windowsTempPath))
			{
				RGScenarioXml rgScenarioXml = new RGScenarioXml();
				// The file is handed to PersistToServer before the in-memory scenario is rebuilt
				// from it, so loadData then reads server data that matches the file.
				rgScenarioXml.PersistToServer(windowsTempPath);
				rgScenario = rgScenarioXml.ToRGScenario();
				loadData();
				rgScenario = rgScenarioXml.ToRGScenario();
                // The parameter grid is rebuilt only when the tab with this exact caption is
                // showing; other tabs are refreshed when they are selected.
                if (scenarioTab.SelectedTab.Text.Equals("Regression Parameters"))
                    SetRegParams();
                ClearDataGrid();
            }
		} 
        /// <summary>
        /// Rebuilds the set-up tab from rgScenario and the server, which has side effects. Scenario
        /// data sets the server reports as invalid are removed from the scenario on the server, and
        /// the tab control is reset to its first page. rgScenario must not be null.
        /// </summary>
        public void loadData()
		{		
			string case_Name = rgScenario.CaseNm;
			string scenario_Name = rgScenario.ScenarioNm;

            rgServer = RGDataAccess.getInstance();
			int caseId = rgServer.getRegressCaseId(case_Name);
			int calcOptId=0;
			Hashtable calcOpts = rgServer.getAllCalcOpts(caseId);
			txtDesc.Text = rgServer.getScenarioDescription (caseId, rgServer.getScenID( caseId, scenario_Name ) );
            // "[none]" is always item 0, so the fallback selections below can rely on Items[0].
            this.calcoplist.Items.Clear();
            this.calcoplist.Items.Add("[none]");
			if(calcOpts != null )
			{
				foreach (object key in calcOpts.Keys) 
				{
					calcOptId = rgServer.getCalcOption( caseId, key.ToString() );
                    // Options whose ids fail the validity check are left out, so a scenario's
                    // stored option name may be missing from the list.
                    if (CalcOption.IsValidCalcOption(caseId, calcOptId))
                    {
                        this.calcoplist.Items.Add(key.ToString());
                    }
				}
			}

			// Populate Data Sets Table with Data
			Hashtable dataSets = rgServer.getAllDataSets(caseId);
            this.avlblDS.Items.Clear();

			if(dataSets != null )
			{
				this.avlblDS.View = View.Details;
                // Columns are cleared before being added, so each reload keeps a single column
                // header in both list views.
                this.avlblDS.Columns.Clear();
                this.avlblDS.Columns.Add("Available DataSets", -2, HorizontalAlignment.Left);
                this.selDS.View = View.Details;
                this.selDS.Columns.Clear();
                this.selDS.Columns.Add("Selected DataSets", -2, HorizontalAlignment.Left);
                int num=-1;
				foreach (object key in dataSets.Keys) 
				{
					ListViewItem lvi = new ListViewItem(key.ToString());
					// An available data set is marked red if the server flags it invalid or if its
					// grid is incomplete; either test alone is enough.
					if(!rgServer.getDataSetValidStat( case_Name, key.ToString() ))
                    {
						lvi.ForeColor = Color.Red;
                    }
					num = (int)rgServer.getDSId ( caseId, key.ToString() );
					if (!CheckDataGridCompleteNess (num) )
						lvi.ForeColor = Color.Red;
					this.avlblDS.Items.Add(lvi);
				}
			}

			this.selDS.Items.Clear();
			if (rgScenario.DataSets != null)
			{
				for(int i=0; i<rgScenario.DataSets.Count;i++)
				{
					// Only valid data sets are shown as selected. Invalid ones are detached from
					// the scenario on the server, but they stay in rgScenario.DataSets.
					if( rgServer.getDataSetValidStat( case_Name, rgScenario.DataSets[i].ToString() ) )
					{
						selDS.Items.Add( rgScenario.DataSets[i].ToString() );
					}
					else
					{
						rgServer.RemDataSetScen( caseId, scenario_Name, (int)rgServer.getDSId( caseId, rgScenario.DataSets[i].ToString() ) );
					}
				}
			}
			if(this.selDS.Items.Count>0)
			{
				// The Delete entry is added only when the menu is empty, so repeated reloads do
				// not stack duplicate entries.
				if ( ctxMenuForDataSetsView.MenuItems == null || ctxMenuForDataSetsView.MenuItems.Count == 0 )
					this.ctxMenuForDataSetsView.MenuItems.Add("Delete", new System.EventHandler(ctxMenuForDataSetsView_OnClick));
			}
			if (rgScenario.CalcOptNm != null && !rgScenario.CalcOptNm.Equals("") )
			{
				this.calcoplist.SelectedItem = rgScenario.CalcOptNm;
			}
			else
			{
				this.calcoplist.SelectedItem = this.calcoplist.Items[0];
			}

			// Covers a stored option name that was filtered out above: selecting a missing item
			// leaves SelectedItem null, and the selection falls back to "[none]".
			if ( this.calcoplist.SelectedItem == null )
				this.calcoplist.SelectedItem = this.calcoplist.Items[0];

			// Revert the selected tab to 0 index if it is not already so.

			this.scenarioTab.SelectedTab = this.scenarioTab.TabPages[0];

			// The per-data-set check boxes and the weight box stay enabled only while a selected
			// data set is highlighted.
			if(this.selDS.Items.Count == 0 || this.selDS.SelectedItems.Count == 0 )
			{
				this.chkBoxExpData.Enabled = false;
				this.chkBoxIgnDataSet.Enabled = false;
				this.chkBoxShowAllComps.Enabled = false;
				this.chkBoxUncert.Enabled = false;
				this.chkBoxWeighing.Enabled = false;
				this.txtBoxDataSetWgh.Enabled = false;
			}
			else if( this.selDS.SelectedItems.Count >0 )
			{
				this.chkBoxExpData.Enabled = true;
				this.chkBoxIgnDataSet.Enabled = true;
				this.chkBoxShowAllComps.Enabled = true;
				this.chkBoxUncert.Enabled = true;
				this.chkBoxWeighing.Enabled = true;
				this.txtBoxDataSetWgh.Enabled = true;
			}

			resetColors();

		}

		/// <summary>
		/// A null scenario is ignored and the current one stays loaded; otherwise the new scenario
		/// replaces the field before the tab is rebuilt.
		/// </summary>
		public void loadData(RGScenario newRGScenario)
		{
			if(newRGScenario == null)
				return;
			this.rgScenario = newRGScenario;
			loadData();
		}

		/// <summary>
		/// Copies the highlighted available data sets into the selected list, but only in the UI;
		/// the server is updated later by SetScenarioSetUp. On the first duplicate, a warning is
		/// shown and the method returns. Items copied earlier in the same pass stay in the list,
		/// and the available selection is not cleared.
		/// </summary>
		private void addds_Click(object sender, System.EventArgs e)
		{
			if ( this.avlblDS.SelectedItems.Count > 0 )
			{
				foreach(ListViewItem lvi_avlbl in avlblDS.SelectedItems)
				{
					foreach(ListViewItem lvi_sel in selDS.Items)
					{
						if(lvi_sel.SubItems[0].Text.Equals(lvi_avlbl.SubItems[0].Text))
						{							
							MessageBox.Show(this, "Cann't add Data Set : " + lvi_avlbl.SubItems[0].Text + ".Already exists among the selected DataSets", "Duplicate Data Set",MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
					}
                    // A clone is added because a ListViewItem can belong to only one ListView at a
                    // time.
                    selDS.Items.Add((ListViewItem)lvi_avlbl.Clone());
				}
				avlblDS.SelectedItems.Clear();
			}
		}

		/// <summary>
		/// Removes the highlighted entries from the selected list only. The server is changed when
		/// SetScenarioSetUp compares the list with rgScenario.
		/// </summary>
		private void button6_Click(object sender, System.EventArgs e)
		{
			string case_Name = rgScenario.CaseNm;
			string scenario_Name = rgScenario.ScenarioNm;
            
			if ( this.selDS.SelectedIndices.Count > 0 )
			{	
				int delCnt = this.selDS.SelectedIndices.Count;
				foreach( ListViewItem lvi in selDS.SelectedItems)
					selDS.Items.Remove(lvi);
			}
		}

		/// <summary>
		/// Pushes the edited set-up to the server and then to rgScenario. It saves the description,
		/// then syncs the data sets and the calculation option. For example, with
		/// rgScenario.DataSets {A,B} and the list {B,C}, A is removed and C is added on the server,
		/// and DataSets becomes {B,C} in list order.
		/// </summary>
		private void SetScenarioSetUp()
		{
			int caseId = -1;
			int dSId = -1;
			int calcOptId = -1;
			int scenId = -1;
			string caseName = rgScenario.CaseNm;
			string scenName = rgScenario.ScenarioNm;
			caseId = rgServer.getRegressCaseId( caseName );

			rgServer.setScenarioDescription(caseId, rgServer.getScenID(caseId, scenName), this.txtDesc.Text);
			// Adding data sets.
			ArrayList selDataSets = new ArrayList();
			// check for the matching of SS Scenario setup and RG Scenario setup.

			// Scenario DataSet removal.

			string cmpstr = null;
			bool found = false;
			// Removal pass: each scenario data set that no longer appears in the list is detached
			// on the server.
			for ( int i = 0; i < rgScenario.DataSets.Count ; i++ )
			{
				cmpstr = rgScenario.DataSets[i].ToString();
				foreach(ListViewItem lvi in this.selDS.Items)
				{
					if(cmpstr.Equals(lvi.Text))
					{
						found = true;
						break;
					}
				}
				if(!found)
				{
					dSId = (int)rgServer.getDSId(caseId, cmpstr);
					rgServer.RemDataSetScen( caseId, scenName,dSId);
				}
				else
					found = false;
			}
			
			// Scenario DataSet Additions .
			for(int j=0;j<this.selDS.Items.Count;j++)
			{
				// -1 implies not found in the list. so it has to be added.
				if( rgScenario.DataSets.IndexOf ( selDS.Items[j].Text ) == -1 )
				{
					dSId = Convert.ToInt32 ( rgServer.getDSId( caseId, selDS.Items[j].Text ) );
					scenId = rgServer.addDataSetScen ( caseId, scenName, dSId );
				}
				selDataSets.Add( selDS.Items[j].Text);
			}

			// Updating the local scenario.
			rgScenario.DataSets = selDataSets;

			// The server's calculation option is changed only when the chosen text differs from
			// the stored name. "[none]" or an id that is not positive is never sent to the server,
			// though the name is still stored locally.
			if( !rgScenario.CalcOptNm.Equals( this.calcoplist.Text ) )
			{
				calcOptId = rgServer.getCalcOption( caseId , this.calcoplist.SelectedItem.ToString());
				// If the currently selected calcoption is none then dont remove.
				// None in the sense (now flash only case) Task association required.
				// Flash in some cases (the new ones) can look at the validity of the case
				// and determine the type of regression.
				if ( ! ( this.calcoplist.Text == "[none]" ) && calcOptId > 0 )
				{
					rgServer.SetCalcOptions( caseId, scenName, calcOptId );
				}
			}
			rgScenario.CalcOptNm = this.calcoplist.Text;
			rgScenario.Desc = this.txtDesc.Text;
			// The flash-spec combo depends on the new data-set and option choices, so it is
			// rebuilt last.
			MatchValidCombForFlashSpec();
		}

		private void ResetScenarioSetUp()
		{
			loadData();
		}

		/// <summary>
		/// Clears and disables the flash-spec combo, then refills it for the first highlighted data
		/// set when an option other than "[none]" is chosen. Entries from index 2 onward of the
		/// MatchValidComb result are the choices. For example, a result of 5 entries gives 3
		/// choices, indexed 0 to 2 in currentFlashSpec.
		/// </summary>
		private void MatchValidCombForFlashSpec()
		{
			this.cbxFlashSpec.Items.Clear();
			if ( this.cbxFlashSpec.Text != null && !this.cbxFlashSpec.Text.Equals( "" ) )
				this.cbxFlashSpec.Text = "";
			this.cbxFlashSpec.Enabled = false;
			this.currentFlashSpec.Clear();		
			if(this.selDS.SelectedItems.Count > 0 && !( this.calcoplist.SelectedItem.ToString().Equals("[none]"))) 
			{
				string scenName = rgScenario.ScenarioNm;
				int caseId = rgServer.getRegressCaseId( rgScenario.CaseNm );
				string dsName = this.selDS.SelectedItems[0].Text;
				int dSid = (int)rgServer.getDSId( caseId, dsName );
				int scenId = rgServer.getScenario ( caseId, scenName );
				ArrayList valComb = rgServer.MatchValidComb ( caseId, dSid , scenId );
				
				int rows = (int)valComb[0];
				if ( valComb.Count > 2 )
				{
					for ( int i = 2; i < valComb.Count; i++ )
					{
						this.cbxFlashSpec.Items.Add ( valComb[i] );
						currentFlashSpec.Add( valComb[i] );
					}
					this.cbxFlashSpec.Enabled = true;
					// The server's stored index selects among the choices just added, so it must
					// lie inside currentFlashSpec. It is also recorded in rgScenario.FlashSpec
					// under the data set's name.
					int flashSpecIdx = rgServer.GetFlashSpecIdx( caseId, dSid, scenId );
					this.cbxFlashSpec.SelectedItem = this.currentFlashSpec[flashSpecIdx];
					if ( rgScenario.FlashSpec.ContainsKey( dsName ) )
						rgScenario.FlashSpec[dsName] = flashSpecIdx;
					else
						rgScenario.FlashSpec.Add( dsName, flashSpecIdx );
				}
				else
				{
					// With no choices, any stale flash-spec entry for this data set is dropped.
					if ( rgScenario.FlashSpec.ContainsKey ( dsName ) )
						rgScenario.FlashSpec.Remove ( dsName );
				}
			}
		}

		private void SetScenarioParams()
		{
		}

		private void ResetScenarioParams()
		{
		}

		/// <summary>
		/// Opening the Regression tab rebuilds its grids and sets which run controls are usable.
		/// Any other tab disposes the equation view.
		/// </summary>
		private void scenarioTab_SelectedIndexChanged(Object sender, EventArgs e)
		{
			
			// If the regression tab gets selected ... Then fill the regression params and the initial estimates .

			if ( ((TabControl)sender).SelectedTab.Text.Equals("Regression") )
			{
				this.regParamGrid.Clear();
				this.basicStatisticsGrid.Clear();
				this.regParamGrid.Rows.Count = 0;
				this.basicStatisticsGrid.Rows.Count = 3;
				int caseId = rgServer.getRegressCaseId( rgScenario.CaseNm ); 
				int calcoptId =  rgServer.getCalcOption( caseId, rgScenario.CalcOptNm );
				// dataSetEmpty also becomes true when any data set returns no rows from its
				// unit-tab query, so a single empty data set disables regression.
				bool dataSetEmpty = ( rgScenario.DataSets.Count == 0 );
				for(int i=0; i<rgScenario.DataSets.Count; i++)
				{ 
					string dataSetNm = rgScenario.DataSets[i].ToString();
					int dataSetId = ( int ) rgServer.getDSId ( caseId, dataSetNm);
					RGDataSet dataSet = new RGDataSet();
					dataSet.caseId = caseId;
					dataSet.dataSetId = dataSetId;
					dataSet.QueryData ( this.rgServer, RGUtil.getInstance(), e_DSTABPAGE.UNIT_TAB );
					if ( dataSet.dataRows.Count == 0 )
					{
						dataSetEmpty = true;
					}
				}
                // Run controls are disabled when there is no data set, no real calculation option,
                // or an empty data set.
                if ( ( rgScenario.DataSets == null || rgScenario.DataSets.Count == 0 ||
                        rgScenario.CalcOptNm == null || rgScenario.CalcOptNm.Equals( "" ) ||
					    rgScenario.CalcOptNm.Equals( "[none]" ) ) || dataSetEmpty ) 
                {
                    btnRunRegress.Enabled = false;
                    btnRunVerify.Enabled = false;
                    this.btnSend.Enabled = false;
                    btnSendFinalParams.Enabled = false;
                    this.btnEstUpdate.Enabled = false;
                    this.btnLoadParams.Enabled = false;
                    this.btnExcel.Enabled = false;
                    this.btnStart.Enabled = false;
                    this.chkBoxDeviation.Enabled = false;
                    this.basicStatisticsGrid.Enabled = false;
                    btnViewEqn.Enabled = false;
					// Here the number-of-parameters control is also disabled, and the method stops
					// before the grid is built. Otherwise the control's state depends on the
					// option's regression class.
					if ( ( rgScenario.CalcOptNm.Equals( "" ) ||
						rgScenario.CalcOptNm.Equals( "[none]" ) ) || dataSetEmpty )
					{
						this.numNoOfParams.Enabled = false;
						this.lblParamAdjust.Enabled = false;
						int scenId = rgServer.getRegressCaseId( rgScenario.CaseNm );
						return;
					}
					else if ( CalcOption.IsValidCalcOption( caseId, calcoptId ) )
					{
						CalcOption calcoption = CalcOption.ReadServerData( caseId, calcoptId );
						string regclass = calcoption.RegClass;
						if ( regclass.Equals ("EOS") || regclass.Equals( "LACT" ) || regclass.Equals( "HMIX" ) )
						{
							if ( rgScenario.DataSets == null || rgScenario.DataSets.Count == 0 )
							{
								this.numNoOfParams.Enabled = false;
								this.lblParamAdjust.Enabled = false;
								return;
							}
							else
							{
								this.numNoOfParams.Enabled = true;
								this.lblParamAdjust.Enabled = true;
							}
					
						}
						else
						{
							this.numNoOfParams.Enabled = true;
							this.lblParamAdjust.Enabled = true;
						}
					}
					else
					{
						this.numNoOfParams.Enabled = false;
						this.lblParamAdjust.Enabled = false;
                        return;
					}

                }
                else
                {
                    btnRunRegress.Enabled = true;
                    btnRunVerify.Enabled = true;
                    this.btnSend.Enabled = true;
                    btnSendFinalParams.Enabled = true;
                    this.btnEstUpdate.Enabled = true;
                    this.btnLoadParams.Enabled = true;
                    this.btnExcel.Enabled = true;
                    this.btnStart.Enabled = true;
                    this.numNoOfParams.Enabled = true;
					this.lblParamAdjust.Enabled = true;
					this.chkBoxDeviation.Enabled = true;
					this.basicStatisticsGrid.Enabled = true;
					btnViewEqn.Enabled = true;
				}

				// Component-count rule: PROPERTY and ALPHA need exactly one component in every
				// data set, and other classes need more than one. The loop stops at the first data
				// set that breaks it. For example, a PROPERTY option with a two-component data set
				// gives false and disables the run controls.
				bool singleCompReqd = true;
				if ( CalcOption.IsValidCalcOption( caseId, calcoptId ) )
				{
					CalcOption calcoption = CalcOption.ReadServerData ( caseId, calcoptId );
					string regClass = calcoption.RegClass;
					if ( rgScenario.DataSets != null && rgScenario.DataSets.Count != 0 )
					{
						foreach ( string dataSets in rgScenario.DataSets )
						{
							int dSId = (int)rgServer.getDSId ( caseId, dataSets );
							ArrayList comps = rgServer.getDataSetComps ( caseId, dSId );
							if ( regClass.Equals ("PROPERTY") || regClass.Equals ("ALPHA") )
							{
								singleCompReqd = ( comps.Count == 1 );
							}
							else
							{
								singleCompReqd = ( comps.Count > 1 );
							}
							if ( !singleCompReqd )
								break;
						}
					}
				}
				if ( !singleCompReqd )
				{
					btnRunRegress.Enabled = false;
					btnRunVerify.Enabled = false;
					this.btnSend.Enabled = false;
					btnSendFinalParams.Enabled = false;
					this.btnEstUpdate.Enabled = false;
					this.btnLoadParams.Enabled = false;
					this.btnExcel.Enabled = false;
					this.btnStart.Enabled = false;
					this.chkBoxDeviation.Enabled = false;
					this.numNoOfParams.Enabled = false;
					this.lblParamAdjust.Enabled = false;
					btnViewEqn.Enabled = false;
				}
                else
                {
                    int sCenId = rgServer.getScenID(caseId, rgScenario.ScenarioNm);
                    // A last result of -2 from GetLastRc keeps the estimate, export, start,
                    // statistics and final-parameter controls off, even after the parameter grid
                    // is filled.
                    int rankValue = rgServer.GetLastRc(caseId, sCenId);
                    
                    SetRegParams();
                    if (rankValue == -2)
                    {
                        this.btnEstUpdate.Enabled = false;
                        this.btnExcel.Enabled = false;
                        this.btnStart.Enabled = false;
                        this.basicStatisticsGrid.Enabled = false;
                        this.btnSendFinalParams.Enabled = false;
                    }
                    else
                    {                       
                        this.btnEstUpdate.Enabled = true;
                        this.btnExcel.Enabled = true;
                        this.btnStart.Enabled = true;
                        this.basicStatisticsGrid.Enabled = true;
                        this.btnSendFinalParams.Enabled = true;
						SetSSQAttributes();
						// Failures while loading basic statistics are swallowed, so the tab still
						// opens with the grid left as cleared above.
						try
						{
							LoadBasicStatisticsGrid();
						}
						catch(Exception)
						{
						}
                    }
                }
			}
			else
			{
                scenEqnView.DisposeForcibly();
            }
		}

		/// <summary>
		/// Builds the regression parameter grid for the scenario's calculation option. With no
		/// option, the grid is cleared. An option whose model type is "nosystem" (compared ignoring
		/// case and surrounding spaces), or data sets that break the component-count rule, turn the
		/// run buttons off and leave the grid unbuilt. Without stored parameters, defaults are
		/// built and saved to the server. With stored parameters, those are loaded into the grid.
		/// </summary>
		private void SetRegParams()
		{
			CalcOption calcoption = null;
			GetAssociatedCalcOpt( out calcoption );
			if ( calcoption == null )
			{
				this.regParamGrid.Clear ( ClearFlags.All );
				return;
			}
			string regClass = calcoption.RegClass;
			int caseId = rgServer.getRegressCaseId( rgScenario.CaseNm );
			int scenId = rgServer.getScenID ( caseId, rgScenario.ScenarioNm );
			bool singleCompReqd = true;
			if ( regClass.Equals ("PROPERTY") || regClass.Equals ("ALPHA") )
			{
				if ( rgScenario.DataSets != null && rgScenario.DataSets.Count != 0 )
				{
					foreach ( string dataSets in rgScenario.DataSets )
					{
						int dSId = (int)rgServer.getDSId ( caseId, dataSets );
						ArrayList comps = rgServer.getDataSetComps ( caseId, dSId );
						singleCompReqd = ( comps.Count == 1 );
						if ( !singleCompReqd )
							break;
					}
				}
			}
			else
			{
				if ( rgScenario.DataSets != null && rgScenario.DataSets.Count != 0 )
				{
					foreach ( string dataSets in rgScenario.DataSets )
					{
						int dSId = (int)rgServer.getDSId ( caseId, dataSets );
						ArrayList comps = rgServer.getDataSetComps ( caseId, dSId );
						singleCompReqd = ( comps.Count > 1 );
						if ( !singleCompReqd )
							break;
					}
				}
			}
			if ( calcoption.ModelType.ToLower().Trim() == "nosystem" || !singleCompReqd )
			{
				btnRunRegress.Enabled = false;
				btnSend.Enabled = false;
				btnVerify.Enabled = false;
				btnSendFinalParams.Enabled = false;
				btnEstUpdate.Enabled = false;
				btnLoadParams.Enabled = false;
				btnExcel.Enabled = false;
				btnStart.Enabled = false;
				btnViewEqn.Enabled = false;				
				return;
			}
			ParamConfigFactory factory = null;
			// PROPERTY and ALPHA use single-component parameter layouts, and all other classes use
			// binary ones.
			if ( regClass.Equals ("PROPERTY") || regClass.Equals("ALPHA") )
				factory = new PropertyParamFactory();
			else 
				factory = new BinParamFactory();
			ArrayList regParamsAttrs = rgServer.GetParamsAttrs( caseId, scenId );
			// Only PROPERTY loads the stored attributes into the scenario before the grid is
			// built; other classes load them later.
			if ( calcoption.RegClass.Equals ( "PROPERTY" ) )
				rgScenario.SetRGParams( regParamsAttrs );
			factory.BuildParamConfigGrid( rgScenario, calcoption, regParamGrid );
			if ( calcoption.RegClass.Equals ( "PROPERTY" ) )
			{
				int calcDefault;
				int numParams;
				bool subset;
				Hashtable funclist;
				Hashtable calclist;
				calcoption.GetRegParams( out calcDefault, out numParams, out subset, out funclist,
					out calclist );
				numNoOfParams.Text = "0";
				// The maximum is one more than the option's parameter count. For example, 4
				// parameters give a maximum of 5.
				numNoOfParams.Maximum = (decimal) (numParams + 1);
			}
			if ( !string.IsNullOrEmpty( error.GetError(this.numNoOfParams) ) )
				error.Dispose();
			// No stored parameters: defaults are prepared, parsed from the grid and saved, so the
			// next call takes the stored-parameter branch.
			if ( regParamsAttrs == null || regParamsAttrs.Count == 0 )
			{
				if ( calcoption.RegClass.Equals( "PROPERTY" ) )
				{
					if ( !this.numNoOfParams.Visible )
						this.numNoOfParams.Visible = true;
					if ( !this.lblParamAdjust.Visible ) 
						this.lblParamAdjust.Visible = true;
					Hashtable attrs = null;
					if ( rgScenario.DataSets != null && rgScenario.DataSets.Count != 0 )
					{
						string firstDataSet = rgScenario.DataSets[0].ToString();
						int ds_ID = (int)rgServer.getDSId( caseId, firstDataSet );
						ArrayList comps = rgServer.getDataSetComps( caseId, ds_ID );
						if( comps.Count > 0 )
						{
							string comp = comps[0].ToString();
							// Properties come from the first component of the first data set only.
							// A first data set with no components ends the method before anything
							// is saved.
							attrs = rgServer.GetCompData( caseId, comp );
						}
                        else return;
					}
					if ( attrs != null && attrs.Count != 0 )
					{					 
						for(int j=0;j<this.regParamGrid.Rows.Count; j++)
						{
							// A column-2 cell holding "Tc" or "MW" is overwritten with the
							// formatted TC or MW value of that component.
							string nameOfRow = (this.regParamGrid[j,2] != null) ? this.regParamGrid[j,2]
								.ToString() : "";
							if ( nameOfRow.Equals ("Tc") ) 
								this.regParamGrid[j,2] = TdmUtils.formatData (attrs["TC"].ToString());
							else if ( nameOfRow.Equals ("MW") ) 
								this.regParamGrid[j,2] = TdmUtils.formatData (attrs["MW"].ToString());
						}
					}
					// One row is not counted. For example, a grid of 4 rows sets the value to 3.
					numNoOfParams.Value = Convert.ToDecimal( regParamGrid.Rows.Count - 1 );
				}
				else
				{
					if ( this.lblParamAdjust.Visible )
						this.lblParamAdjust.Visible = false;
					if ( this.numNoOfParams.Visible )
						this.numNoOfParams.Visible = false;
					if ( calcoption.ModelType.Equals ( "WILSON" ))
					{
						// For WILSON models, cell (3,3) of the default grid is set to "K" before
						// the grid is parsed.
						this.regParamGrid[3,3] = "K";
					}
				}
				this.ParseRegParamGrid();
				rgServer.SetParamsAttrs ( caseId, scenId, rgScenario.RegParams );
			}
            else
            {
				if ( calcoption.RegClass.Equals ("PROPERTY" ) )
				{
					if ( !this.lblParamAdjust.Visible )
						this.lblParamAdjust.Visible = true;       
					if ( !this.numNoOfParams.Visible )
						this.numNoOfParams.Visible = true;
					// isEditing is raised only for PROPERTY and lowered after
					// SetDataInRegParamGrid, so it spans the grid fill.
					isEditing = true;
				}
				else
				{
					if ( this.lblParamAdjust.Visible )
						this.lblParamAdjust.Visible = false;
					if ( this.numNoOfParams.Visible )
						this.numNoOfParams.Visible = false;
				}
					
				// For NRTL and TBC, the seventh parameter name from the calculation option
				// replaces the seventh name of each stored binary entry that has the same number
				// of parameters.
				if ( calcoption.ModelType.Equals("NRTL" ) || calcoption.ModelType.Equals("TBC") )
				{
					ArrayList regParams = calcoption.GetRegParams();
					string trueName = regParams[6].ToString();
					foreach ( RGScenarioBinParams existingParam in regParamsAttrs )
					{
						if ( existingParam.Params.Count == regParams.Count )
						{
							((RGScenarioParam)existingParam.Params[6]).ParamNm = trueName;
						}
					}
				}

				this.rgScenario.SetRGParams( regParamsAttrs );
                SetDataInRegParamGrid();
				if ( this.isEditing ) 
					this.isEditing = false; 
              
			}
		}

		/// <summary>
		/// Shows the initial and final sums of squares, which the server returns as entries 0 and
		/// 1. They are copied into rgScenario and column 1 of ssqGrid. Without stored parameters,
		/// the labels and cells are reset to blank.
		/// </summary>
		private void SetSSQAttributes()
		{
			int caseId = rgServer.getRegressCaseId ( rgScenario.CaseNm );
			int scenId = rgServer.getScenID ( caseId, rgScenario.ScenarioNm );
			ArrayList attr = rgServer.GetParamsAttrs( caseId, scenId );
			if( attr != null && attr.Count >0 )
			{
				ArrayList ssq = rgServer.GetSumOfSquares( caseId, scenId );
				double initSSQ = (double)ssq[0];
				double finalSSQ = (double)ssq[1];
				rgScenario.InitSSQ = initSSQ;
				rgScenario.FinalSSQ = finalSSQ;
				this.ssqGrid[0,1] = TdmUtils.formatData( initSSQ.ToString() );
				this.ssqGrid[1,1] = TdmUtils.formatData( finalSSQ.ToString() );
			}
			else
			{
				this.lblInitSSQ.Text = "Initial: ";
				this.lblFinalSSQ.Text = "Final: ";
				this.ssqGrid[0,1] = "";
				this.ssqGrid[1,1] = "";
			}

            C1FlexGridUtil.SetDefaultRowColSize(ssqGrid);
		}

		/// <summary>
		/// Opens the detailed-parameter dialog for a binary option when column 1 or 2 is selected;
		/// PROPERTY and ALPHA options are ignored.
		/// </summary>
		private void cmbParamGridCtxMenu_OnClick(object sender, System.EventArgs e)
		{
			int colSel = this.regParamGrid.ColSel;
			if ( colSel == 1 || colSel == 2)
			{
                CalcOption calcOption = null;
                GetAssociatedCalcOpt(out calcOption);
                if (calcOption == null)
                    return;

                string strRegClass = calcOption.RegClass;
                if (strRegClass.Equals("PROPERTY") || strRegClass.Equals("ALPHA"))
                    return;

                int rowSel = this.regParamGrid.RowSel;
				string compi = ( this.regParamGrid[rowSel,1] != null ) 
					? this.regParamGrid[rowSel,1].ToString() : "";
				string compj = ( this.regParamGrid[rowSel,2] != null ) 
					? this.regParamGrid[rowSel,2].ToString() : "";
				// Column 1 can be blank on follow-on rows of a component, so the search walks
				// upward to the nearest filled cell, stopping before row 0. For example, with rows
				// 5 and 4 blank and row 3 holding X, compi becomes X.
				if ( compi == null || compi.Equals("") )
				{
					for ( int row = rowSel - 1 ; row > 0 ; row-- )
					{
						compi = ( this.regParamGrid[row,1] != null ) 
							? this.regParamGrid[row,1].ToString() : "";
						if ( compi != null && !compi.Equals("") )
						{
							break;
						}
					}
				}
				DetailedParamDlg dlg = new DetailedParamDlg( this.rgScenario, calcOption );
				dlg.Compi = compi;
				dlg.Compj = compj;
				dlg.ShowDialog();
			}
		}

		/// <summary>
		/// The menu is rebuilt on every popup, so its single entry appears only while a binary
		/// calculation option is associated.
		/// </summary>
		private void cmbParamGridCtxMenu_Popup(object sender, System.EventArgs e)
		{
			this.cmbParamGridCtxMenu.MenuItems.Clear();
            CalcOption calcOption = null;
            GetAssociatedCalcOpt(out calcOption);
            if (calcOption == null)
                return;
            string strRegClass = calcOption.RegClass;
            if (!strRegClass.Equals("PROPERTY") && !strRegClass.Equals("ALPHA"))
                this.cmbParamGridCtxMenu.MenuItems.Add("Detailed Params ", new System.EventHandler(this.cmbParamGridCtxMenu_OnClick));
		}

        /// <summary>
        /// Deletes the highlighted data sets from the list and from the scenario on the server,
        /// then saves the set-up and clears the data grid.
        /// </summary>
        private void ctxMenuForDataSetsView_OnClick(object sender, System.EventArgs e)
        {
            if (this.selDS.SelectedItems.Count > 0)
            {
                // The items are copied first because removing them from selDS changes the
                // SelectedItems collection while it is being enumerated.
                ArrayList comboItems = new ArrayList();
                foreach (ListViewItem lvi in this.selDS.SelectedItems)
                {
                    comboItems.Add(lvi);
                }

                string case_Name = rgScenario.CaseNm;
                string scenario_Name = rgScenario.ScenarioNm;
                rgServer = RGDataAccess.getInstance();
                int caseId = rgServer.getRegressCaseId(case_Name);
                for (int i = 0; i < comboItems.Count; i++)
                {
                    ListViewItem scIndx = (ListViewItem)comboItems[i];

                    this.selDS.Items.Remove(scIndx);
                    rgServer.RemDataSetScen(caseId, scenario_Name, (int)rgServer.getDSId(caseId, scIndx.Text));
                }
                SetScenarioSetUp();
                ClearDataGrid();

                if (this.selDS.Items.Count == 0 || this.selDS.SelectedItems.Count == 0)
                {
                    this.chkBoxExpData.Enabled = false;
                    this.chkBoxIgnDataSet.Enabled = false;
                    this.chkBoxShowAllComps.Enabled = false;
                    this.chkBoxUncert.Enabled = false;
                    this.chkBoxWeighing.Enabled = false;
                    this.txtBoxDataSetWgh.Enabled = false;
                }
                if (this.selDS.Items.Count == 0)
                {
                    setBorderColor(selDS, Color.Red);
                    setUpGrpBox.Refresh();
                }

                if (this.selDS.Items.Count == 0)
                {
                    setBorderColor(selDS, Color.Red);
                    setUpGrpBox.Refresh();
                    // When the list is empty, the Delete entry at index 0 is removed; loadData
                    // adds it again once data sets are selected.
                    this.ctxMenuForDataSetsView.MenuItems.Remove(this.ctxMenuForDataSetsView.MenuItems[0]);
                }



            }
        }

		/// <summary>
		/// Drops the current data set and empties the data grid, removing every row and column. It
		/// also unchecks the per-data-set boxes and blanks the weight.
		/// </summary>
		public void ClearDataGrid()
		{
			currentDataSet = null;
			if( this.chkBoxExpData.Checked )
				this.chkBoxExpData.Checked = false;
			if( this.chkBoxUncert.Checked )
				this.chkBoxUncert.Checked = false;
			if( this.chkBoxShowAllComps.Checked )
				this.chkBoxShowAllComps.Checked = false;
			if( this.chkBoxWeighing.Checked )
				this.chkBoxWeighing.Checked = false;
			if ( this.chkBoxIgnDataSet.Checked )
				this.chkBoxIgnDataSet.Checked = false;
			this.dataSetGrid.Clear( ClearFlags.All );
            this.dataSetGrid.Rows.RemoveRange ( 0, this.dataSetGrid.Rows.Count );
            this.dataSetGrid.Cols.RemoveRange ( 0, this.dataSetGrid.Cols.Count );
			this.chkBoxIgnDataSet.Checked = false;
			this.txtBoxDataSetWgh.Text = "";    
		}

		/// <summary>
		/// Resolves the scenario's calculation option by name and fills in its details from the
		/// server, or sets the out value to null when the id is not positive. Basic details supply
		/// the regression class from entry 0, the objective from entry 1, the iteration limit from
		/// entry 2 and the tolerance from entry 4.
		/// </summary>
		private void GetAssociatedCalcOpt( out CalcOption calcOption )
		{
            rgServer = RGDataAccess.getInstance();
			string caseNm = rgScenario.CaseNm;
			string calcOptNm = rgScenario.CalcOptNm;
			int caseId = rgServer.getRegressCaseId( caseNm );
			int calcoptid = rgServer.getCalcOption( caseId, calcOptNm );
			if ( calcoptid > 0 )
			{
				calcOption = rgServer.getCalcOption( caseId, calcoptid );
				calcOption.CaseName = caseNm;
				calcOption.CalcOptName = calcOptNm;
			}
			else
			{
				calcOption = null;
				return;
			}

			ArrayList basicDetails = rgServer.GetBasicDetails( caseId, calcoptid );
			// Without basic details, -1 is passed to TranslateRegClassToText.
			short regClass = -1;
			if ( basicDetails != null && basicDetails.Count > 0 ) 
			{
				regClass = (short) basicDetails[0];
				double objectiveFunc = Double.Parse( basicDetails[1].ToString() );
				calcOption.ObjFunction = objectiveFunc.ToString();
				double maxIters = Double.Parse( basicDetails[2].ToString() );
				calcOption.MaxIters = new decimal( maxIters );
				double tolerance = Double.Parse( basicDetails[4].ToString() ); 
				calcOption.Tolerance = tolerance;
			}
			calcOption.TranslateRegClassToText( regClass );
			// ALPHA, EOS and LACT take their system type from GetSystem; for NRTL and TBC, entry 1
			// of the LACT data also sets the NRTL type.
			if ( calcOption.RegClass.Equals("ALPHA") || calcOption.RegClass.Equals("EOS") || calcOption.RegClass.Equals("LACT") )
			{
                short systemNmOpt = rgServer.GetSystem(caseId, calcoptid);
				calcOption.TranslateSystemToText(systemNmOpt);
				if ( calcOption.ModelType.Equals ("NRTL") || calcOption.ModelType.Equals ("TBC") )
				{
					ArrayList lactData = rgServer.GetLactData( caseId, calcoptid );
					short nrtltype = (short)lactData[1];
					calcOption.NrtlType = (CalcOption.e_nrtltype)nrtltype;
				}
			}
			else if ( calcOption.RegClass.Equals ("HMIX") || calcOption.RegClass.Equals ("VMIX") )
			{
                short systemNmOpt = rgServer.GetHmixType(caseId, calcoptid);
				calcOption.TranslateSystemToText( systemNmOpt );
			}
			if ( calcOption.RegClass.Equals ("PROPERTY" ) )
			{
                ArrayList corrValues = rgServer.GetCorrelation(caseId, calcoptid);
				// Correlation values are applied only when exactly five are returned; otherwise
				// the option keeps what the server object held.
				if ( corrValues != null && corrValues.Count == 5 )
				{
					calcOption.TranslateTDepPropToText( (short)corrValues[0] );
					calcOption.Equation = (int)corrValues[1];
					calcOption.LogBasis = (e_logBasis)corrValues[2];
					calcOption.TempUnit = (string)corrValues[3];
					calcOption.PropUnit = (string)corrValues[4];
				}
			}

			// ALPHA also passes through the system branch above, so it receives both a system type
			// and this equation number.
			if ( calcOption.RegClass.Equals ("ALPHA") )
			{
                short equation = rgServer.GetAlphaFrom(caseId, calcoptid);
				calcOption.Equation = (int)equation;
			}
		}
	}
}
