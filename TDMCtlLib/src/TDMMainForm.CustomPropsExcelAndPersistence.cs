using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for TDMMainForm.
	/// </summary>
	// The Left, Right, and ListView events for the tabPage docking are implemented with the markers
	// "#region TabbedControlsFns Left/Right Event Handlers" and "#region TabbedControlsFns ListView Event Handlers"
	public partial class TDMMainForm : System.Windows.Forms.UserControl
	{

		#region methods below primarily handle handle Custom property pulldown menu
		// Handles foreign property selection.
		void configUserPropCtxMenu()
		{
			MenuItem mainItem = userPropCtxMenu.MenuItems.Add("Insert", new EventHandler (userPropMenu_OnClick));

			// No submenus if user deletes property.
			MenuItem delItem = userPropCtxMenu.MenuItems.Add("Delete", new EventHandler	(userPropMenu_OnClick));

			// Get the MenuItems for FixedCompData -- Each item is a related group of properties.
			MenuItem fixItem = mainItem.MenuItems.Add("Fixed");
			addUserPropSubItems(fixItem, typeof(TDMAccess.FixedCompData));

			// Get the MenuItems for CriticalCompData
			MenuItem criticalItem = mainItem.MenuItems.Add("Critical");
			addUserPropSubItems(criticalItem, typeof(TDMAccess.CriticalCompData));

			// Get the MenuItems for MolConstCompData
			MenuItem molConstItem = mainItem.MenuItems.Add("Mol Const");
			addUserPropSubItems(molConstItem, typeof(TDMAccess.MolConstCompData));

			// Get the MenuItems for HeatFormnCompData
			MenuItem heatFormItem = mainItem.MenuItems.Add("Heat Formn");
			addUserPropSubItems(heatFormItem, typeof(TDMAccess.HeatFormnCompData));

			// Get the MenuItems for OtherPropCompData
			MenuItem otherItem = mainItem.MenuItems.Add("Other");
			addUserPropSubItems(otherItem, typeof(TDMAccess.OtherPropCompData));
		}

		// Handles properties that are objects represented as "name" and "NameType",
		// where NameType is "NameTypeCode" & "NameTypeText" or some such.  This class generically handles
		// anything represented with this pattern -- lots of VARCHARs in TDM DB...
		void addUserPropSubItems(MenuItem item, Type t)
		{
			System.Reflection.PropertyInfo[] propArray = t.GetProperties();
			System.Reflection.PropertyInfo[] allArray = typeof(TDMAccess.AllPureCompData).GetProperties();

			foreach (System.Reflection.PropertyInfo pix in propArray)
			{
				MenuItem propItem = item.MenuItems.Add(pix.Name);
				// A menu item is still added when no match is found in AllPureCompData, but it has
				// no entry in the table.
				for (int i = 0; i < allArray.Length; i++)
				{
					if (allArray[i].Name == pix.Name)
					{
						// Index by string hash code: what the mnu Tag is later set to
						userPropTable.Add(pix.Name.GetHashCode(), allArray[i]);
						break;
					}
				}
				propItem.Click += new EventHandler(userPropMenu_OnClick);
			}
		}
		#endregion methods above primarily handle handle Custom property pulldown menu

	
		#region excelbutton_click Excel code
		private void custExcelButton_Click(object sender, System.EventArgs e)
		{
			
			try
			{
				bool bIsServer = TDMAccess.RemoteChannel.getInstance().CHANNEL != null;
				TDMPlot.PlotUtil utilPlot = new TDMPlot.PlotUtil();

				if (!bIsServer)
					utilPlot.LastOpenDirPath = TDMFileDlg.GetLastOpenDirPath();

				bool validFilepath;
				string excelInitialDir;

				string excelFilePath = utilPlot.GetExcelFilePathFromSaveFileDlg(out validFilepath, out excelInitialDir);

				if (!validFilepath)
					return;

				TDMFileDlg fileDlg = new TDMFileDlg();

				if (!bIsServer)
				{
					fileDlg.ForceLoadInitialDir = true;
					fileDlg.InitialDirectory = excelInitialDir;
				}

				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				// Everything from here until the cursor reset runs with the wait cursor. The outer
				// catch only logs, so the reset after it still runs when any step throws.
				C1.C1Excel.C1XLBook	m_xlBook;

				// Create the Excel book.  ::::::::::::
				m_xlBook = new C1.C1Excel.C1XLBook();

				C1.C1Excel.XLSheet m_xlSheet = m_xlBook.Sheets[0];
				m_xlSheet.Name = @"Custom Properties";
				m_xlSheet.DefaultColumnWidth = 1600;

				// Set up some styles to provide for our top row headings
				C1.C1Excel.XLStyle titleRow = new C1.C1Excel.XLStyle(m_xlBook);
				titleRow.Font =  new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);
				titleRow.ForeColor = Color.Gray;
				titleRow.SetBorderStyle(C1.C1Excel.XLLineStyleEnum.Medium);

				C1.C1Excel.XLStyle titleCol = new C1.C1Excel.XLStyle(m_xlBook);
				titleCol.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);
				titleCol.ForeColor = Color.Blue;
				titleCol.SetBorderStyle(C1.C1Excel.XLLineStyleEnum.Medium);

				C1.C1Excel.XLStyle mainData = new C1.C1Excel.XLStyle(m_xlBook);
				mainData.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular); 
				mainData.ForeColor = Color.Black;
				mainData.SetBorderStyle(C1.C1Excel.XLLineStyleEnum.Medium);

				int nRows = gridOth.Rows.Count;
				int nCols = gridOth.Cols.Count;

				int k = 0;

				// Supports skipped Custom property units.
				for (int i = 0; i < nRows; i++)
				{
					for (int j = 0; j < nCols; j++)
					{
						C1.C1Excel.XLCell cell1 = m_xlSheet[i, j];
						if (i == 0)
						{
							cell1.Style = titleRow;
							cell1.Value = gridOth[i, j];
						}
						else if (i == 1)
						{
							cell1.Style = titleRow;
							if (j > 0)
							{
								// Hosted unit controls are matched to columns in order. hc is
								// assumed to be sorted by column index, and a column with no
								// control leaves the unit cell empty.
								if (hc.Count > k)
								{
									if (((HostedControl)hc[k])._col.Index == j)
									{
										HostedControl hCtr = ((HostedControl)hc[k++]);
										AxPVUOMLib.AxPVUOM uomCtl = ((AxPVUOMLib.AxPVUOM)hCtr._ctl);
										cell1.Value = uomCtl.Unit;
									}
								}
							}
						}
						else if (j == 0)
						{
							cell1.Style = titleCol;
							cell1.Value = gridOth[i, j];
						}
						else
						{
							cell1.Style = mainData;
							try
							{
								// Non-numeric data cells, including empty ones, are written as the
								// null-data marker.
								if (gridOth[i, j] == null)
									m_xlSheet[i, j].Value = TDMAccess.TdmUtils.NULLDATA_STR;
								else
									m_xlSheet[i, j].Value = Convert.ToDouble(gridOth[i, j]);
							}
							catch(Exception x)
							{
								m_xlSheet[i, j].Value = TDMAccess.TdmUtils.NULLDATA_STR;
								Console.WriteLine(x.Message);
							}
						}
					}
				}

				try
				{
					// An existing file is deleted first. If it is open in Excel, Delete throws and
					// the message below is shown.
					if(System.IO.File.Exists(excelFilePath))
						System.IO.File.Delete(excelFilePath);

					m_xlBook.Save(excelFilePath, C1.C1Excel.FileFormat.Biff8);
					System.Diagnostics.Process.Start(excelFilePath);
				}
				catch (Exception t)
				{
					MessageBox.Show("Excel File: " + excelFilePath 
						+ ", can not be saved.\nThis file may currently be open in Excel.\nPlease close it in Excel and try again.",
						"Problem saving excel file",MessageBoxButtons.OK,MessageBoxIcon.Error);
					Console.WriteLine(t.StackTrace);						
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
			

		}
		#endregion excelbutton_click Excel code

		#region misc simple helper fns
		private void handleSort(int sortCol, C1.Win.C1FlexGrid.SortFlags sortOrder, C1.Win.C1FlexGrid.C1FlexGrid grid)
		{
			C1FlexGridSortUtil.handleSort(sortCol, sortOrder, grid, PURECOMPTAG.ToString(), CURRENTTAB.ToString());
		}


		private void gridBasic_BeforeSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
		{
			// For PENELOUX, only the first column can be sorted. Sorts on other columns are
			// cancelled.
			if (PURECOMPTAG.ToString().Equals("PENELOUX") && e.Col > 0)
			{
				e.Cancel = true;
				return;
			}

			handleSort(e.Col, e.Order, gridBasic);
			e.Handled = true;
		}

		private void grid1_BeforeSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
		{
			handleSort(e.Col, e.Order, grid1);
			e.Handled = true;
		}

		private void gridOth_BeforeSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
		{
			handleSort(e.Col, e.Order, gridOth);
			e.Handled = true;
		}

		void binGrid_BeforeSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
		{
			handleSort(e.Col, e.Order, binGrid);
			e.Handled = true;
		}

		void binSummaryGrid_BeforeSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
		{
			handleSort(e.Col, e.Order, binSummaryGrid);
			e.Handled = true;
		}
		#endregion misc simple helper fns

		#region structurestab
		// handle changes to the combobox containing phases
		private void cmbPhase_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (currentSel == null)
				return;

			// Manual phase changes are only stored with write access. A phase not listed in the
			// switch leaves index at -1.
			if (isPhaseChangeManual && Convert.ToInt32(WRITEACCESSTAG) == 1)
			{
				int index = -1;

				switch (cmbPhase.SelectedItem.ToString())
				{

					case "Vapor-Liquid":
						index = 3;
						break;
					case "Solid":
						index = 4;
						break;
					case "Liquid-Solid":
						index = 6;
						break;
					case "Vapor-Liquid-Solid":
						index = 7;
						break;

				}

				ListViewItem item = currentSel;
				string alias = item.SubItems[1].Text;
				TDMAccess.LMDataAccess m_TDMDataLib = null;

				m_TDMDataLib = OpenLibForWriting();

				m_TDMDataLib.setCompPhaseInfo(listView1.Tag.ToString(), "PURECOMP", alias, index);

				// mark the data as dirty
				dataModified = true;
			}
		}
		#endregion structurestab

		#region usertab
		// handle changes to the combobox containing the user tab subgroupings
		private void gridx_LostFocus(object sender, System.EventArgs e)
		{

			if(gridx.Row > 0)
				gridx.Select(0,0);

		} 

		public void PersistPredictedData( string xmlPath )
		{
			#region PPDB Data Persistence
			// Note that tmpXml file contains the complete writable database.  This is regardless
			// of the mode
			System.IO.TextReader tr = null;
			try
			{
				
				TDMAccess.LMDataAccess m_TDMDataLib = TDMAccess.LMDataAccess.instance();

				dataModified = true; //  Added moved to place data in main p-db tables

				// We want the dumpXMLComponent to function without regard to count of data structures.
				string tmpFile = xmlPath.Replace( "_.", "_tmp." );
				m_TDMDataLib.ExportComponentToXML( listView1.Tag.ToString(),
					listView1.SelectedItems[0].SubItems[1].Text, tmpFile );

				// These are snapshots taken before any import. They are compared with the
				// post-import data further down, and they are what gets written back when the user
				// declines changes.
				ArrayList originalTdepProps = m_TDMDataLib.GetAllTempDepPropertyData( listView1.Tag.ToString(),
					listView1.SelectedItems[0].SubItems[1].Text );

				object originalFixedPropProps;
				m_TDMDataLib.getPureComponentData( listView1.Tag.ToString(),
					"PURECOMP", 6, listView1.SelectedItems[0].SubItems[1].Text,
						out originalFixedPropProps );
				// The out value from getPureComponentData is discarded. The snapshot taken is
				// GetAllPropertyData, read right after that call, and IsFixedPropDataChanged later
				// casts it to double[].
				originalFixedPropProps = m_TDMDataLib.GetAllPropertyData();

				// Read the xml temp file into a string
				string xmlLine; 
				System.Text.StringBuilder sb;
				tr = new System.IO.StreamReader( tmpFile );
				sb = new System.Text.StringBuilder( "" );
				while ( (xmlLine=tr.ReadLine()) != null)
				{
					sb.AppendLine( xmlLine );
				}
				tr.Close();

				// Read the propgui temp file, replacing the new value for each of the items
				// changed with the change in the xml file
				tr = new System.IO.StreamReader( xmlPath );
				string instr = sb.ToString();

				string[] str;
				int start = -1;
				int fin   = -1;
				int index = -1;
				string value="value="; 

				string molFormula = "";

				while ((xmlLine=tr.ReadLine()) != null)
				{
					xmlLine = xmlLine.Trim();
					if( xmlLine.StartsWith("<property name") )
					{
						// A property line without "value=" leaves str with one element. The str[1]
						// uses below then throw, and the outer catch shows the stack trace.
						str = xmlLine.Split( new string[] {value}, StringSplitOptions.None);

						if( str != null )
						{
							// str[0] is everything before "value=", for example '<property
							// name="Tc" '. When the dumped component already holds that same
							// prefix, its value is replaced in place. Otherwise the property goes
							// through the CASN, formula or append branches below.
							if( (index=instr.IndexOf(str[0])) != -1)
							{
								start = instr.IndexOf( value, index);
								start = instr.IndexOf( "\"", start);

								fin = instr.IndexOf(" />", start + 1);

								// Removes from the opening quote of the old value through the
								// closing " />", which is 3 characters past fin. The right-hand
								// piece of the source line then goes in its place, so the tail of
								// the line is copied as it stands.
								instr = instr.Remove( start, fin-start+3);
								instr = instr.Insert(start, str[1] );
								
							}
							else
							{
								if (xmlLine.StartsWith("<property name=\"CASN\""))
								{
									index = instr.IndexOf("casNum=");
									if(index > -1)
									{
										start = instr.IndexOf("\"", index + 1);
										fin = instr.IndexOf("\"", start + 1);
										// Here the span is only between the two quotes of casNum.
										// The trailing '" />' is stripped from str[1] so that the
										// opening quote it keeps stands in for the removed one.
										instr = instr.Remove( start, fin-start);
										str[1] = str[1].Replace( "\" />", "");
										instr = instr.Insert(start, str[1] );
									}
									else
									{
										str[1] = str[1].Replace( "\" />", "");
										start = instr.IndexOf("name=");
										// When the component has no casNum attribute, one is
										// inserted just before the first "name=" attribute, one
										// character back so that it lands ahead of the separating
										// space.
										instr = instr.Insert(start - 1, " casNum=" + str[1] + "\" " );
									}
								}
								else if (xmlLine.StartsWith("<property name=\"formula\""))
								{
									index = instr.IndexOf("formula=");
									if(index > -1)
									{
										start = instr.IndexOf("\"", index + 1);
										fin = instr.IndexOf("\"", start + 1);
										try
										{
											// This takes the formula text between the first
											// character of str[1] (the opening quote) and its last
											// quote. A value with no quote makes Substring throw,
											// and the catch turns that into "n/a", which skips the
											// formula update.
											molFormula = str[1].Substring( 1, 
												str[1].LastIndexOf("\"") - 1);
										}
										catch (Exception ex)
										{
											Console.WriteLine( ex.Message );
											molFormula = "n/a";
										}
										// An empty formula or "n/a" is never written. In that case
										// the component keeps its existing formula attribute.
										if(molFormula.Trim().Length > 0 && !molFormula.Equals("n/a"))
										{
											instr = instr.Remove( start, fin-start);
											str[1] = str[1].Replace( "\" />", "");
											instr = instr.Insert(start, str[1] );
										}
									}
								}
								//  Handle the DDB item that PGUI doesn't...  (Deliberately dumps it out.)
								else
								{
									// Any other property line missing from the component is
									// inserted one character before "</comp>". Nothing here checks
									// that "</comp>" exists. If it is absent, IndexOf gives -1 and
									// Insert throws.
									instr = instr.Insert( instr.IndexOf( "</comp>") - 1, xmlLine); // Add it unless it's already there.
								}
							}
						}
					}
					else
					{
						//Added altered segments for structures for SMILES and molecule.
						//Specifically, if the current line is smiles, check for smiles in
						//the copy; if there's no smiles, add the SMILES open tag, the SMILES line,
						//and the SMILES close tag before the <comp> close tag.
						string smilesStart = "<smiles>"; 
						string structStart = "<structure>";
						bool smilesStarting = xmlLine.StartsWith(smilesStart);
						bool structStarting = xmlLine.StartsWith(structStart);
						if(smilesStarting || structStarting)
						{
							string currentStart = smilesStarting ? smilesStart : structStart;
							string currentClose = currentStart.Insert( 1, "/" );
							// A <smiles> or <structure> tag is taken to carry its payload on the
							// very next line. That next line is consumed here, so the outer loop
							// never sees it.
							if((xmlLine=tr.ReadLine()) != null)
							{
								index = instr.IndexOf(currentStart);
								if(index > -1)
								{
									// This replaces the text between the newline after the opening
									// tag and the following newline, which is the single payload
									// line, with the new payload.
									index = instr.IndexOf("\n", index);
									fin = instr.IndexOf("\n", index + 1);
									instr = instr.Remove( index, fin-index);
									instr = instr.Insert( index, xmlLine );
						
								}
								else
								{
									// If the component has no such block, a full open tag, payload
									// and close tag block is added before "</comp>".
									instr = instr.Insert( instr.IndexOf( "</comp>") - 1, 
										"\n" + currentStart + "\n" + xmlLine + "\n" + currentClose );
								}
							}
						}
					}
				}

				tr.Close();

				TDMAccess.FileAccess tdmfileAccess = new TDMAccess.FileAccess();
				string userName = tdmfileAccess.getInstance().getUserName();

				TDMAccess.TdmUtils utilObj = new TDMAccess.TdmUtils();

				string tempNewFile = TDMAccess.TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH  + "\\" + utilObj.GetFileNameOnly( libraryNode.Path );

				tempNewFile = utilObj.GetLbFilepath( tempNewFile , true );
				string tempFile = utilObj.GetLbFilepath( actualFileLocation , true );

				// Strip off suffix
				string tmpTempFile = utilObj.GetLbFilepath( tempNewFile, false );
				string tmpTempFile2 = utilObj.GetLbFilepath( tempFile, false );

				// Temporary library changes must be committed and the library released before the
				// per-file opens below. Each tryOpenLibFile then replaces the shared LMDataAccess
				// instance.
				if(m_TDMDataLib != null)
				{
					utilObj.CommitTempLibFileChanges( libraryNode, m_TDMDataLib );
					if(m_TDMDataLib != null)
					{
						m_TDMDataLib.releaseLib();
						m_TDMDataLib.releaseMasterLib();
					}
				}

				string compXml;
				TDMAccess.AlphaCompData alphaProps;
				TDMAccess.PredictionToolAccess.instance().GetTempDepTag( xmlPath, instr, out compXml, out alphaProps );

				PRIMARYFILE = primaryFile;
				tmpFile = tmpFile.Replace( "_tmp.", "_dump.");

				StreamWriter sw = new StreamWriter(tmpFile);
				sw.Write( compXml );
				sw.Close();

				// The import reads from the current library file (tempFile) and writes into the
				// copy in the temporary folder (tempNewFile). All later reads and writes use that
				// copy.
				TDMAccess.LMDataAccess.tryOpenLibFile(tempFile, libraryNode.Password, libraryNode.Type, 1);		
				m_TDMDataLib = TDMAccess.LMDataAccess.instance();

				bool bSuccessfulComponentDump = m_TDMDataLib.ImportComponentfromXML( tmpFile, tempNewFile, 
					listView1.Tag.ToString(), "PURECOMP", libraryNode);

				TDMAccess.LMDataAccess.tryOpenLibFile(tempNewFile, libraryNode.Password, libraryNode.Type, 1);		
				m_TDMDataLib = TDMAccess.LMDataAccess.instance();

				object returnObject;
				m_TDMDataLib.getSmilesData(listView1.Tag.ToString(), "PURECOMP", 
					listView1.SelectedItems[0].SubItems[1].Text, out returnObject);

				if(m_TDMDataLib != null)
					m_TDMDataLib.releaseLib();


				// All of the xmlPath-derived files are deleted here: the source, _tmp, _dump and
				// _compData. The names follow xmlPath by replacing "_." (for example "a_.xml"
				// becomes "a_tmp.xml", "a_dump.xml" and "a_compData.xml").
				if(System.IO.File.Exists( xmlPath ))
					System.IO.File.Delete( xmlPath );

				tmpFile = xmlPath.Replace("_.", "_tmp.");
				if ( System.IO.File.Exists( tmpFile ) )
					System.IO.File.Delete( tmpFile );

				tmpFile = tmpFile.Replace("_tmp.", "_dump.");
				if ( System.IO.File.Exists( tmpFile ) )
					System.IO.File.Delete( tmpFile );

				tmpFile = tmpFile.Replace("_dump.", "_compData.");
				if ( System.IO.File.Exists( tmpFile ) )
					System.IO.File.Delete( tmpFile );
			
				// Alpha data, the enthalpy evaluation and the change review are only done when the
				// imported component has SMILES data.
				if ( returnObject != null && returnObject.ToString().Trim().Length > 0)
				{
					TDMAccess.LMDataAccess.tryOpenLibFile(tempNewFile, libraryNode.Password, 
						libraryNode.Type, 1);
					m_TDMDataLib = TDMAccess.LMDataAccess.instance();

					m_TDMDataLib.setUom( "ALPHA" );
					string[] banks = m_TDMDataLib.getDataBanks( "ALPHA", tempNewFile, 
						tempNewFile, 1 );

					bool addBank = true;
					// The ALPHA bank is matched to the data bank name without regard to case. It
					// is only added when missing, so an existing bank is never added twice.
					for(int i = 0; i < banks.Length; i++)
					{
						if ( banks[i].ToUpper().Equals( listView1.Tag.ToString().ToUpper() ) )
						{
							addBank = false;
							break;
						}
					}
					if ( addBank )
					{
						m_TDMDataLib.AddBank( listView1.Tag.ToString().ToUpper(), "ALPHA" );
					}

					// setPureCompData() requires the following enumeration value for alphaProps.type
					//    PG_ALPHA = 11; => alphaProps.type: 
					//		INORGANIC = 0, CYCLIC = 1, GC = 2, ZWITTERION = 3, CC_COMPLEX = 4, OTHER = 5
					m_TDMDataLib.setPureCompData( tempNewFile, listView1.Tag.ToString(), 
						"ALPHA",
						(int)TDMAccess.PureComponentData.PureCompDataType.ALPHA, 
						listView1.SelectedItems[0].SubItems[1].Text, 
						(object)alphaProps );

					/**************************************************************************************
					 * Enthalpy "Liquid Cp Integration" Evaluate/Save Procedure 
					 *******************************************************************************************/
					// Build a class item containing the needed params.
					TDMAccess.componentInfoCollection factorList = new TDMAccess.componentInfoCollection();
					factorList.compInfo = new TDMAccess.componentInfo[1];
					factorList.compInfo[0] = new TDMAccess.componentInfo();
					factorList.compInfo[0].aliasName = new string[1];
					factorList.compInfo[0].aliasName[0] = listView1.SelectedItems[0].SubItems[1].Text;

					factorList.strDbankName = listView1.Tag.ToString();
					factorList.strLibLocation = tempNewFile;
					factorList.strDbankType = "PURECOMP";

					// Run the simulator to produce updated results
					TDMAccess.PredictionToolAccess.instance().EvaluatePersistEnthalpyIntegrationConst(factorList, libraryNode);

					// Persist these results
					TDMAccess.LMDataAccess.tryOpenLibFile( tempNewFile, libraryNode.Password, libraryNode.Type, 1);		
					m_TDMDataLib = TDMAccess.LMDataAccess.instance();
					// The primary library is set before saving the enthalpy data and running the
					// structure fill.
					m_TDMDataLib.setPrimaryLib( primaryFile );

					TDMAccess.PredictionToolAccess.instance().SaveLiqEnthCorrData( factorList );
					TDMAccess.PredictionToolAccess.instance().FillDataToEmpty( factorList );
					m_TDMDataLib.fillFromStructureCompData(tempNewFile, listView1.Tag.ToString(),
						pureCompTab.Tag.ToString(), listView1.SelectedItems[0].SubItems[1].Text);

					//**********************************************************************************
					// Determine whether Property Constants Tdep params were modified. First, get modified props.
					// Get all properties data
					string cDesc = listView1.Tag.ToString();
					string molName = listView1.SelectedItems[0].SubItems[1].Text;
					ArrayList alNewTempDepPropData = m_TDMDataLib.GetAllTempDepPropertyData(cDesc, molName);
					object newFixedPropProps;
					m_TDMDataLib.getPureComponentData(cDesc, "PURECOMP", 6, molName, out newFixedPropProps);
					newFixedPropProps = m_TDMDataLib.GetAllPropertyData();

					// Find the Indexes of modified props.
					ArrayList alPropCorrIndexList;
					GetModifiedTDepPropList(originalTdepProps, alNewTempDepPropData, out alPropCorrIndexList);

					// Now compare the fixed props.
					bool fixedPropValueChanged = IsFixedPropDataChanged(originalFixedPropProps, newFixedPropProps);

					// A non-short-circuit | is used here. Both operands are already computed, so
					// the result is the same as ||.
					if ((alPropCorrIndexList.Count > 0) | fixedPropValueChanged)
					{
						PropSynTDepOverrideOptsDlg propModOptsDlg = new PropSynTDepOverrideOptsDlg();
						object[] vNotOverrideFlag = alPropCorrIndexList.ToArray();
						propModOptsDlg.SetPropListForDisplay(vNotOverrideFlag, fixedPropValueChanged);
						DialogResult dr = propModOptsDlg.ShowDialog();

						// Now update the tDep & fixed to restore orig values
						if (dr == DialogResult.OK)
						{
							// Handle TDep Changes.
							bool currentTDepValFoundInOverrideList;
							// Changed correlations that are not in the dialog's override list are
							// reset to their original data. Those in the list keep the new values.
							for (int j = 0; j < alPropCorrIndexList.Count; j++)
							{
								currentTDepValFoundInOverrideList = false;
								for (int k = 0; k < propModOptsDlg.tDepPropCorrIndexOverrideCount; k++)
								{
									if ((int)alPropCorrIndexList[j] == propModOptsDlg.tDepPropCorrIndexOverrideList[k])
									{
										currentTDepValFoundInOverrideList = true;
										break;
									}
								}

								if (!currentTDepValFoundInOverrideList)
								{
									TDMAccess.TempDepCompData origTdepCorrData =
										(TDMAccess.TempDepCompData)originalTdepProps[(int)alPropCorrIndexList[j]];
									m_TDMDataLib.setPureCompData(tempNewFile, cDesc,
										"PURECOMP",
										(int)TDMAccess.PureComponentData.PureCompDataType.TEMPDEP,
										molName, (object)origTdepCorrData, (int)alPropCorrIndexList[j]);
								}
							}

							// Handle Fixed Prop Changes
							if (fixedPropValueChanged && !propModOptsDlg.isFixedPropSelected)
							{
								m_TDMDataLib.setPureCompData(tempNewFile, cDesc,
									"PURECOMP",
									(int)TDMAccess.PureComponentData.PureCompDataType.PROPS,
									molName, originalFixedPropProps);
							}

						}
						else
						{
							// Must be no, restore all values
							for (int n = 0; n < alPropCorrIndexList.Count; n++)
							{
								TDMAccess.TempDepCompData origTdepCorrData =
									(TDMAccess.TempDepCompData)originalTdepProps[(int)alPropCorrIndexList[n]];
								m_TDMDataLib.setPureCompData(tempNewFile, cDesc,
									"PURECOMP",
									(int)TDMAccess.PureComponentData.PureCompDataType.TEMPDEP,
									molName, originalTdepProps[(int)alPropCorrIndexList[n]], (int)alPropCorrIndexList[n]);
							}
							m_TDMDataLib.setPureCompData(tempNewFile, cDesc,
								"PURECOMP",
								(int)TDMAccess.PureComponentData.PureCompDataType.PROPS,
								molName, originalFixedPropProps);

						}
					}
					//**************************************************************************************

					if ( m_TDMDataLib != null)
						m_TDMDataLib.releaseLib();
				}
				listView1.BeginUpdate();
				// The selected row is cleared and then reselected to force the listview to
				// refresh. This needs at least one selected item, or [0] throws.
				int index2 = listView1.SelectedIndices[0];
				listView1.SelectedItems.Clear();
				listView1.Items[index2].Selected = true;
				try
				{
					int offset = compRefList.IndexOf( listView1.Items[index2].SubItems[0].Text );
					if(offset > -1)
					{
						if(molFormula.Trim().Length > 0 && !molFormula.Equals("n/a"))
						{
							// The formula cache is chosen by whether a family filter is active. It
							// has to match the list the listview was filled from.
							if(familyNamesCB.Text != "")
								formulaFam[offset] = molFormula;
							else
								formula[offset] = molFormula;
						}
					}
				}
				catch (Exception od)
				{
					Console.WriteLine( od.Message );
				}
				if(molFormula.Trim().Length > 0 && !molFormula.Equals("n/a"))
					listView1.Items[index2].SubItems[2].Text = molFormula;

				// A checked item is unchecked and checked again so that the check handlers run and
				// reload the component.
				if ( listView1.Items[index2].Checked )
				{
					listView1.Items[index2].Checked = false;
					listView1.Items[index2].Checked = true;
				}
				listView1.EndUpdate();
			    #endregion PPDB Data Persistence
					}
			catch (Exception ce)
			{
				if (tr != null)
					tr.Close();
				MessageBox.Show(this, ce.StackTrace );
			}
		}

		// Revised for EO-4.7 and EO-5.
		void GetNewTempRangeDataInOrigTdepUnits(int corrIndex, ArrayList origTempDepData, ArrayList modifiedTempDepData,
			out double tMinUpdated, out double tMaxUpdated)
		{
			TDMAccess.TempDepCompData origRec = (TDMAccess.TempDepCompData)origTempDepData[(int)corrIndex];
			TDMAccess.TempDepCompData modifiedRec = (TDMAccess.TempDepCompData)modifiedTempDepData[(int)corrIndex];

			tMinUpdated = modifiedRec.MINTEMP;
			tMaxUpdated = modifiedRec.MAXTEMP;

			string toTempDepUnit = "K"; // DEFAULT ONLY, placeholder initialization
			string fromTempDepUnit = "K"; // DEFAULT ONLY, placeholder initialization

			// In reviewing the code below, it is not redundant.  Our intent it to conver
			// the unmodified (that is the original) temperature to match the modified data.
			// We do nothing else.  Programmers may choose to add display/message code to 
			// report the before/after temps.

			toTempDepUnit = Enum.GetName(typeof(TDMAccess.TempDepCompData.TEMPERATURECODES), origRec.TEMPUNIT);
			fromTempDepUnit = Enum.GetName(typeof(TDMAccess.TempDepCompData.TEMPERATURECODES), modifiedRec.TEMPUNIT);

			// Limits are converted only when the units differ. The modified range is converted
			// from its own unit into the original unit, so both ranges can be compared in one
			// scale.
			if (origRec.TEMPUNIT != modifiedRec.TEMPUNIT)
			{
				// CONVERT
				tMinUpdated = TDMAccess.UOMServ._instance.convert(tMinUpdated, "temp", fromTempDepUnit, toTempDepUnit);
				tMaxUpdated = TDMAccess.UOMServ._instance.convert(tMaxUpdated, "temp", fromTempDepUnit, toTempDepUnit);
			}
		}

		private bool IsFixedPropDataChanged(object origFixedPropData, object modifiedFixedPropData)
		{
			double[] origFixedData = (double[])origFixedPropData;
			double[] modifiedFixedData = (double[])modifiedFixedPropData;
			bool fixedPropValueChanged = false;

			// NOTE: AS DBDataInfo IS ENUMERATED, WE KNOW THIS COUNT IS VALID.
			for (int i = 0; i < 100; i++)
			{
				if (origFixedData[i] != modifiedFixedData[i])
				{
					fixedPropValueChanged = true;
					break;
				}
			}

			return fixedPropValueChanged;
		}

		// Revised for EO-4.7.
		private void GetModifiedTDepPropList(ArrayList origTempDepData, ArrayList modifiedTempDepData,
			out ArrayList tDepCorrIndex)
		{
			tDepCorrIndex = new ArrayList();
			ArrayList rangeList = new ArrayList();

			TDMAccess.TempDepCompData origRec;
			TDMAccess.TempDepCompData newRec;
			bool valueChanged;

			// TDep data is stored in the ArrayList as Index # fixed at add time.  As yet,
			// the data returned is not sparse, but note expected order doesn't hold either
			// Therefore -- use the index value always in considering List items
			for (int i = 0; i < origTempDepData.Count; i++)
			{
				valueChanged = false;
				origRec = (TDMAccess.TempDepCompData)origTempDepData[i];
				// Both lists are indexed by position. The modified list must be at least as long
				// as the original.
				newRec = (TDMAccess.TempDepCompData)modifiedTempDepData[i];
				// Correlations with no coefficients in the original are never reported, even if
				// the new record has coefficients.
				if (origRec.NUMCOEFFS > 0)
				{
					// This loop runs once. The break statements let each test stop at the first
					// difference, and the final break ends the pass when nothing differs.
					while (valueChanged == false)
					{
						if (origRec.NUMCOEFFS != newRec.NUMCOEFFS)
						{
							valueChanged = true;
							break;
						}

						for (int j = 0; j < origRec.NUMCOEFFS; j++)
						{
							if (origRec[j] != newRec[j])
							{
								valueChanged = true;
								break;
							}
						}
						if (valueChanged)
							break;

						if (origRec.EQNNUM != newRec.EQNNUM)
						{
							valueChanged = true;
							break;
						}

						if (origRec.LOGBASIS != newRec.LOGBASIS)
						{
							valueChanged = true;
							break;
						}

						if (origRec.MAXTEMP != newRec.MAXTEMP)
						{
							valueChanged = true;
							break;
						}

						if (origRec.MINTEMP != newRec.MINTEMP)
						{
							valueChanged = true;
							break;
						}

						if (origRec.MOLEWTBASIS != newRec.MOLEWTBASIS)
						{
							valueChanged = true;
							break;
						}

						if (origRec.PROPUNIT != newRec.PROPUNIT)
						{
							valueChanged = true;
							break;
						}

						if (origRec.TEMPUNIT != newRec.TEMPUNIT)
						{
							valueChanged = true;
							break;
						}

						break;
					}

					if (valueChanged)
					{
						// The stored index is a position in the original list. It is used directly
						// as the TEMPDEP correlation slot when restoring.
						tDepCorrIndex.Add(i);
					}
				}
			}
		}
		#endregion usertab

	#region mnuitemhandling
		public void CallPropSynthesisGui()
		{
            System.Windows.Forms.MenuItem submenu = new MenuItem("Property Synthesis...");
            System.EventArgs args=null;
            ctxMenu_OnClick(submenu ,args);
		}

		public void CallDeleteComponent()
		{

			ctxMenu_OnClick(new MenuItem("Delete this Component"), null);
		}

		public void CallUpdateCompDtls()
		{

			ctxMenu_OnClick(new MenuItem("Update Component details..."), null);
		}
	#endregion // mnuitemhandling

        private void EnablePlotEstimateCommands()
        {
            bool enablebut = (!corrNo.Text.ToString().Equals("None")) && (propUnt.Text.Trim().Length > 0)
				&& (minTVal.VALUE <= maxTVal.VALUE) && (numCoefDisp.Value > 0) && (tempUnt.Text.Trim().Length > 0);
			double tcKelvin = 0.0;
			bool minTGTtc = true;
			bool maxTGTtc = true;
			string propCondMsg;
			int[] primes;
			bool enableResidualPlot;
			bool maxRangeValid;
			bool maxRangeProcValid;

			bool writer = Convert.ToInt32(WRITEACCESSTAG) != 0;
			//PLATO-11724  Readonly mode not to show the error messages
			//Display notification to user when crit data exists.
			bool critDataIsOk = dataValidn.IsMinMaxTempDataValidForCorrWithTc(minTVal.VALUE, maxTVal.VALUE, critCompData.TC,
				tempUnt.Text, corrNo.Text, out tcKelvin, out minTGTtc, out maxTGTtc, out propCondMsg, out primes,
				out maxRangeValid, out maxRangeProcValid, numCoefDisp, tempDepCoeffs, out enableResidualPlot, out _, out _);

			// Critical-data checks only limit the buttons and raise validation in write mode.
			// Read-only mode does not show the error messages.
			if (writer)
			{
				enablebut = enablebut && critDataIsOk;
				if (critDataIsOk == false)
				{
					CancelEventArgs cEvent = new CancelEventArgs();
					minTVal_Validated(minTVal, cEvent);
					minTVal_Validated(maxTVal, cEvent);
				}
			}

			enablebut = enablebut && minTGTtc && maxTGTtc && enableResidualPlot;
            plotBut.Enabled = enablebut;
			propValEstBtn.Enabled = enablebut;

        }

		#region lbl combo tooltip

		private void lblSmiles_MouseHover(object sender, System.EventArgs e)
		{
			proTip.SetToolTip(lblSmiles, lblSmiles.Text);
		}

		private void combobox_MouseHover(object sender, System.EventArgs e)
		{
			ComboBox cmb = (ComboBox)sender;

			proTip.SetToolTip(cmb, cmb.Text);

		}
		#endregion lbl combo tooltip
		
		#region combochanges

		private void cmbTempDepCompList_SelectedValueChanged(object sender, EventArgs e)
		{
			if (currentTab == "TempDep")
			{
				// Unsaved edits to the previous component's correlation are written before the new
				// component is loaded.
				if (tDepChanged)
					writeTDepData();
				boolError = false;
				tDepChanged = false;
				checkRequiredTdepProps();
				componentTempDepProps(sender);
				Control[] toReset = new Control[] {RestoreDefBtn, corrNo};
				TDMGuiUtil.HandleGuiEnabling(cmbTempDepCompList, (Control)tabPage2, currentSel, toReset);
			}
		}

		private void cmbUnifacCompList_SelectedValueChanged(object sender, EventArgs e)
		{
			if (currentTab == "UNIFAC")
			{
				if (dataModified)
					writeStructuresData();
				object structData = new TDMAccess.UnifacCompData();
				Type type = typeof(TDMAccess.UnifacCompData);
				handleStructures(TDMAccess.PureComponentData.PureCompDataType.UNIFAC, structData, type);
				Control[] toReset = new Control[] {unfBut, btnFillfromStructure};
				TDMGuiUtil.HandleGuiEnabling(cmbUnifacCompList, (Control)tabPage3, currentSel, toReset);
			}
		}
		private void cmbBasicCompList_SelectedValueChanged(object sender, EventArgs e)
		{
			if (currentTab == "Basic")
			{
				loadBasicData();
				TDMGuiUtil.HandleGuiEnabling(cmbBasicCompList, (Control)selCompBox, currentSel, cmbPhase);
			}
		}

		private void cmbBinaryDataCompList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (currentTab == "Data")
			{
				displayBinaryData();
				TDMGuiUtil.HandleGuiEnabling(cmbBinaryDataCompList, (Control)tabPage7, currentSel);
			}
		}

		#endregion combochanges

		// The Left/Right Event handlers (.TabbedControlsFns:) for the DockTC used in the smaller
		// DOF component property panels (this guy) have been moved down near the buildTab docking
		// code to make things a little cleaner.
		#region TabbedControlsFns ListView Events

		/// <summary>
		/// This method selectively sets the userPropList to true (gets data) for data layout that are currently
		/// displayed. 
		/// </summary>
		/// <param name="tmpUserPropList">A boolean list for each property in the Define Custom Property View Dialog.</param> 
		public void SetCurrentDBPropList(System.Collections.ArrayList tmpUserPropList)
		{
			userPropList = tmpUserPropList;
		}

		/// <summary>
		/// This method gets a shallow copy of the user prop list.
		/// </summary>
		public System.Collections.ArrayList GetCurrentDBPropList()
		{
			// A shallow copy is returned: the list is new, but its elements are shared.
			return (System.Collections.ArrayList)userPropList.Clone();
		}

		/// <summary>
		/// Opens the custom property list designer and, when confirmed, takes over the
		/// selected property list and refreshes the displayed data.
		/// </summary>
		private void btnDefineCustomPropView_Click(object sender, System.EventArgs e)
		{
			CustomPropListDesign cpl = new CustomPropListDesign();
			cpl.PROPLISTSELECTED = userPropList;
			if  (cpl.ShowDialog() == DialogResult.OK)
			{
				userPropList = cpl.PROPLISTSELECTED;
				// New below for EO-4.7.  DataSyn State Machine Runs Otherwise.
				pureCompTab_SelectedIndexChanged(listView1, e);
			}

		}
		#endregion Tabbed ListView change event
		#region The code below is mostly generic for several tabs and is about moving from a
		//Tabbed Control to one of its tabs.
		// NOTE: This button is visible ONLY on the unif tab and should be named carefully.
		private void SetFillButtonGUIState()
		{
			// Turn off if this is the last calulating row, we're not on the unif tab or in readonly mode.
			if (currentTab.Equals("UNIFAC"))
			{
				// Note to drop the OOB title row - hence Rows.Count > 1.
				btnFillfromStructure.Enabled = (gridx.Rows.Count > 1
				&& Convert.ToInt32(WRITEACCESSTAG) != 0);
			}
		}

		private void btnFillfromStructure_Click(object sender, System.EventArgs e)
		{
			TDMAccess.TdmUtils util = new TDMAccess.TdmUtils();

			currentSel = TDMGuiUtil.getCheckedLVItemForSelectedComp(checkedComps,cmbUnifacCompList.Text);
			TDMAccess.LMDataAccess m_TDMDataLib = null;
			m_TDMDataLib = OpenLibForWriting();
			// Pending changes are committed and the library released before reopening, so that the
			// clear and fill run on fresh data.
			util.CommitTempLibFileChanges( libraryNode, m_TDMDataLib );

			if(m_TDMDataLib != null)
			{
				m_TDMDataLib.releaseLib();
				m_TDMDataLib.releaseMasterLib();
			}

			m_TDMDataLib = OpenLibForWriting();

			int currentCorr;
			int currentIndex = 8;

			// This clears correlation slots 0 through 12 of data type 8 before the structure fill
			// recomputes them.
			for (int i = 0; i < 13; i++)
			{
				currentCorr = i;
				m_TDMDataLib.clearTempDepData(listView1.Tag.ToString(),listView1.Tag.ToString(),pureCompTab.Tag.ToString(),
					currentIndex, currentSel.SubItems[1].Text,currentCorr);
			}
			// Prevent possible overwrite error.
			m_TDMDataLib.setPrimaryLib(primaryFile);

			int errorInStructure = m_TDMDataLib.fillFromStructureCompData(listView1.Tag.ToString(),listView1.Tag.ToString(),
                pureCompTab.Tag.ToString(),currentSel.SubItems[1].Text);
            // A result of -1 means the fill failed. The original library file is copied back over
            // the temporary one and the component is left unmodified.
            if (errorInStructure == -1)
            {
                util.PopUpForFillStructureFailure(currentSel.SubItems[0].Text);
                util.CopyFileFromOrigToTemp( libraryNode, m_TDMDataLib );

                if(m_TDMDataLib != null)
                {
                    m_TDMDataLib.releaseLib();
                    m_TDMDataLib.releaseMasterLib();
                }
				dataModified = false;
            }
			else
			{
				dataModified = true;
            }
		}

		/// <summary>Tied into the EditCommands tstrip item, this fn is a server pass-through
		/// into the DataGridView specific code below.</summary>
		public void CopyDataFromComponentCtl()
        {
            KeyEventArgs ke = new KeyEventArgs(Keys.C);
            Control ctrl = this.ActiveControl;

			if (ctrl != null)
            {
                if (ctrl is C1.Win.C1FlexGrid.C1FlexGrid)
                {
                    // For any grid, the active grid's selection is checked and copied.
                    C1.Win.C1FlexGrid.C1FlexGrid activeGrid = (C1.Win.C1FlexGrid.C1FlexGrid)ctrl;
                    if (((activeGrid.RowSel >= 0) && (activeGrid.ColSel >= 0)))
                        eventUtil._flex_keyDown(activeGrid, ke);
                }
                else if (ctrl is TextBox)
                {
                    TextBox tb = (TextBox)ctrl;
                    tb.Copy();
                }
                else if (ctrl is C1Float)
                {
                    C1Float c1f = (C1Float)ctrl;
                    c1f.c1NumericEdit1.Copy();
                }
                else if (ctrl is BinaryDataAddUserCtlUtil)
                {
                    C1.Win.C1FlexGrid.C1FlexGrid fg = CheckAndInvokeGridKeyDownEvent(ctrl);
                    if (fg != null)
                    {
                        if (((fg.RowSel >= 0) && (fg.ColSel >= 0)))
                            eventUtil._flex_keyDown(fg, ke);
                    }
                }
            }
        }
		#endregion Tabbed Control Misc pieces
	}
}
