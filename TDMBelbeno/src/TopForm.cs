/*
 * Handles the form's import, mode-switch and toolbar actions for the component data library
 * manager. The import handler uses the clicked menu item's text to set up a file dialog, then
 * finds the target library and bank from treeView1 and the libraries table. It then imports either
 * components (native XML, or ThermoML parsed on a worker thread that fills a ThermoMLDataCtl
 * dialog) or a whole databank, and rebuilds the matching tree nodes. Mode switching flips the
 * shared isRegressMode flag, which decides which control occupies cell (1,0) of tableLayoutPanel1,
 * which menus show and whether regressTopCtl calls back into the form. Entering regress mode
 * releases the LMDataAccess library before RGDataAccess reconnects, and leaving it disconnects
 * RGDataAccess.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using TDMAccess;
using TDMCtlLib;
using RegressCtlLib;
using PPDXImport;
using System.ComponentModel;


namespace TDMBelbeno
{
	public partial class TopForm : System.Windows.Forms.Form
	{


		#region MenuClickHandlers

		/// <summary>
		/// Serves every import menu item. The sender must be a MenuItem because it is cast. Its
		/// text, upper-cased, picks the path: "THERMOML", "PPDX" or "DIPPR" choose the file type.
		/// Later, "COMPONENT" or "THERMOML" selects component import, and any other text selects
		/// databank import.
		/// </summary>
		private void menuImportComp_Click(object sender, System.EventArgs e)
		{
            // The view option is turned back on only at the end of a successful component import.
            tdmMainForm2.enableViewOption(false); //CR-XXX
			TDMFileDlg fileDlg = new TDMFileDlg();
			fileDlg.isFileNameCheckRequired = true;   //CR-xxx
			bool chkFromThermoML = false;
            bool chkFromPPDX = false;
            bool chkFromDIPPR = false;
			// Records whether a databank node is selected. This flag feeds the ThermoML library
			// lookup and, when no library is found, lets the selected node's text become the bank
			// name.
			bool flg = isDataBankNodeSelected();
			// Collects error text from the data access import calls, so the final failure message
			// can show it.
			StringBuilder sbErr = new StringBuilder("");  //CR-8254
			
			// When any system libraries are loaded, the dialog opens in the current user's library
			// folder.
			if (sysLibs.Length > 0)  // 2007.12.27, So library import dialog always shows current user library
			{
				string p = fileAccessObj.getInstance().GetUserLibraryFolderPath();
				fileDlg.InitialDirectory = p;
			}

            // Each flag is set when its keyword appears anywhere in the menu text, in any letter
            // case.
            chkFromThermoML = ((MenuItem)sender).Text.ToUpper().IndexOf("THERMOML") != -1;
            chkFromPPDX = ((MenuItem)sender).Text.ToUpper().IndexOf("PPDX") != -1;
            chkFromDIPPR = ((MenuItem)sender).Text.ToUpper().IndexOf("DIPPR") != -1;

            // The PPDX and DIPPR branches keep this single-space name, while the ThermoML and
            // default branches replace it with "*.xml".
            fileDlg.FileName = " ";

			if(chkFromThermoML)
			{
				fileDlg.Filter = "ThermoML file(*.xml)|*.xml|All files (*.*)|*.*";
				fileDlg.Title = "Select the ThermoML (.xml) file";
				// Accepting a directory lets a wildcard name such as "*.xml" reach the code below,
				// which then imports every .xml file in the last opened directory.
				fileDlg.AcceptDir = true;
                fileDlg.DefaultExt = "xml";
                fileDlg.FileName = "*.xml";
			}
            else if (chkFromPPDX)
            {
                // LACT activity model methods are refused before any dialog is shown.
                if (isLACTMethod(dBankType))
                {
                    MessageBox.Show(this, "PPDX import is not supported for LACT Activity\nmodel methods. Please select A,B,C,D or DL/CL only", "Operation Aborted", MessageBoxButtons.OK);
                    return;
                }
                else
                {
                    fileDlg.Filter = "PPDX file(*.ikc)|*.ikc|All files (*.*)|*.*";
                    fileDlg.Title = "Select the PPDX (.ikc) file";
                    fileDlg.DefaultExt = "ikc";
                    // The PPDX file is handled by fd_FileOk through the dialog's FileOK event.
                    // After the dialog closes, this method does nothing more for PPDX.
                    fileDlg.FileOK += new CancelEventHandler(fd_FileOk);
                }
            }
            else if (chkFromDIPPR)
            {
                fileDlg.Filter = "DIPPR file(*.mdb)|*.mdb|All files (*.*)|*.*";
                fileDlg.Title = "Select the DIPPR (.mdb) file";
                fileDlg.DefaultExt = "mdb";
                // DIPPR uses the same FileOK hook as PPDX.
                fileDlg.FileOK += new CancelEventHandler(fd_FileOk);
            }

            else 
			{
				fileDlg.Filter = "Library-Manager or ThermoML file(*.xml)|*.xml|All files (*.*)|*.*";
				fileDlg.Title = "Select the xml file";
                fileDlg.DefaultExt = "xml";
                fileDlg.FileName = "*.xml";
			}

			fileDlg.FilterIndex =0;
			fileDlg.ShowDialog();

            // A cancelled dialog or a bad path ends the import here.
            if (!fileDlg.FilePathValid) return; // Invalid File specified

            // For PPDX/DIPPR Import, the Library will be closed at the start and once import completes the newly
            // imported library will opened.
            if (chkFromPPDX||chkFromDIPPR) return;

            string fileName = fileDlg.FileName;
			bool fileValidated = false;
			 

			// ThermoML path: validate the file, save pending edits, find the target library, then
			// reselect the target bank in the rebuilt tree.
			if(chkFromThermoML)
			{
				ThermoMLDataAccess thermoMLCompImpObj = new ThermoMLDataAccess();
				thermoMLCompImpObj.FilePath = fileName;
				fileValidated = thermoMLCompImpObj.IsValidFile();

				// A wildcard name is let through even when it does not validate, because the
				// multi-file loop further down expands it.
				if(!fileValidated && (!fileName.Contains("*.")))
				{
					MessageBox.Show("Import from: "+fileName+",failed.\nPlease check and validate the input xml file","XML Import Failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}

				// user done with changes, enabling the x-node import 
				// !***Called to Start Import Transaction
				if (this.tdmMainForm2.DATAMODIFIED || dataModified) // Named Parameter Change
				{
					menuFileSave_Click(this.menuImportComp, e);
					dataModified=false;
					this.tdmMainForm2.DATAMODIFIED = false;
				}

				bool createNew;
				string newBankName;
				LibraryNode newBankLibrary;
				//Retrieve the target library - the one user selected to import into or one from xml saved already
				bool found = thermoMLCompImpObj.GetThermoMLLibraryDetails(fileName,currentNodeData,flg,out createNew,out newBankName,out newBankLibrary);
				if (found)
				{
					if (!createNew)
					{
                        addFile(newBankLibrary.Path, false, false, fileDlg.SharedUserLibrary); // 7802: Add System Lib to RG Registry
					}
				}
				else
				{
					if (flg) newBankName = treeView1.SelectedNode.Text;
				}
					
				//CR: 8281 - If library is password protected inform the user
				if(newBankLibrary.UserAccess != 0 && newBankLibrary.Password.Length == 0)
				{
					MessageBox.Show("The library \""+newBankLibrary.LibName+"\"("+newBankLibrary.Path+") is protected,\nplease supply the password.", "Protected library", MessageBoxButtons.OK);
					return;
				}
					
				currentNodeData = newBankLibrary;
				// The bank name is cut to its first 8 characters before the tree search. For
				// example, a 10-character name loses its last two characters.
				if (newBankName.Length > 8) 
				{
					newBankName = newBankName.Substring(0,8); //CRID8082
				}
				
				// After the tree is rebuilt, the library node whose Tag equals the library path is
				// found, then the bank whose text matches the name ignoring case. Setting both
				// loop counters to their limits, together with the break, ends both loops once the
				// bank is selected.
				updateTreeForBankType();
				for(int lib=0;lib<treeView1.Nodes[0].Nodes.Count;lib++) 
				{
					if(newBankLibrary.Path.Equals(treeView1.Nodes[0].Nodes[lib].Tag.ToString())) 
					{
						for(int bank=0;bank<treeView1.Nodes[0].Nodes[lib].Nodes.Count;bank++) 
						{
							if(newBankName.ToUpper().Equals(treeView1.Nodes[0].Nodes[lib].Nodes[bank].Text.ToUpper())) 
							{
								// import should select the bank
								this.treeView1.SelectedNode = treeView1.Nodes[0].Nodes[lib].Nodes[bank];
								bank = treeView1.Nodes[0].Nodes[lib].Nodes.Count;
								lib = treeView1.Nodes[0].Nodes.Count;
								break;
							}
						}
					}
				}
			}
			
				// user done with changes, enabling the x-node import 
				// !***Called to Start Import Transaction
				if (this.tdmMainForm2.DATAMODIFIED || dataModified) // Named Parameter Change
				{
					menuFileSave_Click(this.menuImportComp,e);
					dataModified=false;
					this.tdmMainForm2.DATAMODIFIED = false;
				}

			string name = fileAccessObj.getInstance().getUserName();
			TdmUtils utilObj = new TdmUtils();

			// By default the library path is built from the temp folder plus the file name of the
			// current node's library. For databank imports (text without "COMPONENT", not
			// ThermoML), the selected node's Tag is used instead, so that node must be a library
			// node.
			string libPath = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH+@"\"+utilObj.GetFileNameOnly(currentNodeData.Path);
			libPath = utilObj.GetLbFilepath(libPath,true);
			if ((((MenuItem)sender).Text.ToUpper().IndexOf("COMPONENT")==-1) && !chkFromThermoML) 
			{
				libPath = treeView1.SelectedNode.Tag.ToString();
			}
			libPath = utilObj.GetLbFilepath(libPath,true);
			LibraryNode thisNodeData = null;

			// A node directly under "Registered Libraries" is a library and is looked up by its
			// own text. Any other node is a bank and is looked up by its parent's text.
			if (treeView1.SelectedNode.Parent.Text == "Registered Libraries") 
			{
				thisNodeData = (LibraryNode)libraries[treeView1.SelectedNode.Text];
			}
			else 
			{
				thisNodeData = (LibraryNode)libraries[treeView1.SelectedNode.Parent.Text];
			}

			// With no library open, the tree's mouse-down handler is run as if the selected node
			// were clicked, with forceMouseDownEvent set. The library file is then opened with the
			// node's password and access level.
			LMDataAccess dataAccessObj = LMDataAccess.instance();
			if(dataAccessObj == null)

			{
				this.forceMouseDownEvent = true;
				this.treeView1_MouseDown(sender, new MouseEventArgs(MouseButtons.Left, 1, treeView1.SelectedNode.Bounds.X + this.shiftLocation, treeView1.SelectedNode.Bounds.Y + this.shiftLocation, 1));
				this.forceMouseDownEvent = false;
				if(LMDataAccess.tryOpenLibFile(libPath,thisNodeData.Password,thisNodeData.UserAccess,1))
				{
					dataAccessObj = LMDataAccess.instance();
				}
			}

			// Nothing is imported, and no message is shown, unless library access was obtained.
			if (dataAccessObj != null)
			{
				string targetBank = treeView1.SelectedNode.Text;

				// we need to know all existing aliases in this bank
				ThermoMLDataAccess compImportObj = new ThermoMLDataAccess();
				// Existing aliases in the target bank are read while the library is open. The
				// library is released right afterwards.
				compImportObj.allExistingAliases = utilObj.GetAllAliasesInDataBank(thisNodeData, targetBank, dataAccessObj);
					
				dataAccessObj.releaseLib();

				fileValidated = false;
				TDMAccess.FileAccess FileAccessObj = new TDMAccess.FileAccess();

				// Component branch: native XML is tried first, and ThermoML is used as the
				// fallback or the direct choice.
				if ((((MenuItem)sender).Text.ToUpper().IndexOf("COMPONENT")!=-1) || (((MenuItem)sender).Text.ToUpper().IndexOf("THERMOML")!=-1))
				{
					bool viewThermo = false;

					// Native import runs only when the file exists. Any error text it reports is
					// kept in sbErr.
					if (!chkFromThermoML) 
					{
						fileValidated = FileAccessObj.FileExists(fileName); //CRID 8079
						if (fileValidated) 
						{	
							fileValidated = dataAccessObj.ImportComponentfromXML(fileName, libPath, targetBank, dBankType, thisNodeData); //CRID 8079				
							sbErr.Append(dataAccessObj.GetImportError());//CR-8254
						}
					}

					// This starts true and is only combined with | below, so it is true when it is
					// written to the modified flags.
					bool originalLibraryModified = true;

					// If we are handling the enhanced ThermoML, we sort of have to bypass some checks..
					// Therefore, we get the thermo data access object directly to verify the format
					//
					// if the validation using native import fails, then we give it a chance to use the enhanced Thermo import...

					if (!fileValidated)
					{
						string impFName = fileDlg.FileName;  // either this or input io.path or directory path

						// Only a name containing a dot (a file or a wildcard) gets the ThermoML
						// attempt.
						if (impFName.IndexOf('.') != -1)
						{
							dataAccessObj.releaseLib();

							string [] fileList = new string[] { fileName };

							// A wildcard name is replaced by all .xml files in the dialog's last
							// opened directory. With more than one file, each dialog is set to
							// exit on its own.
							if (fileName.Contains("*."))
							{
								fileList = Directory.GetFiles(TDMFileDlg.GetLastOpenDirPath(), "*.xml");
							}

							bool multipleFiles = fileList.Length > 1;

							for (int idx = 0; idx < fileList.Length; idx++)
							{
								compImportObj = new ThermoMLDataAccess();
								compImportObj.FilePath = fileList[idx];
								// Because || short-circuits, once one file has validated,
								// IsValidFile is not called here for later files, and each later
								// file goes straight to the dialog.
								fileValidated = fileValidated || compImportObj.IsValidFile();
								viewThermo = fileValidated;


								if ((fileValidated) && (viewThermo))
								{
									// One dialog per file, given the target library node, bank and
									// primary library file.
									ThermoMLDataCtl compCtl = new ThermoMLDataCtl();
									compCtl.currNode = thisNodeData;
									compCtl.currBank = targetBank;
									compCtl.primLibFile = primaryFile;
									compCtl.autoExit = multipleFiles;

									// The worker thread reports diagnostics, component details and
									// status text to the dialog through these delegates.
									DiagnosticsMessageDelegate diagMsgDelegate = new DiagnosticsMessageDelegate(compCtl.SetDiagnosticsMessage);
									ComponentDetailsDelegate compDtlsDelegate = new ComponentDetailsDelegate(compCtl.SetComponentDtls);
									StatusDelegate statusDelegate = new StatusDelegate(compCtl.SetStatusMessage);

									// The worker runs the parse stages in order: load, basic
									// component details, mapping to aliases in the target bank,
									// then property processing. Each Get call reads what the
									// stages before it produced, and each stage's diagnostics text
									// is sent to the dialog.
									Thread th = new Thread(new ThreadStart(delegate
									{
										string importCompletedMessage = "Import completed";

										try
										{
											ThermoMLDiagnosticUtil diagUtil = new ThermoMLDiagnosticUtil();

											// Adding first check to see if it is pure/mixture file.
											compImportObj.IsValidFile();
											statusDelegate("Deserializing ThermoML data....");
											compImportObj.LoadData();

											StringBuilder tmpBuffer = diagUtil.GetDiagnosticHeader(fileList[idx]);//CR9069
											diagMsgDelegate(tmpBuffer.ToString());

											statusDelegate("Fetching basic component  details from the file....");
											compImportObj.ProcessBasicComponentDetails();
											tmpBuffer = diagUtil.GetComponentDtlsFromFile(compImportObj);
											diagMsgDelegate(tmpBuffer.ToString());
											
											statusDelegate("Mapping the imported ThermoML component(s) to the corresponding component found  in system/current-user library (TDM)....");
											compImportObj.MapComponentNameToTDMAlias(thisNodeData, targetBank);
									
											Hashtable CASNCompMap;
											Hashtable CASNCompTDMBasicDtlsMap;
											Hashtable OrgCompMap, OrgCompTDMBasicDtlsMap;
											compImportObj.GetCompDetails(out CASNCompMap,out CASNCompTDMBasicDtlsMap,out OrgCompMap, out OrgCompTDMBasicDtlsMap);			
											tmpBuffer = diagUtil.GetTDMMappedComponentDetails(CASNCompTDMBasicDtlsMap,OrgCompTDMBasicDtlsMap);
											diagMsgDelegate(tmpBuffer.ToString());
											
											// The dialog receives the CASN-keyed and Org-keyed
											// maps before compDtlsDelegate tells it to show the
											// component details.
											compCtl.CASNCompMap = CASNCompMap;
											compCtl.CASNCompTDMBasicDtlsMap = CASNCompTDMBasicDtlsMap;
											compCtl.OrgCompMap = OrgCompMap;
											compCtl.OrgCompTDMBasicDtlsMap = OrgCompTDMBasicDtlsMap;
											compDtlsDelegate();

											statusDelegate("Fetching the fixed & temperature dependent property details of the components....");									
											compImportObj.ProcessComponentPropertyDetails();	
											compImportObj.SynchronizeMiscData();
											compImportObj.HandleTempDepDataTransformation();
											Hashtable fixedPropCASNMap, tempDepPropCASNMap, fixedOrgMap, tempDepOrgMap;
											compImportObj.GetFixedTempDepPropDetails(out fixedPropCASNMap, out tempDepPropCASNMap, out fixedOrgMap, out tempDepOrgMap);

											Hashtable miscPropCASNMap, miscOrgMap;
											compImportObj.GetMiscPropDetails(out miscPropCASNMap, out miscOrgMap);
											
											tmpBuffer = diagUtil.GetCompPropertyDtls(fixedPropCASNMap, tempDepPropCASNMap, fixedOrgMap, tempDepOrgMap, miscPropCASNMap, miscOrgMap);
											diagMsgDelegate(tmpBuffer.ToString());
										}
										catch (Exception ex)
										{
											System.Console.WriteLine(ex.StackTrace);
											importCompletedMessage = "Import aborted";
										}
										finally
										{
											statusDelegate(importCompletedMessage);
										}
									}));

									th.Start();

									// The modal dialog runs on this thread while the worker fills
									// it, so the file loop waits for each dialog to close.
									DialogResult compImportRes = compCtl.ShowDialog(this);

									// Only OK saves: the alias choices made in the dialog are
									// written into the target bank.
									if (compImportRes == DialogResult.OK)
									{
                                        Hashtable thermoMLCompAlias;
										Hashtable thermoMLCompKeyTDMAlias;

                                        compCtl.GetThermoMLCompKeyTDMAlias(out thermoMLCompAlias, out thermoMLCompKeyTDMAlias);

										bool tmpOriginalLibVersion = compImportObj.SaveComponentDetails(thisNodeData, targetBank, thermoMLCompAlias, thermoMLCompKeyTDMAlias);
										originalLibraryModified = originalLibraryModified | tmpOriginalLibVersion;
									}

									compCtl.Dispose();
								}
							}
						}
					}

					// On success, the component list is reloaded using the selected node's integer
					// Tag, the family names are refreshed, the view is re-enabled and the data is
					// marked modified.
					if (fileValidated)
					{
						tdmMainForm2.loadList(false, Convert.ToInt32(treeView1.SelectedNode.Tag));
						LoadFamilyNames();
						this.tdmMainForm2.enableViewOption(true); //CR-XXX							
						dataModified = originalLibraryModified;
						tdmMainForm2.DATAMODIFIED= originalLibraryModified;//CRID 8064;	
                        tdmMainForm2.updateCheckedItemsData();
					}
				} //end native component import (invenio, native, thermoml)
				else	//here is the DataBank Import code
				{
					XmlDocument doc = new XmlDocument();
					// Leaving the resolver null means external resources such as DTDs are not
					// fetched while loading.
					doc.XmlResolver = null;

					fileValidated = FileAccessObj.FileExists(fileName);
					if(fileValidated)
					{
						try 
						{
							// A file that fails to parse as XML is treated as a failed import, not
							// a thrown error.
							doc.Load(fileName);
						}
						catch (Exception excep)
						{
							System.Console.WriteLine("The loaded file is an invalid file");
							System.Console.WriteLine(excep.StackTrace);
							fileValidated = false;
						}
					}

					if(fileValidated)
					{												
						string impBankName = null;
						string impBankType = "PURECOMP";

						// Only the document's top-level nodes are scanned. The first "bank"
						// element with a name attribute supplies the bank name, and its type
						// defaults to "PURECOMP" when the attribute is absent.
						foreach (XmlNode dataNode in doc) 
						{
							if (dataNode.Name != null && dataNode.Name.Equals("bank")) 
							{
								if(dataNode.Attributes["name"] != null )
								{
									impBankName = dataNode.Attributes["name"].Value;
									if(dataNode.Attributes["type"] != null )
									{
										impBankType = dataNode.Attributes["type"].Value;
									}
									break;
								}
							}
						}

						fileValidated = impBankName != null;

						if(fileValidated)
						{
							// The import is confirmed before an existing bank is overwritten, so a
							// cancel leaves the library and its tree as they were.
							DialogResult chkImport = MessageBox.Show(this,"If you select OK, this library will be saved upon successful import.\nIf you need to undo this import, use the 'Delete Databank' option after Importing.",
								"Import Data", MessageBoxButtons.OKCancel,
								MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

							// Cancel returns without a message and leaves the library unchanged.
							if (chkImport == DialogResult.Cancel)
							{
								return;
							}

							// The library is reopened to list the existing banks of the current
							// type.
							dataAccessObj = OpenLib(1);
							// we need to know if the target bank already exists
							string[] dBanks = dataAccessObj.getDataBanks(dBankType,libPath,"",0);
							
							int selNodeIndex = -1;
							
							// Names are compared case-sensitively. Yes deletes the old bank and
							// records its tree index. No, or a failed delete, closes the file and
							// ends the import.
							for(int bankCnt=0;bankCnt<dBanks.Length;bankCnt++) 
							{
								if(impBankName.Equals(dBanks[bankCnt])) 
								{
									DialogResult result = MessageBox.Show("The Databank : "+impBankName+" you are trying to import, already exists in the Library : "+treeView1.SelectedNode.Text+"\nDo you want to overwrite?",
										"Existing DataBank Overwrite", MessageBoxButtons.YesNo,MessageBoxIcon.Question);

									if (result == DialogResult.Yes)
									{
										if (dataAccessObj.DeleteBank(impBankName,dBankType))
										{
											foreach (TreeNode tNode in this.treeView1.SelectedNode.Nodes)
											{
												if(dBanks[bankCnt].Equals(tNode.Text))
												{
													selNodeIndex = tNode.Index;
													break;
												}
											}
										}
										else
										{
											MessageBox.Show("Import from: "+fileName+",failed.\nPlease check and validate the input xml file","XML Import Failed",MessageBoxButtons.OK,MessageBoxIcon.Warning);
											dataAccessObj.closeFile();
											return;
										}
									}
									else
									{
										dataAccessObj.closeFile();
										return;
									}
									break;
								}
							}

							// The library is released before the import call. The import opens the
							// file by its path, and the library is reopened afterwards to read back
							// the bank list.
							dataAccessObj.releaseLib();
							// The tree node is removed only when an existing bank was deleted.
							if (selNodeIndex != -1)
							{
								// The old tree node goes with its deleted bank.
								this.treeView1.SelectedNode.Nodes.RemoveAt(selNodeIndex);
							}

							// The bank import uses the current bank type, not the type read from
							// the file.
							fileValidated = dataAccessObj.ImportBankfromXML(fileName,libPath, dBankType,thisNodeData);//CRID 8079& 8008
							sbErr.Append(dataAccessObj.GetImportError());//CR-8254
							
							//CRID 8038&8032
							if(fileValidated)
							{
								// On success, the library is reopened to read the new bank list. A
								// replaced bank gets a node at its old index, named from the same
								// index in the new list. A new bank is appended under its imported
								// name.
								if(LMDataAccess.tryOpenLibFile(libPath,thisNodeData.Password,thisNodeData.UserAccess,1))
								{
									dataAccessObj = LMDataAccess.instance();
									
									string[] newBanks = dataAccessObj.getDataBanks(dBankType,libPath,"",0);
									TreeNode NewNode = null;
									if(newBanks.Length != 0)
									{
										if (selNodeIndex != -1)
										{
											NewNode = new TreeNode(newBanks[selNodeIndex],2,2);
											this.treeView1.SelectedNode.Nodes.Insert(selNodeIndex,NewNode);
										}
										else
										{
											NewNode = new TreeNode(impBankName,2,2);
											this.treeView1.SelectedNode.Nodes.Insert(this.treeView1.SelectedNode.Nodes.Count,NewNode);
										}
										NewNode.NodeFont = new Font("Microsoft Sans Serif", 8,FontStyle.Regular);
										NewNode.ForeColor = Color.Black;
										// Bank nodes carry the integer Tag that the component
										// import path converts with Convert.ToInt32.
										NewNode.Tag = 1;
									}
									this.treeView1.Refresh();
									this.treeView1.ExpandAll();
								}
								else fileValidated = false;
							}
							else
							{
								// On failure, any bank left under the imported name and the file's
								// own type is deleted.
								if(LMDataAccess.tryOpenLibFile(libPath,thisNodeData.Password,thisNodeData.UserAccess,1))
								{
									dataAccessObj = LMDataAccess.instance();
									dataAccessObj.DeleteBank(impBankName,impBankType);
								}
							}
							
						}
					}

				}
			

				// The generic message is used when no error text was collected, or for ThermoML.
				// Otherwise the collected error text is included.
				if(!fileValidated)
				{
					if((sbErr.Length == 0)||chkFromThermoML) //CR-8254
						MessageBox.Show("Import from: "+fileName+",failed.\nPlease check and validate the input xml file","XML Import Failed",MessageBoxButtons.OK,MessageBoxIcon.Error);  
					else
						MessageBox.Show("Import from: "+fileName+",failed.\n\n"+sbErr.ToString()+".\n\nPlease check and validate the input xml file","XML Import Failed",MessageBoxButtons.OK,MessageBoxIcon.Error);  
				}
			}
		} // end import!**

		// П-3.2.5: Populate the MTC Dialog with Init values
		private void setMTGUICompInfo()
		{
			// Copies each run-config component's name, databank and library into an MTComponent
			// list. That list and the run mode initialise the component auditor on the main
			// control.
			try
			{
				MTGComp[] dicomps = this.runConfig.Components;
				int size = dicomps.Length;
				System.Collections.ArrayList boxcomps = new System.Collections.ArrayList();

				for (int i = 0; i < size; i++)
				{
					MTComponent tmp = new MTComponent(dicomps[i].Name, dicomps[i].Databank, dicomps[i].Library);
					boxcomps.Add(tmp);
				}

				this.tdmMainForm2.initMTGAuditor(this.runConfig.Mode, boxcomps);

			}
			catch (Exception ee)
			{
				throw ee;
			}
		}

		public TDMCtlLib.MTGCompAuditor getMTGUICompInfo()
		{
			// Returns the auditor held by the main control, as filled by setMTGUICompInfo.
			return this.tdmMainForm2.MTGUICOMPS;
		}
		//CR8215
		private void menuCreateLocal_Click(object sender,System.EventArgs e)
		{
			// Creates the local library at the configured path and reloads the library list. The
			// menu item is then disabled and the configured status set to "Created".
			int retVal = LMDataAccess.createNewLib(this.runConfig.LocalLibrary.Path);
			loadSystemLibs("", "Local");
			menuCreateLocal.Enabled = false;
			this.runConfig.LocalLibrary.Status = "Created";
		}

		//Function to remove the TDM Controls
		private void removeTDMMainCtl()
		{
			// Hides and detaches the main control, suspending layout while the panel changes.
			this.SuspendLayout();
			tdmMainForm2.Visible = false;
			tableLayoutPanel1.Controls.Remove(this.tdmMainForm2);
			this.ResumeLayout(false);
		}

		//Function to add the TDM 3.2 Controls
		private void addTDMMainCtl()
		{
			this.SuspendLayout();
			// Puts the main control back into cell (1,0), the same cell used by the regress
			// control, and disconnects the regress data access.
			tableLayoutPanel1.Controls.Add(this.tdmMainForm2, 1,0);
                RGDataAccess dataObj = RGDataAccess.getInstance();
                dataObj.DisconnectLib();

                // The primary file is passed on only when it is not blank.
                if (this.primaryFile != null && this.primaryFile.Trim().Length > 0) this.tdmMainForm2.PRIMARYFILE = this.primaryFile;

			tdmMainForm2.Enabled = true; //CRD- 8128;
			tdmMainForm2.Visible  = true;
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Regress Access Implementation

		/// <summary>
		/// This function handles calling the regress window and GUI elements.
		/// </summary>
		/// 
		private void initRegressCtls() 
		{
            // Builds the regress control and hooks its mode-switch request to SwitchMode. This
            // must run before menuSelectMode_Click, which uses regressTopCtl and menuSelectMode.
            try
            {
                regressTopCtl = new RegressCtlLib.TopCtl();
                regressTopCtl.scCtl.InvokeModeSwitch += this.SwitchMode;
            }
            catch (Exception e1)
            {
                throw e1;
            }

            // Fonts under 8 points move the regress controls 500 pixels right and 20 down. For
            // example, a Left of 10 and a shift of 5 with a 7.5-point font give x 515 and y 44.
            int regressLeft = this.tdmMainForm2.Left + this.shiftLocation;
            float fontSize = this.Font.SizeInPoints;
            int regressTopOffset = 0;
            if (fontSize < 8f)
            {
                regressLeft += 500;
                regressTopOffset += 20;
            }
				
            regressTopCtl.Location = new System.Drawing.Point(regressLeft, 24 + regressTopOffset);		//Change 3.1
            regressTopCtl.Size = new System.Drawing.Size(770,590);																		//Change 3.1

            RegressGroup.Location = new System.Drawing.Point(regressLeft, 24 + regressTopOffset);							//Change 3.1
            RegressGroup.Name = "Regress Group";
            RegressGroup.Text = "Regress";
            RegressGroup.Size = new System.Drawing.Size(760,554);																	//Change 3.1


            RegressTreeView.BackColor = System.Drawing.SystemColors.ControlLight;
            RegressTreeView.ContextMenu = contextMenu1;
            RegressTreeView.ImageIndex = -1;
            RegressTreeView.Location = new System.Drawing.Point(16, 35);
            RegressTreeView.Name = "treeView2";
            // The regress tree always starts with the same three nested nodes: cases, predefined
            // options, calc options.
            RegressTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				new System.Windows.Forms.TreeNode("Regress Cases", new System.Windows.Forms.TreeNode[] {
					new System.Windows.Forms.TreeNode("Predefined Options", new System.Windows.Forms.TreeNode[] {
						new System.Windows.Forms.TreeNode("Calc Options")})})});
            RegressTreeView.SelectedImageIndex = -1;

            menuSelectMode = new MenuItem("Change to Regress Mode");
            menuSelectMode.Click += new EventHandler(this.menuSelectMode_Click);

            // A "Mode" submenu holding the mode toggle is added under menuItem7.
            MenuItem tmpMenu1 = new MenuItem("Mode", new MenuItem[] { this.menuSelectMode });
            this.menuItem7.MenuItems.Add(tmpMenu1);

            this.RegressTreeView.Size = new System.Drawing.Size(176, 480);																//Change 3.1
            RegressGroup.Controls.Add(RegressTreeView);
		}

		#region RegressCtl Button Handlers

		public void fsaveHandler(bool state)
		{
			// Callback from the regress control that keeps the save button and the save menu item
			// in step.
			fsaveBut.Enabled = state;
			menuFileSave.Enabled = state;
		}

		public void enableGuiCtlHandler(bool enable, RegressCtlLib.TopCtl.GUI_REF_FIELD dataField)
		{
			// Only the copy and paste fields are acted on. Any other field is ignored.
			switch(dataField)
			{
				case RegressCtlLib.TopCtl.GUI_REF_FIELD.COPY:
					copyBut.Enabled = enable;
					menuCopy.Enabled = enable;
					break;
				case RegressCtlLib.TopCtl.GUI_REF_FIELD.PASTE:
					pasteBut.Enabled = enable;
					menuPaste.Enabled = enable;
					break;
				default:
					break;
			}
		}
		#endregion

        private void menuSelectMode_Click(object sender, System.EventArgs e)
        {
            // The direction of the switch comes from the sender's current text. That text is
            // flipped at the end, so the next click goes the other way. The toolbar passes
            // menuSelectMode itself for the same reason.
            string rgMode = ((MenuItem)sender).Text;

            if (rgMode.Equals("Change to Regress Mode"))
            {
                isRegressMode = true;
                rgMode = "Change to Component Data Mode";

                #region Programmatic ShowLibrary

                // A click on the selected node is simulated and the first tree node is selected
                // before the main control is removed. This needs SelectedNode to be non-null.
                this.forceMouseDownEvent = true;
                this.treeView1_MouseDown(treeView1, new MouseEventArgs(MouseButtons.Left, 1, treeView1.SelectedNode.Bounds.X, treeView1.SelectedNode.Bounds.Y, 0));
                this.SelectLibTreeFirstNode();
                this.forceMouseDownEvent = false;

                #endregion

                this.removeTDMMainCtl();

                this.addRegressCtl();

            }

            else
            {
                isRegressMode = false;
                rgMode = "Change to Regress Mode";

                // Open regress child forms are closed before the regress control is detached.
                this.regressTopCtl.CloseChildForms();

                this.removeRegressCtl();

                this.addTDMMainCtl();
                this.SelectLibTreeFirstNode();
            }

            //Refresh the GUI button handling
            regressTopCtl.fsaveButHandler = null;
            regressTopCtl.enableGUICtlHandler = null;
            if (isRegressMode)
            {
                regressTopCtl.fsaveButHandler += this.fsaveHandler;
                regressTopCtl.enableGUICtlHandler += this.enableGuiCtlHandler;
            }

            #region RegressMode GUI Handling

            // Library editing controls are disabled in regress mode, and the regress import and
            // card utility items are shown instead.
            this.menuExport.Enabled = !isRegressMode;
            this.groupBox1.Enabled = !isRegressMode;
            this.treeView1.Enabled = !isRegressMode;
            this.treeView1.BackColor = (isRegressMode) ? System.Drawing.SystemColors.Control : System.Drawing.Color.White;
            this.label1.Enabled = !isRegressMode;
            this.comboBox1.Enabled = !isRegressMode;
            this.comboBox1.Select(0, 0);
            this.rgInpImport.Visible = isRegressMode;
            this.rgIkcImport.Visible = isRegressMode;
            this.menuImportPPDX.Visible = !isRegressMode;
            this.importBut.Enabled = isRegressMode;
            // Image 13 marks regress mode and image 12 marks component mode.
            regrBut.ImageIndex = (isRegressMode) ? 13 : 12;
            menuImportDB.Visible = !isRegressMode;
            menuImportComp.Visible = !isRegressMode;
            menuImportThermoML.Visible = !isRegressMode;
            nonLibCardUtil.Visible = isRegressMode;
            regrBut.ToolTipText = rgMode;
            ((MenuItem)sender).Text = rgMode;

            #endregion

            #region Comparison Crt GUI Handling

            // Returning to component mode reapplies the run mode's bank type setup.
            if (!isRegressMode)
            {
                switch (this.runConfig.Mode)
                {
                    case (int)RunMode.LIB:
                        // LIB mode fixes the combo on the first configured type and disables it.
                        // This needs at least one type.
                        this.bankTypeList = new System.Collections.ArrayList();
                        string[] tmpStr = this.runConfig.DBTypes;
                        for (int i = 0; i < tmpStr.Length; i++)
                        {
                            this.bankTypeList.Add(tmpStr[i]);
                        }

                        //CR6447
                        this.comboBox1.Items.Clear();
                        foreach (string s in this.bankTypeList)
                            this.comboBox1.Items.Add(s);
                        this.KijButton.Visible = false;
                        comboBox1.Text = comboBox1.Items[0].ToString();
                        comboBox1.Enabled = false;
                        break;

                    case (int)RunMode.METHOD:
                        this.bankTypeList = new System.Collections.ArrayList();
                        tmpStr = this.runConfig.DBTypes;


                        for (int i = 0; i < tmpStr.Length; i++)
                        {
                            this.bankTypeList.Add(tmpStr[i]);

                        }

                        //CRID8121-Default & Initialize dBankType to first methods in list
                        dBankType = this.runConfig.DBTypes[0];
                        if (!this.KijButton.Visible) this.KijButton.Visible = true;
                        this.KijButton.Checked = true;
                        this.binaryCombo.Visible = false;
                        PopulateBankTypeListForGUI(this.bankTypeList);
                        tdmMainForm2.showBinaryBut(true, false);
                        if (this.comboBox1.Items.Count == 0)
                        {
                            this.unaryButton.Checked = true;
                            this.KijButton.Enabled = false;
                            tdmMainForm2.showBinaryBut(false, false);
                            this.comboBox1.Items.Add(this.comboBox1.Text);
                        }
                        break;

                    case (int)RunMode.LOCALLIB:
                        bool isPure = true;
                        this.bankTypeList = new System.Collections.ArrayList();
                        tmpStr = this.runConfig.DBTypes;
                        // With no configured types, only pure component data is shown.
                        if (tmpStr == null || tmpStr.Length == 0)
                        {
                            //only pure component data exists
                            this.tdmMainForm2.MTGUICOMPS.UNARY = true;
                            comboBox1.Enabled = false;
                        }
                        else
                        {



                            for (int i = 0; i < tmpStr.Length; i++)
                            {
                                // A type containing PURECOMP (spaces ignored) becomes the bank
                                // type and forces unary. All other types are kept for the combo.
                                if (tmpStr[i].Replace(" ", "").IndexOf("PURECOMP") != -1)
                                {
                                    isPure = false;
                                    this.dBankType = tmpStr[i];
                                    comboBox1.Enabled = false;
                                    this.tdmMainForm2.MTGUICOMPS.UNARY = true;
                                }
                                else
                                {
                                    this.bankTypeList.Add(tmpStr[i]);
                                }
                            }
                            // When no PURECOMP type was found, the combo is filled from the
                            // remaining types, with the same unary fallback as METHOD mode when it
                            // stays empty.
                            if (isPure)
                            {
                                if (!this.KijButton.Visible) this.KijButton.Visible = true;
                                this.KijButton.Checked = true;
                                this.binaryCombo.Visible = false;
                                this.comboBox1.Items.Clear();
                                foreach (string s in this.bankTypeList)
                                {
                                    this.comboBox1.Items.Add(s);
                                }
                                if (this.comboBox1.Items.Count > 0)
                                {
                                    this.comboBox1.Select(0, 0);
                                    this.comboBox1.Text = this.comboBox1.Items[0].ToString();
                                }

                                tdmMainForm2.showBinaryBut(true, false);
                                if (this.comboBox1.Items.Count == 0)
                                {
                                    this.unaryButton.Checked = true;
                                    this.KijButton.Enabled = false;
                                    tdmMainForm2.showBinaryBut(false, false);
                                    this.comboBox1.Items.Add(this.comboBox1.Text);
                                }
                            }
                        }

                        break;

                    case (int)RunMode.FULL:
                        break;
                }

                // The binary combo stays hidden in METHOD and LOCALLIB modes.
                if (this.runConfig.Mode == (int)RunMode.METHOD || this.runConfig.Mode == (int)RunMode.LOCALLIB)
                {
                    //remove the binary button options
                    this.binaryCombo.Visible = false;
                }

            }

            #endregion
        }
        #region Regress Test UI - Add/Remove Controls (CR 7243)

        /// <summary>
        /// Adding the regress related controls of regress Test UI (CR 7243)
        /// </summary>
        /// 
        private void addRegressCtl()
        {
            this.RegressGroup.SuspendLayout();
            this.SuspendLayout();

            // Places the regress control just right of the library tree and 20 pixels above
            // groupBox1.
            regressTopCtl.SetControlLocation(new System.Drawing.Point(this.treeView1.Location.X + this.shiftLocation + this.treeView1.Width,
            this.groupBox1.Location.Y - 20));

            this.tableLayoutPanel1.Controls.Add(this.regressTopCtl, 1, 0);
            // The open library and master library are released before the regress data access
            // reconnects.
            if (LMDataAccess.instance() != null)
            {
                LMDataAccess.instance().releaseMasterLib();
                LMDataAccess.instance().releaseLib();
            }
            RGDataAccess dataObj = RGDataAccess.getInstance();
            dataObj.ReconnectLib();
            // With no configured local library, an empty path is passed.
            if (this.runConfig.LocalLibrary != null && this.runConfig.LocalLibrary.Path != null) dataObj.SetLocalLibrary(this.runConfig.LocalLibrary.Path);
            else dataObj.SetLocalLibrary("");
            this.regressTopCtl.Visible = true;

            this.RegressGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void removeRegressCtl()
        {
            // Hides and detaches the regress control. addTDMMainCtl then fills the same cell.
            this.SuspendLayout();
            this.regressTopCtl.Visible = false;
            this.tableLayoutPanel1.Controls.Remove(this.regressTopCtl);
            this.ResumeLayout(false);
        }

        #endregion Regress Test UI

        // toolBar1_ButtonClick
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            ToolBarButton clickedButton = e.Button;
            // gets the associated menu item since they are the same logic
            MenuItem mI = new MenuItem(clickedButton.Tag.ToString());
            switch (clickedButton.Tag.ToString())
            {
                case "Open":
                    FileOpen_Click(mI, e);
                    break;
                case "Copy":
                    menuCopy_Click(mI, e);
                    break;
                case "Paste":
                    menuPaste_Click(mI, e);
                    break;
                case "Exit":
                    this.Close();
                    break;
                case "Save":
                    menuFileSave_Click(mI, e); //CRID8062
                    break;
                case "Unregister Library":
                    menuFileClose_Click(mI, e);
                    break;
                case "SetPass":
                // SetPass and ChangePass fall through to the same import handler as rgImport.
                case "ChangePass":
                case "rgImport":
                    rgInpImport_Click(sender, e);
                    break;
                case "Regress":
                    // The real mode menu item is passed because the handler reads and rewrites its
                    // text.
                    menuSelectMode_Click(this.menuSelectMode, e);
                    break;
                case "NONLIB Card Util":
                    NonLibCardUtil_Click(sender, e);
                    break;
                case "DataValid":
                    menuDatValid_Click(sender, e); //CRID8091
                    break;
                case "PropSynth":
                    menuPropSynthesis_Click(sender, e);
                    break;
            }
        }

        private bool isLACTMethod(string strMethodName)
        {
            // True for the seven listed activity model names in any letter case. For example,
            // "nrtl" gives true and "A" gives false. It is used to refuse PPDX imports.
            bool ret = false;

            switch (strMethodName.ToUpper())
            {
                case "NRTL":
                case "NRTLL":
                case "UNIQUAC":
                case "UNIQUACLL":
                case "WILSON":
                case "MARGULES":
                case "VANLAAR":
                    ret = true;
                    break;
                default:
                    break;
            }

            return ret;
        }
        #endregion

        #region CR 7518
        private string cfgToXml(LibCfg[] cfg)
        {
            // Serialises the configuration array to UTF-8 XML in memory and returns it as a
            // string.
            string str = null;

            MemoryStream ms = new MemoryStream();
            XmlSerializer ser = new XmlSerializer(typeof(LibCfg[]));
            XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);
            ser.Serialize(writer, cfg);

            // BaseStream is the same MemoryStream the writer was given.
            ms = (MemoryStream)writer.BaseStream;

            UTF8Encoding enc = new UTF8Encoding();
            StreamReader sr = new StreamReader(ms, enc);
            // The stream is rewound because writing left its position at the end.
            ms.Position = 0;

            str = sr.ReadToEnd();

            return str;
        }
        #endregion CR 7518

    }
}
