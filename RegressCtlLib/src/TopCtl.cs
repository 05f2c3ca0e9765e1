/*
 * Shows a tree of regression cases and, beside it, an editor panel for whichever node is selected.
 * The tree holds a root "Regress Cases" with "Global Options" and one node per case; each case has
 * "Data Sets", "Calc Options" and "Scenarios" groups. Selection goes through
 * RegressTreeView_AfterSelect, which reads the item through the RGDataAccess singleton and loads
 * it into one of the reused editor controls. It then swaps that editor for the one recorded in
 * prevCtl. Context-menu actions, file open and save, rename checks, unsaved-change detection and
 * drag reordering all act on the tree and the store together. Copy and paste pass through a
 * scratch .rgx file holding the whole source case.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TDMAccess;
using TDMCtlLib;

namespace RegressCtlLib
{
	public class TopCtl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Utility singleton fetched in the constructor and handed to the data set QueryData calls
		/// when a data set is shown or pasted.
		/// </summary>
		TDMAccess.RGUtil rgUtilObj;

		/// <summary>
		/// Keys of the one-entry table returned by getNodePosition, naming where a node sits among
		/// its siblings of the same type.
		/// </summary>
		const String INTERMEDIATE = "Intermediate";
		const String FIRST = "First";
		const String LAST = "Last";
		const String ONLY_ONE = "Only One";

		/// <summary>
		/// Rebuilt on every Popup; handlers and the Popup code itself refer to items by position,
		/// so the order items are added in matters (index 1 is Paste, 2 and 3 are Collapse/Expand
		/// or Delete All).
		/// </summary>
		private ContextMenu treeCtxMenu = new ContextMenu();
		private NewDlg createDlg = new NewDlg();
		/// <summary>
		/// Full path of the scratch .rgx file: Copy serializes a case into it, Paste loads it back
		/// onto the server, Dispose deletes it.
		/// </summary>
		private string strClipBoardRgxScratchFile;
		
		/// <summary>
		/// Recreated on every case selection; the previous instance is disposed first.
		/// </summary>
		CaseControl caseCtl = null;

		/// <summary>
		/// Full file name of the last .rgx opened, reused as the initial directory of the next open
		/// dialog.
		/// </summary>
		string lastOpenPath = null;

		private System.Windows.Forms.TreeView RegressTreeView;

		private string caseName;
		private string DSName;

		/// <summary>
		/// Set by ItemDrag to the node being dragged and read by DragOver and DragDrop to check
		/// that the target has the same type and parent.
		/// </summary>
		private RegressNode ddStartNode = null;
		/// <summary>
		/// Last valid drop target recorded by DragOver; DragDrop positions the moved node relative
		/// to it.
		/// </summary>
		private RegressNode ddEndNode = null;
		/// <summary>
		/// Cleared while a new case creates its three groups, so the nested Add calls do not move
		/// the selection to each new child.
		/// </summary>
		private bool selectNewNodes = true;
		private DragDropEffects currentEffect = DragDropEffects.None;

		ArrayList datasetnames = new ArrayList();
		ComponentControl compCtl = new ComponentControl();
		public TDMAccess.CalcOption calcOptions;
		GlobalOptsControl globalOptsctl = new GlobalOptsControl();
		CalcOptionControl calcCtl = new CalcOptionControl();
		Hashtable hashPreDefCalcOpt;

		/// <summary>
		/// Editor currently placed in Controls; AfterSelect removes it when another node is chosen,
		/// and Dispose leaves it to base.Dispose, which disposes child controls.
		/// </summary>
		private Control prevCtl;

		RGGlobalOptions rgglobal = null;

		/// <summary>
		/// The first data set shown needs a reselect before its data appears; this flag makes that
		/// happen once per control instance.
		/// </summary>
		bool firstTimeDataSetGuiLoad = true;
		TDMAccess.FileAccess fileAccessObj = new TDMAccess.FileAccess();
		private Button btnCancel;
		private Button btnApply;
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Node drawn highlighted (SteelBlue on white); MouseDown restores its colours before it
		/// highlights the next node.
		/// </summary>
		private TreeNode dropNode = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set by the host; AfterSelect calls it with true on every selection if it is set.
		/// </summary>
		public FsaveButHandler fsaveButHandler = null;
		/// <summary>
		/// Set by the host and called by EnableParentControls without a null check, so it must be
		/// assigned before the first selection.
		/// </summary>
		public EnableGUICtlHandler enableGUICtlHandler = null;

		public delegate void FsaveButHandler(bool state);

		private DataSetControl dsCtl=new DataSetControl();
        public ScenarioControl scCtl=new ScenarioControl();

		/// <summary>
		/// Node last copied; when it is not a case its Tag holds the owning case name. Paste menus
		/// compare its NodeType with the target group.
		/// </summary>
		RegressNode clipBoardNode = null;
		/// <summary>
		/// Records whether the last root-menu action was Collapse or Expand, so the Popup enables
		/// only the opposite one.
		/// </summary>
		bool isCollapsed = false;

		public TopCtl()
		{
			// Setup order matters: InitializeComponent creates RegressTreeView and its root nodes,
			// and everything after it adds to that tree or hooks its events.
			try {

				string rgTmpFolderPath = TDMAccess.TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH;
				// The scratch file lives in the shared temp folder, so two open instances of this
				// control would use the same file.
				strClipBoardRgxScratchFile = rgTmpFolderPath + @"\tmpCase.rgx";

				rgUtilObj = TDMAccess.RGUtil.getInstance();

				hashPreDefCalcOpt = new Hashtable();
				
				InitializeComponent();

				
				// The editor gets the same Hashtable instance, so later additions and removals
				// here are visible to it.
				calcCtl.PREDEFCALCOPTION = hashPreDefCalcOpt;
				
				buildGuiTreeViewNodes();
				
				treeCtxMenu.Popup += new System.EventHandler(this.treeCtxMenu_Popup);
				RegressTreeView.ContextMenu = treeCtxMenu;

				// Subscribes this control to its own event, so raiseDataBankChange always has at
				// least one handler.
				OnDataBankChange += new DataBankChangeHandler(this.SystemDataBankChanged);

				// Fills the tree with the cases held in the store.
				RegressNode.buildRegressTree(RegressTreeView);
			}
			catch (Exception ex) {
				throw ex;
			}
		}

		public void updateTree()
		{
			// Rebuilds the tree from the store; used after a file open or import adds a case.
			RegressNode.buildRegressTree(RegressTreeView);
		}

		/// <summary>
		/// Reads RegressPreDef.xml from the user app folder into hashPreDefCalcOpt, keyed by option
		/// name; if the file is missing nothing happens.
		/// </summary>
		void loadPreDefOptions()
		{
			string userName = fileAccessObj.getInstance().getUserName();
			PreDefCalcOptionXml preDefCalcOptionXml;
			string appFilepath = TDMAccess.TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
			string szFileName = appFilepath + @"\Regress\RegressPreDef.xml";

			if(!File.Exists(szFileName))
				return;

			XmlSerializer ser = new XmlSerializer(typeof(PreDefCalcOptionXml));
			StreamReader xmlReader = File.OpenText(szFileName);
			preDefCalcOptionXml = (PreDefCalcOptionXml)ser.Deserialize(xmlReader);

			if(preDefCalcOptionXml == null || preDefCalcOptionXml.CalcOptions == null)
				return;
			
			CalcOptionXmlUtil[] calcOptions = preDefCalcOptionXml.CalcOptions;
			// Names already in the table are skipped, so existing entries survive and, for names
			// repeated in the file, the first one wins.
			for(int i=0;i<calcOptions.Length; i++)
			{
				if(!hashPreDefCalcOpt.Contains(calcOptions[i].Name.ToString()))
				{
					TDMAccess.CalcOption calcOptionTmp = new CalcOption();
					
					calcOptionTmp.RegClass = calcOptions[i].RegClass;
					calcOptionTmp.CalcOptName = calcOptions[i].Name;
					calcOptionTmp.ModelType = calcOptions[i].ModelDetails.Type;
					// SubType is text in the XML and becomes the integer Equation; when absent
					// Equation keeps the CalcOption default.
					if(calcOptions[i].ModelDetails.SubType!=null) calcOptionTmp.Equation = Convert.ToInt32(calcOptions[i].ModelDetails.SubType);
					calcOptionTmp.LogBasis = calcOptions[i].ModelDetails.LogBasis;
					if(calcOptions[i].ModelDetails.VapFugModel!=null) calcOptionTmp.VapFug = calcOptions[i].ModelDetails.VapFugModel;
					if(calcOptions[i].ModelDetails.Poynting!=null) calcOptionTmp.PoyntingF = calcOptions[i].ModelDetails.Poynting;
					if(calcOptions[i].ModelDetails.PropUnit!=null) calcOptionTmp.PropUnit = calcOptions[i].ModelDetails.PropUnit;
					if(calcOptions[i].ModelDetails.TempUnit!=null) calcOptionTmp.TempUnit = calcOptions[i].ModelDetails.TempUnit;
					calcOptionTmp.ObjFunction = calcOptions[i].ObjFunc;
					calcOptionTmp.MaxIters = calcOptions[i].MaxIters;
					calcOptionTmp.Tolerance = calcOptions[i].Tolerance;
					hashPreDefCalcOpt.Add(calcOptions[i].Name.ToString(), calcOptionTmp);
				}
			}
			// Reached only when the file held options; the earlier returns leave the reader open.
			xmlReader.Close();
		}

		/// <summary>
		/// Searches only the root's direct children (the cases and Global Options) for an exact
		/// text match and expands the first match with all its descendants; no match does nothing.
		/// </summary>
		public void expandNode(string nodeName)
		{
			foreach(TreeNode tn in RegressTreeView.Nodes[0].Nodes)
			{
				if(tn.Text == nodeName)
				{
					tn.ExpandAll();
					break;
				}
			}
		}

		/// <summary>
		/// Adds one predefined-option node per key under the root's first child, which the designer
		/// creates as "Global Options". Hashtable enumeration order is unspecified, so sibling
		/// order is not defined.
		/// </summary>
		void buildGuiTreeViewNodes()
		{
			RegressNode node = null;
			IDictionaryEnumerator enumerator = hashPreDefCalcOpt.GetEnumerator();
			while(enumerator.MoveNext()) 
			{
				node = new RegressNode((int)RegressNode.TYPE.RG_CALC_PREDEF);
				node.Text = enumerator.Key.ToString();
				RegressTreeView.Nodes[0].Nodes[0].Nodes.Add(node);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Every editor except the one shown is disposed here; the shown one is still in
			// Controls and base.Dispose disposes it.
			if( disposing )
			{
				if((prevCtl!=caseCtl) && (caseCtl!=null)) 
					caseCtl.Dispose();
				if((prevCtl!=dsCtl) && (dsCtl!=null)) 
					dsCtl.Dispose();
				if((prevCtl!=calcCtl)&& (calcCtl!=null))
					calcCtl.Dispose();
                    
				if((prevCtl!=scCtl )&&(scCtl!=null)) 
					scCtl.Dispose();
				if((prevCtl!=globalOptsctl)&& (globalOptsctl!=null))
					globalOptsctl.Dispose();

				// Removes the clipboard scratch file so a copied case does not outlive the
				// control.
				if(this.fileAccessObj.getInstance().FileExists(this.strClipBoardRgxScratchFile))
				{
					this.fileAccessObj.getInstance().FileDelete(this.strClipBoardRgxScratchFile);
				}
				if(components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.RegressTreeView = new System.Windows.Forms.TreeView();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// RegressTreeView
			// 
			this.RegressTreeView.AllowDrop = true;
			this.RegressTreeView.BackColor = System.Drawing.SystemColors.Window;
			this.RegressTreeView.ImageIndex = -1;
			this.RegressTreeView.Location = new System.Drawing.Point(16, 30);
			this.RegressTreeView.Name = "RegressTreeView";
			this.RegressTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
												new System.Windows.Forms.TreeNode("Regress Cases", new System.Windows.Forms.TreeNode[] {
																													 new System.Windows.Forms.TreeNode("Global Options")})});
			this.RegressTreeView.SelectedImageIndex = -1;
			this.RegressTreeView.Size = new System.Drawing.Size(160, 504);
			this.RegressTreeView.TabIndex = 0;
			this.RegressTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RegressTreeView_MouseDown);
			this.RegressTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.RegressTreeView_DragOver);
			this.RegressTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.RegressTreeView_AfterSelect);
			this.RegressTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.RegressTreeView_BeforeSelect);
			this.RegressTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.RegressTreeView_AfterLabelEdit);
			this.RegressTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.RegressTreeView_DragEnter);
			this.RegressTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RegressTreeView_MouseMove);
			this.RegressTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.RegressTreeView_ItemDrag);
			this.RegressTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.RegressTreeView_DragDrop);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(382, 528);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Visible = false;
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(295, 528);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 7;
			this.btnApply.Text = "Save";
			this.btnApply.Visible = false;
			// 
			// TopCtl
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.RegressTreeView);
			this.Name = "TopCtl";
			this.Size = new System.Drawing.Size(720, 568);
			this.Load += new System.EventHandler(this.TopCtl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Arguments handed to OnDataBankChange by raiseDataBankChange; null makes
		/// SystemDataBankChanged clear the component list.
		/// </summary>
		public SystemDataBankArgs SystemDataBankInfo
		{
			get { return systemDataBankArgs; }
			set { systemDataBankArgs = value; }
		}

		/// <summary>
		/// Loads the selected node's data into its editor and swaps it in for prevCtl. An early
		/// return after a failed lookup leaves the old editor in place, while the finally block
		/// still refreshes copy/paste state.
		/// </summary>
		void RegressTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				int id = -1;
				int caseId = -1;
				object obj = null;
				String nodeName = null;
				Control ctl = null;

				TreeNode tn = RegressTreeView.SelectedNode;

				// Lets the host enable its save command for any selection.
				if (null != fsaveButHandler)
					fsaveButHandler(true);
	
				RegressNode regressNode = null;
				RGDataAccess rgDataAccessObj = null;
				RegressComponents comps = null;

				// Pending edits of the previously loaded calc option are written back before
				// calcOptions may be replaced further down.
				if (calcOptions != null && calcOptions.isModifed == true) calcOptions.WriteBackData();

				// The data set editor flushes its edits before it is replaced.
				if (prevCtl != null && prevCtl is DataSetControl) 
				{
					if (prevCtl == dsCtl)
						dsCtl.OnExitWriteBack();
				}
				if(tn is RegressNode)
				{
					regressNode = (RegressNode) tn;
					switch(regressNode.NodeType) {
						// Predefined options show no editor: ctl stays null, so the current editor
						// is removed and nothing replaces it.
						case (int)RegressNode.TYPE.RG_CALC_PREDEF:
							break;
						case (int)RegressNode.TYPE.RG_CASE:
						{
							// For a case node the node text is the case name; a negative id means
							// the store has no such case.
							nodeName = tn.Text;
							rgDataAccessObj = RGDataAccess.getInstance();
							caseId = rgDataAccessObj.getRegressCaseId(nodeName);
							if(caseId < 0)
							{
								MessageBox.Show(this, "Not able to find the Regress Case : " + nodeName,
									"Unable to Find Regress Case", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return;
							}
							TDMAccess.RegressCase regressCase = rgDataAccessObj.getCase(caseId);
							Console.WriteLine(regressCase.ToString());
							ArrayList compIds = rgDataAccessObj.getComponents(caseId);
							RegressComponent[] regComp = null;
							// Only the component id is filled in each RegressComponent; a null id
							// list leaves regComp null.
							if(compIds != null)
							{				
								regComp = new RegressComponent[compIds.Count];
								for(int i = 0; i < compIds.Count; i++)
								{
									regComp[i] = new RegressComponent("",(string)compIds[i],"");
								}
							}
							comps = new RegressComponents(caseId, nodeName, regComp);
							Console.WriteLine(comps.ToString());
							if(caseCtl != null)
								caseCtl.Dispose();
							caseCtl = new CaseControl();
							caseCtl.loadData(regressCase,comps);
							ctl = caseCtl;
							break;
						}
						// Only checks that the owning case exists; no editor is shown for this
						// type.
						case (int)RegressNode.TYPE.RG_CASE_DATA:
						{
							nodeName = tn.Parent.Text;
							rgDataAccessObj = RGDataAccess.getInstance();
							caseId = rgDataAccessObj.getRegressCaseId(nodeName);
							if(caseId < 0)
							{
								MessageBox.Show(this, "Not able to find the Regress Case : " + nodeName,
									"Unable to Find Regress Case", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return;
							}
							break;
						}
						case (int)RegressNode.TYPE.RG_CASE_CALCS:
						{
							// Calc option nodes sit two levels below their case (case, then "Calc
							// Options", then option), hence Parent.Parent.
							string parentParentNodeName = tn.Parent.Parent.Text;
							rgDataAccessObj = RGDataAccess.getInstance();
							int parentParentId = rgDataAccessObj.getRegressCaseId(parentParentNodeName);
							if(parentParentId < 0)
							{
								MessageBox.Show(this, "Not able to find the Regress Case : " + parentParentNodeName,
									"Unable to Find Regress Case", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return;
							}

							caseId = parentParentId;
							id = rgDataAccessObj.getCalcOption(parentParentId, tn.Text);
							// Ids of zero or below count as not found here, while case and
							// scenario lookups reject only negatives.
							if(id <= 0)
							{
								MessageBox.Show(this, "Not able to find the Calc Option : " + tn.Text,
									"Unable to Find Calc Option", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return;
							}
							int calcOptionId = id;
							calcOptions = rgDataAccessObj.getCalcOption(caseId, calcOptionId);
							ArrayList basicDetails = null;
							basicDetails = rgDataAccessObj.GetBasicDetails(caseId, calcOptionId);
							// to be set from Basic details 1
							short ObjFunctionIndex = -1;
							short ObjFunctionWeightIndex = -1;
							if(basicDetails != null && basicDetails.Count > 0)
							{
								// Set 1 layout: [0] objective index, [1] numeric objective, [2]
								// max iterations, [3] accuracy. The numeric objective is used only
								// in old objective style; otherwise set 2 supplies its name.
								ObjFunctionIndex				= (short) basicDetails[0];
								if (calcCtl.IsOldObjFuncStlye())
									calcOptions.ObjFunction		= Convert.ToDouble(basicDetails[1]).ToString();
								calcOptions.MaxIters = Convert.ToDecimal(basicDetails[2]);
								calcOptions.Accuracy			=(long)Convert.ToInt32(basicDetails[3]);
							}
							// to be set from Basic details 2
							basicDetails = rgDataAccessObj.GetBasicDetails2(caseId, calcOptionId);
							if(basicDetails != null && basicDetails.Count > 0)
							{
								// Set 2 layout: [0] objective weight index, [1] use K values, [2]
								// aggregate residuals. In new style the objective name comes from
								// the weight index.
								ObjFunctionWeightIndex			= (short)basicDetails[0];
								if(!calcCtl.IsOldObjFuncStlye())
									calcOptions.ObjFunction		= TDMAccess.CalcOption.GetObjFuncName(ObjFunctionWeightIndex);
								calcOptions.UseKval				=(bool)basicDetails[1];
								calcOptions.AggrResid			=(bool)basicDetails[2];
							}
							// to be set from Basic details 3
							basicDetails = rgDataAccessObj.GetBasicDetails3(caseId, calcOptionId);
							if(basicDetails != null && basicDetails.Count > 0)
							{
								// Set 3 layout: [0] solver code, [1] central differences, [2]
								// derivative check, [3] to [5] print levels, [6] Fortran IO; each
								// int is widened to long.
								calcOptions.SolverId			= TDMAccess.CalcOption.TranslateSolverToText((short)basicDetails[0]);
								calcOptions.CentralDiff			=(bool)basicDetails[1];
								calcOptions.CheckDeriv			=(bool)basicDetails[2];
								calcOptions.Prn1				=(long)(int)basicDetails[3];
								calcOptions.Prn2				=(long)(int)basicDetails[4];
								calcOptions.Prn3				=(long)(int)basicDetails[5];
								calcOptions.FortIO				=(long)(int)basicDetails[6];
							}
							// RegClass is tested only after this translation has run.
							calcOptions.TranslateRegClassToText(ObjFunctionIndex);
							// get the system
							if(calcOptions.RegClass.Equals("ALPHA") || calcOptions.RegClass.Equals("EOS") || (calcOptions.RegClass.Equals("LACT")))
							{
								short regSystem = rgDataAccessObj.GetSystem(caseId, calcOptionId);
								calcOptions.TranslateSystemToText(regSystem);
								if(calcOptions.ModelType!=null)
								{
									if(calcOptions.ModelType.Equals("NRTL"))
									{
										ArrayList nlMatrix = rgDataAccessObj.GetLactData(caseId, calcOptionId);
										short nrtlTypeInDb = (short)nlMatrix[1];
										calcOptions.NrtlType = (TDMAccess.CalcOption.e_nrtltype)nrtlTypeInDb;
									}
									else if(calcOptions.ModelType.Equals("TBC"))
									{
										ArrayList nlMatrix = rgDataAccessObj.GetLactData(caseId, calcOptionId);
										short nrtlTypeInDb = (short)nlMatrix[1];
										calcOptions.NrtlType = (TDMAccess.CalcOption.e_nrtltype)nrtlTypeInDb;
									}
								}
							}
							else if(calcOptions.RegClass.Equals("HMIX") || calcOptions.RegClass.Equals("VMIX"))
							{
								// HMIX and VMIX use the mix type instead, translated by the same
								// method.
								short regSystem = rgDataAccessObj.GetHmixType(caseId, calcOptionId);
								calcOptions.TranslateSystemToText(regSystem);
							}
							// ALPHA
							if(calcOptions.RegClass.Equals("ALPHA"))
							{
								// For ALPHA, Equation comes from the alpha source, overwriting any
								// earlier value.
								short alphaFrom = rgDataAccessObj.GetAlphaFrom(caseId, calcOptionId);
								calcOptions.Equation = (int)alphaFrom;
							}
							if(calcOptions.RegClass.Equals("PROPERTY"))
							{
								ArrayList correlation = rgDataAccessObj.GetCorrelation(caseId, calcOptionId);
								// Applied only when exactly five values come back: [0] T-dependent
								// property, [1] equation, [2] log basis, [3] temperature unit, [4]
								// property unit.
								if(correlation!=null && correlation.Count==5)
								{
									calcOptions.TranslateTDepPropToText((short)correlation[0]);
									calcOptions.Equation = (int)correlation[1];
									calcOptions.LogBasis = (e_logBasis)correlation[2];
									calcOptions.TempUnit = (string)correlation[3];
									calcOptions.PropUnit = (string)correlation[4];
								}
							}
							// Mode and loading flag are set before loadData so the editor treats
							// the load as a fresh normal load.
							calcCtl.CalcOptionMode = (int)e_CalcOptionMode.NORMAL;
							calcOptions.isLoading = true;
							calcCtl.loadData(calcOptions);
							ctl = calcCtl;
							break;
						}
						case (int)RegressNode.TYPE.RG_CASE_SCENS:
						{
							string parentParentNodeName = tn.Parent.Parent.Text;
							rgDataAccessObj = RGDataAccess.getInstance();
							int parentParentId = rgDataAccessObj.getRegressCaseId(parentParentNodeName);
							if(parentParentId < 0)
							{
								MessageBox.Show(this, "Not able to find the Regress Case : " + parentParentNodeName,
									"Unable to Find Regress Case", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return;
							}

							caseId = parentParentId;
							id = rgDataAccessObj.getScenID(parentParentId, tn.Text);
							if(id < 0)
							{
								MessageBox.Show(this, "Not able to find the Scenario : " + tn.Text,
									"Unable to Find Scenario", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return;
							}
							int scenId = id;
							RGScenario scenario = rgDataAccessObj.getScenario(caseId, scenId);
							// Scenario and case names are copied from the tree labels before
							// loading.
							scenario.ScenarioNm = tn.Text;
							scenario.CaseNm = parentParentNodeName;
							scCtl.loadData(scenario);
							scCtl.ClearDataGrid();
							ctl = scCtl;
							break;
						}
						case (int)RegressNode.TYPE.RG_CASE_DATASETS:
						{
							string parentParentNodeName = tn.Parent.Parent.Text;
							rgDataAccessObj = RGDataAccess.getInstance();
							int parentParentId = rgDataAccessObj.getRegressCaseId(parentParentNodeName);
							if(parentParentId < 0)
							{
								MessageBox.Show(this, "Not able to find the Regress Case : " + parentParentNodeName,
									"Unable to Find Regress Case", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return;
							}
							// No not-found check here; the id goes straight into the RGDataSet
							// query.
							int dataSetId = (int)rgDataAccessObj.getDSId(parentParentId, tn.Text);
							TDMAccess.RGDataSet rgDataSet = new RGDataSet();
							rgDataSet.caseId = parentParentId;
							rgDataSet.dataSetId = dataSetId;
							rgDataSet.QueryData(rgDataAccessObj,rgUtilObj,e_DSTABPAGE.DATAINPUT);
							dsCtl.loadData(rgDataSet);
							ctl = dsCtl;
							// Setting SelectedNode raises AfterSelect again for the parent and
							// then this node; the flag is cleared first so the nested call does
							// not repeat this step.
							if(firstTimeDataSetGuiLoad) // reselect once so the data shows up in the GUI
							{
								firstTimeDataSetGuiLoad = false;
								TreeNode parentNode = tn.Parent;
								RegressTreeView.SelectedNode = parentNode;
								RegressTreeView.SelectedNode = tn;
							}
							break;
						}
					}
				}
				else 
				{
					// The root shows no editor; the plain group nodes ("Data Sets", "Calc
					// Options", "Scenarios") match neither branch and also show none.
					if (tn.Text.Equals("Regress Cases")) 
					{
					}
					else if(tn.Text.Equals("Global Options"))
					{
						ctl = globalOptsctl;
					}
				}
				if (ctl != null) 
				{
					Point point = RegressTreeView.Location;
					int ControlWidth = RegressTreeView.Width;
					int ControlHeight = RegressTreeView.Height;
					// Places the editor 15 px right of the tree and 10 px above its top: with the
					// designer tree at (16,30) and width 160 that is (191,20), at a fixed 650 by
					// 550.
					ctl.Location = new Point(point.X+ControlWidth+15, point.Y-10);
					ctl.Size = new Size(650, 550);
					ctl.BringToFront();
				}

				// Layout is held on both this control and its parent while editors are swapped;
				// Parent must be non-null here.
				this.Parent.SuspendLayout();
				this.SuspendLayout();
				if (null != prevCtl) 
				{
					// The outgoing editor gets a chance to check for unsaved data or close its
					// image window before it leaves Controls.
					if (prevCtl is ComponentControl) 
						((ComponentControl)prevCtl).checkForModifiedData();
					else if (prevCtl is DataSetControl) 
						((DataSetControl)prevCtl).checkForModifiedData();
					else if (prevCtl is ScenarioControl)
						((ScenarioControl)prevCtl).CloseImageControl();

					this.Controls.Remove(prevCtl);
				}
				if (null != ctl) 
				{
					this.Controls.Add(ctl);
					ctl.Visible = true;
				}
				this.ResumeLayout(false);
				this.Parent.ResumeLayout(false);
				// Recorded even when null, so the next selection has nothing to remove.
				prevCtl = ctl;
			}
			finally
			{
				// Runs after early returns and exceptions too, keeping the host's copy/paste state
				// in step with the selection.
				EnableParentControls();
			}
		}

		public void CloseChildForms()
		{
			// Only the scenario editor owns a separate image window.
			if(prevCtl is ScenarioControl)
				((ScenarioControl)prevCtl).CloseImageControl();
		}

		private void treeCtxMenu_Popup(object sender, EventArgs  e)
		{
			// Items are rebuilt each time, based on the node currently selected.
			treeCtxMenu.MenuItems.Clear();
			TreeNode tn = RegressTreeView.SelectedNode;
			if(tn == null)
				return;
			string nodeName = tn.Text;

			if (tn is RegressNode) 
			{
				RegressNode regressNode = (RegressNode) tn;
				// Case, data set, calc option, scenario and predefined nodes get Delete, Rename
				// and Copy; treeCtxMenu_OnClick tells them apart by item text.
				if(regressNode.NodeType == (int)RegressNode.TYPE.RG_CASE ||
					regressNode.NodeType == (int)RegressNode.TYPE.RG_CASE_SCENS||
					regressNode.NodeType == (int)RegressNode.TYPE.RG_CASE_DATASETS||
					regressNode.NodeType == (int)RegressNode.TYPE.RG_CASE_CALCS ||
					regressNode.NodeType == (int)RegressNode.TYPE.RG_CALC_PREDEF)
				{
					treeCtxMenu.MenuItems.Add("Delete",new System.EventHandler(this.treeCtxMenu_OnClick));
					treeCtxMenu.MenuItems.Add("Rename",new System.EventHandler(this.treeCtxMenu_OnClick));
					treeCtxMenu.MenuItems.Add("Copy",new System.EventHandler(this.treeCtxMenu_OnClick));
				}
			}
			else if ((tn.Parent == null) && nodeName.Equals("Regress Cases"))
			{
				treeCtxMenu.MenuItems.Add("Add",new System.EventHandler(this.treeCtxMenu_OnClick));
				treeCtxMenu.MenuItems.Add("Paste",new System.EventHandler(this.treeCtxMenu_OnClick));
				// Paste (index 1) stays enabled only when the clipboard holds a whole case.
				if(clipBoardNode == null || (clipBoardNode!=null && clipBoardNode.NodeType!=(int)RegressNode.TYPE.RG_CASE))
					treeCtxMenu.MenuItems[1].Enabled = false;
				treeCtxMenu.MenuItems.Add("Collapse",new System.EventHandler(this.treeCtxMenu_OnClick));
				treeCtxMenu.MenuItems.Add("Expand",new System.EventHandler(this.treeCtxMenu_OnClick));
				// With one case present the root has two children, so Collapse and Expand toggle
				// on isCollapsed; with none both are disabled.
				if(tn.Nodes.Count > 1) // the Global Options node is always present
				{
					if(isCollapsed)
					{
						treeCtxMenu.MenuItems[2].Enabled = false;
						treeCtxMenu.MenuItems[3].Enabled = true; 
					}
					else
					{
						treeCtxMenu.MenuItems[2].Enabled = true;
						treeCtxMenu.MenuItems[3].Enabled = false; 
					}
				}
				else
				{
					treeCtxMenu.MenuItems[2].Enabled = false;
					treeCtxMenu.MenuItems[3].Enabled = false; 
				}
			}
			else if((tn.Parent != null) && nodeName.Equals("PreDef CalcOptions"))
			{
				treeCtxMenu.MenuItems.Add("Add",new System.EventHandler(this.treeCtxMenu_OnClick));
			}
			else if((tn.Parent != null) && nodeName.Equals("Calc Options"))
			{
				// Group menus enable Paste only when the clipboard node has the group's item type,
				// and disable Delete All when the group is empty.
				treeCtxMenu.MenuItems.Add("Add", new System.EventHandler(this.treeCtxMenu_OnClick));
				treeCtxMenu.MenuItems.Add("Paste", new System.EventHandler(this.treeCtxMenu_OnClick));
				if(clipBoardNode == null || (clipBoardNode!=null && clipBoardNode.NodeType!=(int)RegressNode.TYPE.RG_CASE_CALCS))
					treeCtxMenu.MenuItems[1].Enabled = false;
				treeCtxMenu.MenuItems.Add("Delete All", new System.EventHandler(this.treeCtxMenu_OnClick));
				if(tn.Nodes.Count == 0)
					treeCtxMenu.MenuItems[2].Enabled = false;
			}
			else if((tn.Parent != null) && nodeName.Equals("Data Sets"))
			{
				treeCtxMenu.MenuItems.Add("Add",new System.EventHandler(this.treeCtxMenu_OnClick));
				treeCtxMenu.MenuItems.Add("Paste",new System.EventHandler(this.treeCtxMenu_OnClick));
				if(clipBoardNode == null || (clipBoardNode!=null && clipBoardNode.NodeType!=(int)RegressNode.TYPE.RG_CASE_DATASETS))
					treeCtxMenu.MenuItems[1].Enabled = false;
				treeCtxMenu.MenuItems.Add("Delete All", new System.EventHandler(this.treeCtxMenu_OnClick));
				if(tn.Nodes.Count == 0)
					treeCtxMenu.MenuItems[2].Enabled = false;
			}
			else if((tn.Parent != null) && nodeName.Equals("Scenarios"))
			{
				treeCtxMenu.MenuItems.Add("Add",new System.EventHandler(this.treeCtxMenu_OnClick));
				treeCtxMenu.MenuItems.Add("Paste",new System.EventHandler(this.treeCtxMenu_OnClick));
				// Delete All is added before the Paste check, but the indices match the other
				// groups, so MenuItems[1] is still Paste.
				treeCtxMenu.MenuItems.Add("Delete All", new System.EventHandler(this.treeCtxMenu_OnClick));
				if(clipBoardNode == null || (clipBoardNode!=null && clipBoardNode.NodeType!=(int)RegressNode.TYPE.RG_CASE_SCENS))
					treeCtxMenu.MenuItems[1].Enabled = false;
				if(tn.Nodes.Count == 0)
					treeCtxMenu.MenuItems[2].Enabled = false;
			}
		}

		/// <summary>
		/// Writes every entry of hashPreDefCalcOpt to RegressPreDef.xml, creating the Regress
		/// folder if needed; FileMode.Create replaces any existing file.
		/// </summary>
		private void serializePreDefOptions()
		{
			string userName = fileAccessObj.getInstance().getUserName();
			PreDefCalcOptionXml preDefCalcOptionXml = new PreDefCalcOptionXml();
			string appFilepath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
			if(!Directory.Exists(appFilepath + @"\Regress\"))
			{
				Directory.CreateDirectory(appFilepath + @"\Regress\");
			}
			string szFileName = appFilepath + @"\Regress\RegressPreDef.xml";

			XmlSerializer ser = new XmlSerializer(typeof(PreDefCalcOptionXml));
			Stream xmlWriter = File.Open(szFileName, FileMode.Create, System.IO.FileAccess.ReadWrite);
			CalcOptionXmlUtil[] calcOptions = new CalcOptionXmlUtil[hashPreDefCalcOpt.Count];
			IDictionaryEnumerator enumerator = hashPreDefCalcOpt.GetEnumerator();
			int i=0;
			while(enumerator.MoveNext()) 
			{
				calcOptions[i] = new CalcOptionXmlUtil();
				CalcOption calcOptionTmp = (CalcOption)enumerator.Value;
				calcOptions[i].RegClass = calcOptionTmp.RegClass;
				calcOptions[i].Name = enumerator.Key.ToString();
				calcOptions[i].ModelDetails = new ModelDtlsXml(); 
				calcOptions[i].ModelDetails.Type = calcOptionTmp.ModelType;
				// An Equation of 0 writes no SubType, so reading the file back leaves Equation at
				// its default.
				if(calcOptionTmp.Equation!=0) calcOptions[i].ModelDetails.SubType = calcOptionTmp.Equation.ToString();
				calcOptions[i].ModelDetails.LogBasis = calcOptionTmp.LogBasis;
				if(calcOptionTmp.VapFug!=null) calcOptions[i].ModelDetails.VapFugModel = calcOptionTmp.VapFug;
				if(calcOptionTmp.PoyntingF!=null) calcOptions[i].ModelDetails.Poynting = calcOptionTmp.PoyntingF;
				if(calcOptionTmp.PropUnit!=null) calcOptions[i].ModelDetails.PropUnit = calcOptionTmp.PropUnit;
				if(calcOptionTmp.TempUnit!=null) calcOptions[i].ModelDetails.TempUnit = calcOptionTmp.TempUnit;
				calcOptions[i].ObjFunc = calcOptionTmp.ObjFunction;
				// MaxIters passes through int before decimal, so any fractional part is dropped.
				calcOptions[i].MaxIters = (decimal)(int)calcOptionTmp.MaxIters;
				calcOptions[i].Tolerance = calcOptionTmp.Tolerance;
				i++;
			}
			preDefCalcOptionXml.CalcOptions = calcOptions;
			ser.Serialize(xmlWriter, preDefCalcOptionXml);
			xmlWriter.Close();
		}

		/// <summary>
		/// Routes a copy command to whatever has focus: the focused text box, a grid in the data
		/// set or scenario editor, or else the tree's Copy for the selected item. Group nodes and
		/// the root are ignored.
		/// </summary>
		public void CopyDataFromRegress()
		{
			TreeNode tn = RegressTreeView.SelectedNode;
			if(tn!=null)
			{
				string tnName = tn.Text;
				if(tnName.Equals("Data Sets") || tnName.Equals("Calc Options") || tnName.Equals("Regress Cases")|| tnName.Equals("Scenarios")) //ignore copy of regress nodes
				{
				}
				else if(tnName.Equals("Global Options"))
				{
					// prevCtl is cast to UserControl, so an editor must be shown when Global
					// Options is selected.
					Control con = ((UserControl)prevCtl).ActiveControl;
					if(con is TextBox)
					{
						TextBox txtCon = (TextBox)con;
						txtCon.Copy();
					}
				}
				else if(tn.Parent!=null)
				{
					TreeNode tnParent = tn.Parent;
					// Only nodes directly under a group or under the root reach here, which covers
					// items and cases.
					if(tnParent.Text.Equals("Data Sets") || tnParent.Text.Equals("Calc Options") || tnParent.Text.Equals("Regress Cases") || tnParent.Text.Equals("Scenarios"))
					{
						Control con = ((UserControl)prevCtl).ActiveControl;

						if(con is C1.Win.C1FlexGrid.C1FlexGrid && prevCtl is DataSetControl)
						{
							if(prevCtl is DataSetControl)
							{
								if(con.Name.ToUpper().Equals("DATASETGRID"))
								{
									// A synthetic Ctrl+C is fed to the grid's key handler so it
									// runs the grid's own copy.
									KeyEventArgs kargs = new KeyEventArgs(Keys.C | Keys.Control);
									((DataSetControl)prevCtl).dataSetGrid_KeyDown((C1.Win.C1FlexGrid.C1FlexGrid)con,kargs);
								}
							}
						}
						else if(con is TextBox)
						{
							TextBox txtCon = (TextBox)con;
							txtCon.Copy();
						}
						else if(prevCtl is ScenarioControl &&
							(con is SplitContainer || con is C1.Win.C1FlexGrid.C1FlexGrid))
						{
							// In the scenario editor the parameter grid sits inside a split
							// container; the Ctrl+C is sent to whichever of its first panel's
							// controls has focus.
							if(con is SplitContainer && con.Name.ToUpper().Equals("SPLITCONTAINER1"))
							{
								SplitContainer splitCon = (SplitContainer)con;
                                foreach (Control ctrl1 in splitCon.Panel1.Controls)
								{
									if(ctrl1.Focused)
									{
										KeyEventArgs kargs = new KeyEventArgs(Keys.C | Keys.Control);
										((ScenarioControl)prevCtl).regParamGrid_KeyDown((C1.Win.C1FlexGrid.C1FlexGrid)ctrl1,kargs);
									}
								}
							}
							else if(con.Name.ToUpper().Equals("DATASETGRID"))
							{
								KeyEventArgs kargs = new KeyEventArgs(Keys.C | Keys.Control);
								((ScenarioControl)prevCtl).regParamGrid_KeyDown((C1.Win.C1FlexGrid.C1FlexGrid)con,kargs);
							}
						}
						else
						{
							// No editor field has focus, so the tree item itself is copied to the
							// scratch file.
							treeCtxMenu_OnClick("Copy", new System.EventArgs());
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirror of CopyDataFromRegress for paste: group nodes and the root paste the clipboard
		/// item, while items route Ctrl+V to the focused editor field.
		/// </summary>
		public void PasteDataIntoRegress()
		{
			TreeNode tn = RegressTreeView.SelectedNode;
			if(tn!=null)
			{
				string tnName = tn.Text;
				if(tnName.Equals("Data Sets") || tnName.Equals("Calc Options") || tnName.Equals("Regress Cases") || tnName.Equals("Scenarios"))
				{
					// Group and root nodes paste through the tree menu path, which checks the
					// clipboard type itself.
					treeCtxMenu_OnClick("Paste", new System.EventArgs());
				}
				else if(tn.Parent!=null)
				{
					TreeNode tnParent = tn.Parent;
					if(tnParent.Text.Equals("Data Sets") || tnParent.Text.Equals("Calc Options") || tnParent.Text.Equals("Regress Cases") || tnParent.Text.Equals("Scenarios"))
					{
						Control con = ((UserControl)prevCtl).ActiveControl;
						
						if(con is C1.Win.C1FlexGrid.C1FlexGrid && prevCtl is DataSetControl)
						{
							if(con.Name.ToUpper().Equals("DATASETGRID"))
							{
								KeyEventArgs kargs = new KeyEventArgs(Keys.V | Keys.Control);
								((DataSetControl)prevCtl).dataSetGrid_KeyDown((C1.Win.C1FlexGrid.C1FlexGrid)con,kargs);
							}
						}
						else if(con is TextBox)
						{
							TextBox txtCon = (TextBox)con;
							txtCon.Paste();
						}
						else if(prevCtl is ScenarioControl &&
							(con is SplitContainer || con is C1.Win.C1FlexGrid.C1FlexGrid))
						{
							if(con.Name.ToUpper().Equals("SPLITCONTAINER1"))
							{
								SplitContainer splitCon = (SplitContainer)con;
                                foreach (Control conRegParam in splitCon.Panel1.Controls)
								{
									if(conRegParam.Focused)
									{
										KeyEventArgs kargs = new KeyEventArgs(Keys.V | Keys.Control);
										((ScenarioControl)prevCtl).regParamGrid_KeyDown((C1.Win.C1FlexGrid.C1FlexGrid)conRegParam,kargs);
									}
								}
							}
							else if(con.Name.ToUpper().Equals("DATASETGRID"))
							{
								KeyEventArgs kargs = new KeyEventArgs(Keys.V | Keys.Control);
								((ScenarioControl)prevCtl).regParamGrid_KeyDown((C1.Win.C1FlexGrid.C1FlexGrid)con,kargs);
							}
						}
					}
				}
			}
		}
				
		/// <summary>
		/// Handles every context-menu action, dispatching on a substring of sender.ToString(). That
		/// string carries the item text for a MenuItem and is the text itself when a string is
		/// passed, as in the internal "Add", "Copy" and "Paste" calls.
		/// </summary>
		protected void treeCtxMenu_OnClick(Object sender, EventArgs e)
		{ 
			TreeNode tn = RegressTreeView.SelectedNode;
			string nodeName = null;
			RGDataAccess rgDataAccessObj = null;
			RGObjNameGen newObjTxtCtr = null;
			RegressNode regressNode = null;


			if(tn is RegressNode)
			{
				int caseId = -1;
				RegressNode tmpNode = (RegressNode) tn;
				rgDataAccessObj = RGDataAccess.getInstance();
				// For non-case items the case is the grandparent; this lookup happens while the
				// node is still attached.
				if(tmpNode.NodeType == (int)RegressNode.TYPE.RG_CASE)
					caseId = rgDataAccessObj.getRegressCaseId(tn.Text);
				else
					caseId = rgDataAccessObj.getRegressCaseId(tn.Parent.Parent.Text);

				if(caseId < 0)
				{
					MessageBox.Show(this, "Not able to find the Regress Case : " + tn.Text,
						"Unable to Find Regress Case",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// Delete only asks for confirmation here; the actual removal happens after this
				// if-chain.
				if(!(sender.ToString().IndexOf("Delete")==-1))
				{
					if(MessageBox.Show(this, 
						 "Delete " + tmpNode.ToString() + " : " + tmpNode.Text + " ?\n\n", 
						 "Delete " + tmpNode.ToString(),
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question).Equals(DialogResult.Cancel))
					{
						return;
					}
				}
				else if(!(sender.ToString().IndexOf("Rename")==-1))
				{
					// Label editing is switched on only for a rename; AfterLabelEdit switches it
					// off again.
					RegressTreeView.LabelEdit = true;  
					if(!tmpNode.IsEditing)
						tmpNode.BeginEdit(); 
				}
				else if(!(sender.ToString().IndexOf("Copy")==-1))
				{
					// The whole owning case is serialized, even for a single item; Paste later
					// loads that case as a temporary case and copies the item out of it.
					clipBoardNode = tmpNode;
					string caseName = null;
					if(tmpNode.NodeType != (int)RegressNode.TYPE.RG_CASE)
					{
						clipBoardNode.Tag = tn.Parent.Parent.Text;
						caseName = tn.Parent.Parent.Text;
					}
					else
					{
						caseName = tn.Text;
					}
					RegressCaseXML regCaseXml = new RegressCaseXML();
					regCaseXml.CasetoXML(this.strClipBoardRgxScratchFile, caseName);
				}
				else if(!(sender.ToString().IndexOf("Move Up")==-1))
				{
					TreeNode prevTreeNode = null;
					TreeNodeCollection tnc = null;
					if(RegressTreeView.SelectedNode is RegressNode)
						tmpNode = (RegressNode)RegressTreeView.SelectedNode;
					if(tmpNode.NodeType != (int)RegressNode.TYPE.RG_CASE)
						tnc = RegressTreeView.SelectedNode.Parent.Nodes;
					else
						tnc = RegressTreeView.Nodes[0].Nodes;
					foreach(TreeNode regTreeNode in tnc)
					{
						if(regTreeNode is RegressNode)
						{
							tmpNode = (RegressNode)regTreeNode;
							if(tmpNode.Text.Equals(RegressTreeView.SelectedNode.Text))
							{
								break;
							}
							prevTreeNode = regTreeNode;
						}
					}
					
					TreeNode newNode = (TreeNode)RegressTreeView.SelectedNode.Clone();
					int tncindx = tnc.IndexOf(RegressTreeView.SelectedNode);
					tnc.RemoveAt(tncindx);
					tncindx = tnc.IndexOf(prevTreeNode);
					tnc.Insert(tncindx, newNode);
					RegressTreeView.SelectedNode = newNode;
					newNode.ExpandAll();
					return;
				}
				else if(!(sender.ToString().IndexOf("Move Down")==-1))
				{
					TreeNode prevTreeNode = null;
					TreeNode currNode = null;
					TreeNodeCollection tnc = null;
					if(RegressTreeView.SelectedNode is RegressNode)
						tmpNode = (RegressNode)RegressTreeView.SelectedNode;
					if(tmpNode.NodeType != (int)RegressNode.TYPE.RG_CASE)
						tnc = RegressTreeView.SelectedNode.Parent.Nodes;
					else
						tnc = RegressTreeView.Nodes[0].Nodes;
					foreach(TreeNode regTreeNode in tnc)
					{
						if(regTreeNode is RegressNode)
						{
							tmpNode = (RegressNode)regTreeNode;
							if(tmpNode.Text.Equals(RegressTreeView.SelectedNode.Text))
							{
								currNode = regTreeNode;
							}
							else
							{
								if(currNode != null)
								{
									prevTreeNode = regTreeNode;
									break;
								}
							}
						}
					}
					
					TreeNode newNode = (TreeNode)RegressTreeView.SelectedNode.Clone();
					int tncindx = tnc.IndexOf(RegressTreeView.SelectedNode);
					tnc.RemoveAt(tncindx);
					tncindx = tnc.IndexOf(prevTreeNode);
					tnc.Insert(tncindx+1, newNode);
					RegressTreeView.SelectedNode = newNode;
					newNode.ExpandAll();
					return;
				}
				// The node leaves the tree before the store delete; caseId was resolved earlier,
				// while tn.Parent still pointed to its group.
				if(!(sender.ToString().IndexOf("Delete")==-1))
					RegressTreeView.Nodes.Remove(tn);
				switch(tmpNode.NodeType) {
					case (int)RegressNode.TYPE.RG_CALC_PREDEF:
						if(!(sender.ToString().IndexOf("Delete")==-1))
							hashPreDefCalcOpt.Remove(tn.Text);
						break;
					case (int)RegressNode.TYPE.RG_CASE:
						if(!(sender.ToString().IndexOf("Delete")==-1))
							rgDataAccessObj.delCase(caseId);
						break;
					case (int)RegressNode.TYPE.RG_CASE_DATASETS:
						// The id lookups in these cases run for every action that reaches the
						// switch, but only Delete uses them.
						int dataSetId = (int)rgDataAccessObj.getDSId(caseId, tn.Text);
						if(!(sender.ToString().IndexOf("Delete")==-1))
							rgDataAccessObj.delDataSet(caseId, dataSetId);
						break;
					case (int)RegressNode.TYPE.RG_CASE_CALCS:
						int calcOptionId = rgDataAccessObj.getCalcOption(caseId, tn.Text);
						if(!(sender.ToString().IndexOf("Delete")==-1))
							rgDataAccessObj.delCalcOption(caseId, calcOptionId);
						break;
					case (int)RegressNode.TYPE.RG_CASE_SCENS:
						int scenId = rgDataAccessObj.getScenario(caseId, tn.Text);
						if(!(sender.ToString().IndexOf("Delete")==-1))
						{
							rgDataAccessObj.delScenario(caseId, scenId);
							scCtl.ClearDataGrid();
						}
						break;
				}
			}
			else 
			{
				nodeName = tn.Text;

				// Paste loads the scratch file as a new temporary case, copies the clipboard item
				// from it, and deletes the temporary case again, except when a whole case is
				// pasted.
				if(!(sender.ToString().IndexOf("Paste")==-1))
				{
					if(clipBoardNode!=null)
					{
						RegressCaseXML regCaseXmlObj = new RegressCaseXML();
						// Returns the name of the case created from the scratch file;
						// regCaseXmlObj.CaseId is its id, used for cleanup.
						string ref_regresscaseName = regCaseXmlObj.CasetoServer(this.strClipBoardRgxScratchFile);
						rgDataAccessObj = RGDataAccess.getInstance();
						RegressNode newNode = (RegressNode)clipBoardNode.Clone();
						string ref_nodeName = newNode.Text;
						// Names are cut to 19 characters: for "MyVeryLongCaseName" this gives
						// "Copy_of_MyVeryLongC".
						newNode.Text = "Copy_of_" + ref_nodeName;
						if(newNode.Text.Length > 19)
							newNode.Text = newNode.Text.Substring(0,19);
					
						
						if(clipBoardNode.NodeType == (int)RegressNode.TYPE.RG_CASE)
						{
							int fromCaseId = rgDataAccessObj.getRegressCaseId(ref_regresscaseName);
							int toCaseId = -1;
							toCaseId = fromCaseId;
							int[] allCaseIds;
							string[] allCaseNames;
							int i = 1;
							rgDataAccessObj.getAllCaseIdName(out allCaseIds, out allCaseNames);
							// Starts with the loaded case's id, so the loop runs at least once
							// when the load worked, trying "Copy_1_of_Case1", then
							// "Copy_2_of_Case1" and so on until no case has that name.
							while(toCaseId > 0)
							{
								newNode.Text = "Copy_" + i.ToString() + "_of_" + ref_nodeName;
								if(newNode.Text.Length > 19)
									newNode.Text = newNode.Text.Substring(0,19);
								toCaseId = rgDataAccessObj.getRegressCaseId(newNode.Text);
								i++;
							}
							// The loaded scratch case is renamed and kept as the pasted case. The
							// paste returns here, so the final delete of the scratch case is skipped.
							rgDataAccessObj.renameCase(fromCaseId, newNode.Text);
							RegressTreeView.Nodes[0].Nodes.Add(newNode);
							newNode.ExpandAll();
							return;
						}
						else
						{
							// tn is the group node that was right-clicked, so its parent is the
							// target case.
							string toCaseName = tn.Parent.Text;
							newNode.Text = GeneratePasteName(toCaseName, ref_nodeName, (RegressNode.TYPE)this.clipBoardNode.NodeType);
							int toCaseId = rgDataAccessObj.getRegressCaseId(toCaseName);
							string fromCaseName = clipBoardNode.Tag.ToString();
							// Items are read from the temporary case just loaded; the original
							// case name from the Tag is used only in the scenario check.
							int fromCaseId = rgDataAccessObj.getRegressCaseId(ref_regresscaseName);
							string newtmpNodeName = clipBoardNode.Text;
							int fromNodeId = -1;
							int newToCaseId = -1;
							int resultCalcType = -1;
							switch(clipBoardNode.NodeType)
							{
								case (int)RegressNode.TYPE.RG_CASE_DATASETS:
									fromNodeId = (int)rgDataAccessObj.getDSId(fromCaseId, newtmpNodeName);
									ArrayList dsComps = rgDataAccessObj.getDataSetComps(fromCaseId,fromNodeId);
                                    ArrayList cComps = rgDataAccessObj.getComponents(toCaseId);
                                    string hasComps = "";
									if(dsComps.Count>0)
									{
                                        // Lists every data set component missing from the target
                                        // case; for data set components {A,B} and case components
                                        // {A} the message names " B".
                                        foreach (object dsComp in dsComps)
                                            if (cComps == null) hasComps = hasComps + " " + dsComp;
                                            else if (!cComps.Contains(dsComp)) hasComps = hasComps + " " + dsComp;
										if(hasComps != "")
										{
											MessageBox.Show("The target case: " + toCaseName + ",\n does not contain components:" + hasComps + "\nDataset paste aborted!",
												"Dataset paste invalid",
												MessageBoxButtons.OK, MessageBoxIcon.Warning);
											TDMAccess.RGDataAccess.getInstance().delCase(regCaseXmlObj.CaseId);
											return;
										}
									}
									RGDataSetXML moveDataSetObj = new RGDataSetXML();
									string refDataSetName = newtmpNodeName;
									moveDataSetObj.dataSetId = (int)rgDataAccessObj.getDSId(fromCaseId, refDataSetName);
									moveDataSetObj.caseId = fromCaseId;
									moveDataSetObj.DATASETNAME = refDataSetName;
									moveDataSetObj.QueryData(rgDataAccessObj,rgUtilObj);
									// The data set is read from the temporary case under its old
									// name and written to the target case under the new one.
									moveDataSetObj.DATASETNAME = newNode.Text; //new name desired
									moveDataSetObj.persistToServer(moveDataSetObj,toCaseName);
									newToCaseId = (int)rgDataAccessObj.getDSId(toCaseId , newNode.Text);
									resultCalcType = 0; // result type: data scenario 
									break;
								case (int)RegressNode.TYPE.RG_CASE_CALCS:
									fromNodeId = rgDataAccessObj.getCalcOption(fromCaseId, newtmpNodeName);
									newToCaseId = rgDataAccessObj.copyCalcOpt(fromCaseId, fromNodeId, toCaseId,
										newNode.Text);
									resultCalcType = 1; // result type: calc scenario 
									break;
								case (int)RegressNode.TYPE.RG_CASE_SCENS:
									// Scenarios are compared by the names of the original and
									// target cases and may only be pasted into the case they came
									// from.
									if(fromCaseName != toCaseName)
									{
										MessageBox.Show("Scenarios can be pasted only within a case.\nScenario: " + newtmpNodeName + 
											"\nwas copied from case: " + fromCaseName + "\nIt can not be pasted to case: " +
											toCaseName,
											"Invalid scenario paste",
											MessageBoxButtons.OK, MessageBoxIcon.Warning);
										TDMAccess.RGDataAccess.getInstance().delCase(regCaseXmlObj.CaseId);
										return;
									}
									fromNodeId = rgDataAccessObj.getScenario(fromCaseId, newtmpNodeName);
									RGScenario scenario;
									scenario = rgDataAccessObj.getScenario(fromCaseId , rgDataAccessObj.getScenario(fromCaseId , newtmpNodeName));
									scenario.CaseNm = toCaseName;
									ArrayList rgParams = rgDataAccessObj.GetParamsAttrs(fromCaseId , fromNodeId);
									scenario.SetRGParams(rgParams);
									RGScenarioXml scenarioObj;
									scenarioObj = new RGScenarioXml(scenario);
									scenarioObj.setDataGridCalcs();
									scenarioObj.ScenarioName = newNode.Text; //new name desired
									scenarioObj.PersistToServer(scenarioObj);
									newToCaseId = rgDataAccessObj.getScenario(toCaseId, newNode.Text);
									resultCalcType = 2; // result type: calc scenario 
									break;
							}
							// A non-positive id for the new item counts as a failed copy; the
							// temporary case is still removed.
							if(newToCaseId <= 0)
							{
								MessageBox.Show(this, "Error in copying " + clipBoardNode.ToString() + " : " +
									newtmpNodeName,
									"Copying " + clipBoardNode.ToString() + " failed",
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								TDMAccess.RGDataAccess.getInstance().delCase(regCaseXmlObj.CaseId);
								return;
							}
							int tindx = -1;
							foreach(TreeNode tmpnode in RegressTreeView.Nodes[0].Nodes)
								if(tmpnode.Text.Equals(toCaseName))
								{
									tindx = tmpnode.Index;
									break;
								}
							// resultCalcType picks the group under the case: 0 Data Sets, 1 Calc
							// Options, 2 Scenarios, the same order in which a new case creates its
							// groups.
							TreeNode tn2 = RegressTreeView.Nodes[0].Nodes[tindx];
							tn2.Nodes[resultCalcType].Nodes.Add(newNode);
							tn2.ExpandAll();
						}
						// the last thing to do is to delete the temp case that holds this clipboard item.
						TDMAccess.RGDataAccess.getInstance().delCase(regCaseXmlObj.CaseId);
						return;
					}
					return;
				}
				else if(!(sender.ToString().IndexOf("Collapse")==-1))
				{
					// Collapses only each case level; the root stays open.
					foreach(TreeNode tntmp in RegressTreeView.Nodes[0].Nodes)
						tntmp.Collapse();
					if(!isCollapsed)
						isCollapsed = true;
					return;
				}
				else if(!(sender.ToString().IndexOf("Expand")==-1))
				{
					RegressTreeView.Nodes[0].ExpandAll();
					if(isCollapsed)
						isCollapsed = false;
					return;
				}
				else if(!(sender.ToString().IndexOf("Delete All")==-1)) // delete all
				{
					string tmpcasename = tn.Parent.Text;
					if(MessageBox.Show(this, 
						"Delete all " + tn.Text + " under Regress Case : " + tmpcasename + "?\n\n", 
						"Delete all " + tn.Text,
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question).Equals(DialogResult.Cancel))
					{
						return;
					}

					rgDataAccessObj = RGDataAccess.getInstance();

					int tmpcaseid = rgDataAccessObj.getRegressCaseId(tmpcasename);

					long datasetid = -1;
					int calcoptid = -1;
					int scenid = -1;
					// The count is taken before any deletes and the children are removed
					// afterwards, always from index 0, so every one goes: 3 children means three
					// RemoveAt(0) calls.
					int tmpdelcounter = tn.Nodes.Count;
					ArrayList allperformancerunids = new ArrayList();

					if (tn.Text.Equals("Data Sets"))
					{
						foreach (TreeNode tmpdelnode in tn.Nodes)
						{
							// Each child's label is used to look up its id in the owning case
							// before deleting it in the store.
							datasetid = rgDataAccessObj.getDSId(tmpcaseid, tmpdelnode.Text);
							rgDataAccessObj.delDataSet(tmpcaseid, (int)datasetid);
						}
					}
					else if (tn.Text.Equals("Calc Options"))
					{
						foreach (TreeNode tmpdelnode in tn.Nodes)
						{
							calcoptid = rgDataAccessObj.getCalcOption(tmpcaseid, tmpdelnode.Text);
							rgDataAccessObj.delCalcOption(tmpcaseid, calcoptid);
						}
					}
					else if (tn.Text.Equals("Scenarios"))
					{
						foreach (TreeNode tmpdelnode in tn.Nodes)
						{
							scenid = rgDataAccessObj.getScenario(tmpcaseid, tmpdelnode.Text);
							rgDataAccessObj.delScenario(tmpcaseid, scenid);

						}
					}
					for (int i = 0; i < tmpdelcounter; i++)
						tn.Nodes.RemoveAt(0);
					return;
				}
				// The name generator gets the parent's label when there is one; for the root it
				// gets only the tree.
				if(tn.Parent!=null)
					newObjTxtCtr = new RGObjNameGen(this.RegressTreeView, tn.Parent.Text);
				else
					newObjTxtCtr = new RGObjNameGen(this.RegressTreeView);
				if(tn.Text.Equals("Regress Cases"))
				{
					int resultId = -1;
					this.caseName = newObjTxtCtr.ObjNm;
					rgDataAccessObj = RGDataAccess.getInstance();
					TDMAccess.LibraryInfo libInfoObj = TDMAccess.LibraryInfo.GetInstance();
					TDMAccess.LibraryNode[] nodes = libInfoObj.GetAllLibraries();
					TDMAccess.LibraryNode node=null;
					int nNodes = nodes.Length;
					string primaryLibName = null;
					string primaryLibPath = null;
					// step 1:  find primary lib
					for (int i=0; i<nNodes; i++)
					{
						node = nodes[i];
						int libType = node.Type;
						// Only local library types count; if several are marked primary, the last
						// one in the list wins.
						if (libType == (int)TDMAccess.e_LibraryType.LIBRARY_LOCAL_TYPE_LEGIBDB
							|| libType == (int)TDMAccess.e_LibraryType.LIBRARY_LOCAL_TYPE_MYDB)
						{
							if (node.Primary)
							{
								TDMAccess.LMDataAccess.tryOpenLibFile(
									node.Path, node.Password, node.Type, 0);

								TDMAccess.LMDataAccess datAcessObj = TDMAccess.LMDataAccess.instance();

								primaryLibName = node.LibName;
								primaryLibPath = node.Path;
							}
						}
					}

					if (primaryLibName == null)
					{
						System.Windows.Forms.MessageBox.Show("TDM Registered Library is Missing..Please Verify","Library Missing!");
						return;
					}

					// This is the folder part of the primary library path, up to the last
					// backslash (or slash).
					string	szDirName = primaryLibPath.Substring(0, primaryLibPath.LastIndexOfAny(new[] { '\\', '/' }));
					rgDataAccessObj.OpenLibrary(primaryLibName, szDirName);
					resultId = rgDataAccessObj.addNewCase(this.caseName);
					// An id below 1 means the store refused the new case.
					if(resultId < 1)
					{
						DisplayRegressNodeAdditionFailure(newObjTxtCtr, RegressNode.TYPE.RG_CASE);
						return;
					}
					regressNode = new RegressNode((int)RegressNode.TYPE.RG_CASE);
					regressNode.Text = newObjTxtCtr.ObjNm;
					tn.Nodes.Add(regressNode);
					TreeNode parentNode =
						tn.Nodes[tn.Nodes.Count - 1];
					TreeNode lastParentNode = tn.LastNode;
					// Each group is created, selected and given one default item through a nested
					// "Add" call, so a new case starts with one data set, one calc option and one
					// scenario.
					selectNewNodes = false;
					TreeNode treeNode = parentNode.Nodes.Add("Data Sets");
					this.RegressTreeView.SelectedNode = treeNode;
					treeCtxMenu_OnClick("Add", new System.EventArgs());
					treeNode = parentNode.Nodes.Add("Calc Options");
					this.RegressTreeView.SelectedNode = treeNode;
					treeCtxMenu_OnClick("Add", new System.EventArgs());
					treeNode = parentNode.Nodes.Add("Scenarios");
					this.RegressTreeView.SelectedNode = treeNode;
					treeCtxMenu_OnClick("Add", new System.EventArgs());
					selectNewNodes = true;
					parentNode.ExpandAll();
					// lastParentNode is the case node just added, so this selection raises
					// AfterSelect and shows the new case's editor.
					this.RegressTreeView.SelectedNode = lastParentNode;
					this.RegressTreeView.Select();
				}
				else if(tn.Text.Equals("Calc Options"))
				{
					int resultId = -1;
					string caseNodeName = tn.Parent.Text;
					string newNodeName = newObjTxtCtr.ObjNm;
					rgDataAccessObj = RGDataAccess.getInstance();
					int caseId = rgDataAccessObj.getRegressCaseId(caseNodeName);
					resultId = rgDataAccessObj.addCalcOption(caseId, newNodeName);
					if(resultId < 1)
					{
						DisplayRegressNodeAdditionFailure(newObjTxtCtr, RegressNode.TYPE.RG_CALC);
						return;
					}
					regressNode = new RegressNode((int)RegressNode.TYPE.RG_CASE_CALCS);
					regressNode.Text = newObjTxtCtr.ObjNm;
					tn.Nodes.Add(regressNode);
					if(selectNewNodes)
						RegressTreeView.SelectedNode = tn.LastNode;
				}
				else if(tn.Text.Equals("PreDef CalcOptions"))
				{
					// Predefined options are added to the tree only; no store call is made and
					// hashPreDefCalcOpt is unchanged.
					regressNode = new RegressNode((int)RegressNode.TYPE.RG_CALC_PREDEF);
					regressNode.Text = newObjTxtCtr.ObjNm;
					tn.Nodes.Add(regressNode);
					RegressTreeView.SelectedNode = tn.LastNode;
				}
				else if(tn.Text.Equals("Scenarios"))
				{
					// Starts at 1 but is overwritten by addNewCalcScen, whose result below 1 means
					// failure.
					int resultId = 1;
					string caseNodeName = tn.Parent.Text;
					string newNodeName = newObjTxtCtr.ObjNm;
					rgDataAccessObj = RGDataAccess.getInstance();
					int caseId = rgDataAccessObj.getRegressCaseId(caseNodeName);
					resultId = rgDataAccessObj.addNewCalcScen(caseId, newNodeName);
					if(resultId < 1)
					{
						DisplayRegressNodeAdditionFailure(newObjTxtCtr, RegressNode.TYPE.RG_SCEN);
						return;
					}
					regressNode = new RegressNode((int)RegressNode.TYPE.RG_CASE_SCENS);
					regressNode.Text = newObjTxtCtr.ObjNm;
					tn.Nodes.Add(regressNode);
					if(selectNewNodes)
						RegressTreeView.SelectedNode = tn.LastNode;
					scCtl.ClearDataGrid();
				}
				else if(tn.Text.Equals("Data Sets"))
				{
					int resultId = -1;
					string caseNodeName = tn.Parent.Text;
					string newNodeName = newObjTxtCtr.ObjNm;
					rgDataAccessObj = RGDataAccess.getInstance();
					int caseId = rgDataAccessObj.getRegressCaseId(caseNodeName);
					resultId = rgDataAccessObj.AddNewDataSet(caseId, newNodeName);
					if(resultId < 1)
					{
						DisplayRegressNodeAdditionFailure(newObjTxtCtr, RegressNode.TYPE.RG_DATA);
						return;
					}
					regressNode = new RegressNode((int)RegressNode.TYPE.RG_CASE_DATASETS);
					regressNode.Text = newObjTxtCtr.ObjNm;
					tn.Nodes.Add(regressNode);
					if(selectNewNodes)
						RegressTreeView.SelectedNode = tn.LastNode;
				}
				// Highlights a newly selected item the same way a mouse click does.
				if(RegressTreeView.SelectedNode is RegressNode)
				{
					this.dropNode = RegressTreeView.SelectedNode;
					dropNode.BackColor = Color.SteelBlue;
					dropNode.ForeColor = Color.White;
				}
			}
		}

		
		private SystemDataBankArgs systemDataBankArgs;
		public event DataBankChangeHandler OnDataBankChange;
		/// <summary>
		/// The constructor's subscription guarantees at least one handler, so the event is never
		/// null here.
		/// </summary>
		public void raiseDataBankChange()
		{
			OnDataBankChange(this, systemDataBankArgs);
		}

		/// <summary>
		/// Acts only while a node labelled "Components" is selected, reloading or, for null args,
		/// clearing the list of the first ComponentControl among this control's children.
		/// </summary>
		public void SystemDataBankChanged(object topCtl, SystemDataBankArgs args)
		{
			if(RegressTreeView.SelectedNode!=null)
			{
				if(RegressTreeView.SelectedNode.Text.Equals("Components"))
				{
					foreach(Control c in this.Controls)
					{
						if(c is ComponentControl)
						{
							ComponentControl compCtl = (ComponentControl)c;
							if(args!=null)
								compCtl.loadList(false,args.isSystem,args.LibraryPath,
									args.DataBank, args.DbType);
							else
								compCtl.clearList();
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves the highlight to the clicked item. Clicks right of a label end here without
		/// highlighting or selecting, and a right-click also selects the node so the context menu
		/// built from SelectedNode matches it.
		/// </summary>
		private void RegressTreeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(dropNode!=null)
			{
				dropNode.BackColor = RegressTreeView.Nodes[0].BackColor;
				dropNode.ForeColor = RegressTreeView.Nodes[0].ForeColor;
			}
			Point p = new Point(e.X, e.Y);
			dropNode = RegressTreeView.GetNodeAt(p);
			if(dropNode != null)
			{
				dropNode.BackColor = RegressTreeView.Nodes[0].BackColor;
				dropNode.ForeColor = RegressTreeView.Nodes[0].ForeColor;
			}
			if(dropNode != null)
				if(dropNode.Bounds.X + dropNode.Bounds.Width < e.X)		
					return;
			if(dropNode is RegressNode)
			{
				dropNode.BackColor = Color.SteelBlue;
				dropNode.ForeColor = Color.White;
			}
			if (e.Button.Equals(MouseButtons.Right))
			{
				if(dropNode!=null)
					RegressTreeView.SelectedNode = dropNode;
			}
		}
		/// <summary>
		/// Counts the same-type nodes ahead of the named one. With Global Options (not a
		/// RegressNode) at index 0 and cases A, B, C: A gives FIRST 0, B gives INTERMEDIATE 1, and
		/// C, at the last index, falls through to LAST 3. A lone case gives ONLY_ONE 0.
		/// </summary>
		private Hashtable getNodePosition(string nodeText, int nodeType) //actually returns unique node position 
		{
			Hashtable hashTable = new Hashtable();
			RegressNode tmpNode = null;
			
			int pos = 0; 
			int rootPos = 0;
			TreeNodeCollection tnc = null;
			// Item nodes are searched among the selected node's siblings, and rootPos 0 marks the
			// first child; cases start at index 1, after Global Options.
			if(nodeType != (int)RegressNode.TYPE.RG_CASE)
				tnc = RegressTreeView.SelectedNode.Parent.Nodes;
			else
			{
				tnc = RegressTreeView.Nodes[0].Nodes;
				rootPos = 1;
			}

			for(int i=0; i<tnc.Count; i++)
			{
				TreeNode regTreeNode = tnc[i];
				if(regTreeNode is RegressNode)
				{
					tmpNode = (RegressNode)regTreeNode;
					if(nodeType == tmpNode.NodeType)
					{
						if(i < tnc.Count-1 && regTreeNode.Text.Equals(nodeText))
						{
							if(i == rootPos)
								hashTable.Add(FIRST, pos);
							else
								hashTable.Add(INTERMEDIATE, pos);
							return hashTable;
						}
						pos++;
					}
				}
			}
			if(pos == 1)
				hashTable.Add(ONLY_ONE,0);
			else
				hashTable.Add(LAST, pos);
			return hashTable;
		}

		private void TopCtl_Load(object sender, System.EventArgs e)
		{
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// Commits through the first child control implementing IRGCtrlDelegate and stops
			// there.
			for(int i=0; i<this.Controls.Count; i++)
				if(Controls[i] is IRGCtrlDelegate)
				{
					((IRGCtrlDelegate) Controls[i]).Commit();
					break;
				}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Rolls back through the first child control implementing IRGCtrlDelegate and stops
			// there.
			for(int i=0; i<this.Controls.Count; i++)
				if(Controls[i] is IRGCtrlDelegate)
				{
					((IRGCtrlDelegate) Controls[i]).RollBack();
					break;
				}
		}

		/// <summary>
		/// Validates a rename and applies it in the store before the tree keeps it. A null Label
		/// means the edit ended with no change, and the edit is cancelled.
		/// </summary>
		private void RegressTreeView_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			if(e.Label != null)
			{
				// Any character outside letters, digits, '~' and '_' fails: "Case 1" is rejected
				// for its space, and editing is reopened for another try.
				Regex r = new Regex(@"[^a-zA-Z0-9~_]+");
				if(r.IsMatch(e.Label) || e.Label.Length == 0)
				{
					e.CancelEdit = true;
					if(e.Label.Length == 0)
					{
						MessageBox.Show("Invalid Regress Node name.\nThe name cannot be blank",
							"Renaming Regress Node");
					}
					else
					{
						MessageBox.Show("Invalid Regress Node name.\nThe only valid characters are: [a-z,A-Z,0-9,~,_]",
							"Invalid characters in Regress Node name");
					}
					e.Node.BeginEdit();
				}
				else
				{
					RGDataAccess rgDataAccessObj = RGDataAccess.getInstance();
					TreeNode selectedNode = RegressTreeView.SelectedNode;
					RegressNode regressNode = (RegressNode) selectedNode;
					string nodeName = null;
					if(regressNode.NodeType == (int)RegressNode.TYPE.RG_CASE)
						nodeName = selectedNode.Text;
					else
						nodeName = selectedNode.Parent.Parent.Text;
					int caseId = rgDataAccessObj.getRegressCaseId(nodeName);
					string newName = e.Label;

					// A name must be shorter than GetMaxLength: if it returns 20, 19 characters
					// pass and 20 fail.
					if(newName.Length > rgDataAccessObj.GetMaxLength() - 1)
					{
						MessageBox.Show(this, "Error in adding Regress Element : " +
							newName	+ ", name too long.\n\n" +
							"Regress Element should be less than " +
							rgDataAccessObj.GetMaxLength().ToString() +
							" characters.",
							"Regress Element Name too long",
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						e.CancelEdit = true;
						return;
					}
					int[] ids;
					string[] names;
					switch(regressNode.NodeType) {
						case (int)RegressNode.TYPE.RG_CASE:
							rgDataAccessObj.getAllCaseIdName(out ids, out names);
							for(int i = 0; i < names.Length; i++)
							{
								// The check is case-insensitive and trimmed and includes the
								// node's own current name, so renaming "case1" to "Case1" is
								// refused as a duplicate.
								if(names[i].ToLower().Trim()==newName.ToLower().Trim())
								{
									MessageBox.Show("Duplicate casenames not allowed.\n" +
										"Casename: " + newName + ", already exists.\nAborting case rename",
										"Duplicate case names",
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									e.CancelEdit = true;
									return;
								}
							}
							rgDataAccessObj.renameCase(caseId, newName);
							regressNode.Text = newName;
							RegressTreeView.SelectedNode = regressNode;
							// After a case rename the editor is reloaded by calling the selection
							// handler directly.
							RegressTreeView_AfterSelect(sender, new TreeViewEventArgs(regressNode));
							break;
						case (int)RegressNode.TYPE.RG_CASE_DATASETS:
							ArrayList dataSetNames = new ArrayList();
							dataSetNames.AddRange(rgDataAccessObj.getAllDataSets(caseId).Keys);
							for(int i = 0; i < dataSetNames.Count; i++)
							{
								if(dataSetNames[i].ToString().ToLower().Trim()==newName.ToLower().Trim())
								{
									MessageBox.Show("Duplicate dataset names not allowed.\nDataset name: " +
										newName + ", already exists.\nAborting dataset rename",
										"Duplicate dataset names",
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									e.CancelEdit = true;
									return;
								}
							}

							int dataSetId = (int)rgDataAccessObj.getDSId(caseId, selectedNode.Text);
							rgDataAccessObj.renameDataSet(caseId, dataSetId, newName);
							break;
						case (int)RegressNode.TYPE.RG_CASE_CALCS:
							ArrayList calcOptNames = new ArrayList();
							calcOptNames.AddRange(rgDataAccessObj.getAllCalcOpts(caseId).Keys);
							for(int i = 0; i < calcOptNames.Count; i++)
							{
								if(calcOptNames[i].ToString().ToLower().Trim()==newName.ToLower().Trim())
								{
									MessageBox.Show("Duplicate calcoption names not allowed.\n" +
										"Calcoption name: " + newName + ", already exists.\nAborting calcoption rename",
										"Duplicate calcoption names",
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									e.CancelEdit = true;
									return;
								}
							}
							int calcOptionId = rgDataAccessObj.getCalcOption(caseId, selectedNode.Text);
							rgDataAccessObj.renameCalcOpt(caseId, calcOptionId, newName);
							// Updates the calc option object last loaded by AfterSelect, which is
							// the selected one while its label is being edited.
							calcOptions.CalcOptName = newName;
							break;
						case (int)RegressNode.TYPE.RG_CASE_SCENS:
							ArrayList calcScenNames = new ArrayList();
							calcScenNames.AddRange(rgDataAccessObj.getAllCalcScenarios(caseId).Keys);
							for(int i = 0; i < calcScenNames.Count; i++)
							{
								if(calcScenNames[i].ToString().ToLower().Trim()==newName.ToLower().Trim())
								{
									MessageBox.Show("Duplicate scenario names not allowed.\n" +
										"Scenario name: " + newName + ", already exists.\nAborting scenario rename",
										"Duplicate scenario names",
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									e.CancelEdit = true;
									return;
								}
							}
							int scenId = rgDataAccessObj.getScenario(caseId, selectedNode.Text);
							rgDataAccessObj.renameScenario(caseId, scenId, newName);
							RGScenario scene = rgDataAccessObj.getScenario(caseId , scenId);
							scene.ScenarioNm = newName;
							scene.CaseNm = nodeName;
							scCtl.loadData(scene); 
							scCtl.ClearDataGrid();
							break;
					}
					// Label editing is turned off again, so labels change only through the Rename
					// menu.
					e.Node.EndEdit(false);
					RegressTreeView.LabelEdit = false;
				}
			}
			else
			{
				e.CancelEdit = true;
			}
		}

		private void RegressTreeView_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Runs before AfterSelect so the calc option editor can note changes ahead of the
			// write-back there.
			if(prevCtl is CalcOptionControl) ((CalcOptionControl) prevCtl).CheckGUIChanges();
		}

		/// <summary>
		/// Saves the case that owns the selection to an .rgx file. Data set edits are saved first,
		/// and the case node's Tag keeps the chosen path as the dialog's next start point.
		/// </summary>
		public void fsaveHandler()
		{
			TreeNode tn = this.RegressTreeView.SelectedNode;
			TreeNode regCaseTn = null;
			RegressNode regressNode;
			if(tn is RegressNode)
			{
				regressNode = (RegressNode)tn;
				if(regressNode.NodeType == (int)RegressNode.TYPE.RG_CASE_DATASETS)
					this.dsCtl.btnSave_Click(null, new System.EventArgs());
				switch(regressNode.NodeType) {
					case (int)RegressNode.TYPE.RG_CASE:
						regCaseTn = tn;
						break;
					case (int)RegressNode.TYPE.RG_CASE_DATASETS:
					case (int)RegressNode.TYPE.RG_CASE_CALCS:
					case (int)RegressNode.TYPE.RG_CASE_SCENS:
						regCaseTn = tn.Parent.Parent;
						break;
				}
			}
			else
			{
				//above parent...must be case
				if(tn.Parent is RegressNode)
				{
					regressNode = (RegressNode)tn.Parent;
					if(regressNode.NodeType == (int)RegressNode.TYPE.RG_CASE)
					{
						regCaseTn = tn.Parent;
					}
				}
			}
			if(regCaseTn != null)
			{
				string currFilePath = "";
				if(regCaseTn.Tag != null)
					currFilePath = regCaseTn.Tag.ToString();
				string regCaseName = regCaseTn.Text;
				this.OpenFileDialogForSave(regCaseName, ref currFilePath);
				// Receives the new path when the dialog succeeds; otherwise the earlier path, or
				// an empty string when there was none.
				regCaseTn.Tag = currFilePath;
			}
			else
				MessageBox.Show(this, "Please select a case or anything under a case for saving the regress case",
					"Regress case not selected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		
		private void OpenFileDialogForSave(string caseName, ref string savepath)
		{
			RegressCaseXML regCaseXmlObj = new RegressCaseXML();
			TDMCtlLib.TDMFileDlg fd = new TDMCtlLib.TDMFileDlg();

			fd.Filter = "Regress input files(*.rgx)|*.rgx|All files (*.*)|*.*";
			fd.FilterIndex = 0;
			fd.MODE="Save";
			fd.OverWritePrompt = true;
			fd.DefaultExt = "rgx";
			// A previous save path, a full file name, is used as the initial directory; otherwise
			// the user app folder.
			if(savepath!="")
			{
				fd.ForceLoadInitialDir = true;
				fd.InitialDirectory = savepath;
			}
			else
			{
				TDMAccess.FileAccess fa = new TDMAccess.FileAccess();
				string szInstallPath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
				fd.InitialDirectory = szInstallPath;
			}
			fd.FileName = caseName;
			fd.ShowDialog();
			// The case is written and the path updated only when the dialog reports a valid path.
			if(fd.FilePathValid)
			{
				regCaseXmlObj.CasetoXML(fd.FileName, caseName);
				savepath = fd.FileName;
			}
			fd.Dispose();
		}

        /// <summary>
        /// Sorts every case into three comma-separated lists: never saved (null Tag, Global Options
        /// excluded), imported (Tag ending in .inp, case-insensitive), or changed (current case
        /// serialized to a temp file differs from the saved file). Returns true when any list is
        /// non-empty.
        /// </summary>
        public bool checkForChanges(out string chgCases, out string newCases,out string importCases)
		{
            chgCases = ""; newCases = ""; importCases = "";
            bool retval = false;
			foreach(TreeNode tnCase in RegressTreeView.Nodes[0].Nodes)
			{
				string savedxml = "";
				if(tnCase.Tag != null) // if null, no file was saved yet
				{
                    bool import = false;
                    if(tnCase.Tag.ToString().LastIndexOf(".")!= -1)
                    {
                        string extn = tnCase.Tag.ToString().Substring(tnCase.Tag.ToString().LastIndexOf("."));
                        // For a case with Tag "C:\x\run.inp" the extension check yields ".inp", so
                        // the case is listed as imported and is not compared.
                        if(extn.ToLower().Trim() == ".inp")
                        {
                            if(importCases!="")
                                importCases += ", ";
                            importCases += tnCase.Text;
                            import = true;
                            retval = true;
                        }
                    }
                    if(!import)
                    {
                        savedxml = tnCase.Tag.ToString();
                        string caseName = tnCase.Text;
                        RegressCaseXML regCaseXml = new RegressCaseXML();
                        string serverTmpXml = System.IO.Path.GetTempFileName();
                        try
                        {
                            regCaseXml.CasetoXML(serverTmpXml, caseName);
                            if(!fileCompare(savedxml, serverTmpXml))
                            {
                                if(chgCases!="")
                                    chgCases += ", ";
                                chgCases += caseName;
                                retval = true;
                            }
                        }
                        finally
                        {
                            // The temp file is removed even if serializing or comparing throws.
                            if(System.IO.File.Exists(serverTmpXml))
                                System.IO.File.Delete(serverTmpXml);
                        }
                    }
				}
				else if (tnCase.Text.Trim() != "Global Options")
				{
                    if(newCases!="")
                        newCases += ", ";
                    newCases += tnCase.Text;
                    retval = true;
				}
			}
            return retval;
		}

		private bool fileCompare(string file1, string file2)
		{
			// Identical paths count as equal without opening either file.
			if(file1==file2)
			{
				return true;
			}

			int file1byte, file2byte;

			using(FileStream f1 = new FileStream(file1, FileMode.Open))
			using(FileStream f2 = new FileStream(file2, FileMode.Open))
			{

			// Check the file sizes. If they are not the same, the files
			// are not the same.
			if (f1.Length != f2.Length)
			{
				// Close the file
				f1.Close();
				f2.Close();

				return false;
			}
			
			// Read and compare a byte from each file until either a
			// non-matching set of bytes is found or until the end of
			// file1 is reached.
			do 
			{
				// Read one byte from each file.
				file1byte = f1.ReadByte();
				file2byte = f2.ReadByte();
			}
			while ((file1byte == file2byte) && (file1byte != -1));
			
			// Close the files.
			f1.Close();
			f2.Close();
			
			// Return the success of the comparison. "file1byte" is 
			// equal to "file2byte" at this point only if the files are 
			// the same.
			return ((file1byte - file2byte) == 0);
			}
		}

		/// <summary>
		/// Shows an open dialog whose work happens in fd_FileOk while ShowDialog runs; a sender
		/// whose text contains "DECHEMA" switches to the .ikc import filter and title.
		/// </summary>
		public void fopenHandler(object sender)
		{
			TDMCtlLib.TDMFileDlg fd = new TDMCtlLib.TDMFileDlg();
			fd.FileOK += new CancelEventHandler(this.fd_FileOk);
			if(sender.ToString().Contains("DECHEMA"))
			{
				fd.Filter = "Import Dechema files(*.ikc)|*.ikc|All files (*.*)|*.*";
				fd.FileName = "*.ikc";
			}
			else
			{
				fd.Filter = "Regress input files(*.rgx)|*.rgx|All files (*.*)|*.*";
				fd.FileName = "*.rgx";
			}
			if(lastOpenPath!=null)
			{
				fd.InitialDirectory = lastOpenPath;
			}
			else
			{
				TDMAccess.FileAccess fa = new TDMAccess.FileAccess();
				string szInstallPath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
				fd.InitialDirectory = szInstallPath;
			}
			fd.FilterIndex = 0;
			if(sender.ToString().Contains("DECHEMA"))
				fd.Title="Select the DECHEMA (.ikc) file";
			else
				fd.Title="Select the Regress input file";
			fd.ShowDialog();
			fd.FileOK -= new CancelEventHandler(this.fd_FileOk);
			fd.Dispose();
		}

		public void newRegressFile()
		{
			// Selecting the root and sending "Add Case" reaches the new-case branch, since that
			// text contains none of Paste, Collapse, Expand or Delete All.
			TreeNode tn = this.RegressTreeView.Nodes[0];
			this.RegressTreeView.SelectedNode = tn;
			treeCtxMenu_OnClick(new MenuItem("Add Case"), new System.EventArgs());
		}

		/// <summary>
		/// Loads the chosen file. An .ikc file (case-insensitive) is imported through the DECHEMA
		/// reader; anything else is read as .rgx into a new case. Setting Cancel keeps the dialog
		/// open.
		/// </summary>
		private void fd_FileOk(object sender, CancelEventArgs e) 
		{
			RegressCaseXML regressXmlObj = new RegressCaseXML();
			TDMCtlLib.TDMFileDlg stdlg = (TDMCtlLib.TDMFileDlg)sender;
			int refCaseId;
			bool isimport = stdlg.FileName.ToUpper().EndsWith(".IKC");
			string resultName;
			if(isimport)
			{
				ArrayList dchema_comps = new ArrayList();
				DechemaFileAccess refDF = TDMAccess.DechemaFileAccess.getInstance();
				ArrayList cr_names, p_temps, p_pressures, y_compss, virialcoeffs;
                dchema_comps = refDF.processcompdata(stdlg.FileName.ToString(), out cr_names, out p_temps, out p_pressures, out y_compss, out virialcoeffs);
				
				refDF.processpurecompdata(stdlg.FileName, dchema_comps, cr_names, p_temps, p_pressures, y_compss, virialcoeffs, out refCaseId);
				RGDataAccess rgDataAccessObj = RGDataAccess.getInstance();
	            if(refCaseId>0)
	            {
					Hashtable datasets = rgDataAccessObj.getAllDataSets(refCaseId);
					if(datasets == null || !(datasets.Count>0))
					{
						// An imported case with components but no data sets is reported and
						// deleted; a case without components is kept.
						if(rgDataAccessObj.getComponentsSize(refCaseId) >0)
						{
							MessageBox.Show("Regress data is not available.",
								"No regress data",
								MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							rgDataAccessObj.delCase(refCaseId);
						}
					}
				}
				this.updateTree();
			}
			else
			{
				resultName = regressXmlObj.CasetoServer(stdlg.FileName);
				// The tree is rebuilt before setPathForCase so the new case node exists to receive
				// the file path.
				this.updateTree();
				this.Refresh();
				lastOpenPath = stdlg.FileName;
				setPathForCase(resultName, stdlg.FileName);
				if(resultName==null || resultName.Trim().Length == 0)
					e.Cancel  = true;
			}
		}

		/// <summary>
		/// Picks a name for a pasted item that is free in the target case; the type comes from
		/// clipBoardNode. The name is kept if no item with it exists; otherwise "Copy_1_of_ds1",
		/// "Copy_2_of_ds1" and so on, cut to 20 characters and compared case-insensitively.
		/// </summary>
		private string GeneratePasteName(string toCaseName, string objectName, RegressNode.TYPE type)
		{
			RGDataAccess rgDataAccessObj = RGDataAccess.getInstance();
			int toCaseId = rgDataAccessObj.getRegressCaseId(toCaseName);
			int id = -1;
			int nodesCount = 1;
			int fromNodeId = -1;
			ArrayList objs = null;
			switch(clipBoardNode.NodeType)
			{
				case (int)RegressNode.TYPE.RG_CASE_DATASETS:
					fromNodeId = (int)rgDataAccessObj.getDSId(toCaseId, objectName);
					objs = new ArrayList(rgDataAccessObj.getAllDataSets(toCaseId).Keys);
					break;
				case (int)RegressNode.TYPE.RG_CASE_CALCS:
					fromNodeId = rgDataAccessObj.getCalcOption(toCaseId, objectName);
					objs = new ArrayList(rgDataAccessObj.getAllCalcOpts(toCaseId).Keys);
					break;
				case (int)RegressNode.TYPE.RG_CASE_SCENS:
					fromNodeId = rgDataAccessObj.getScenario(toCaseId, objectName);
					objs = new ArrayList(rgDataAccessObj.getAllCalcScenarios(toCaseId).Keys);
					break;
			}
			if(objs == null)
				return objectName;
			string orgObjName = objectName;
			// Existing names are lowercased and trimmed in place so IndexOf matches the lowered
			// candidate.
			for(int i=0; i<objs.Count; i++)
				objs[i] = objs[i].ToString().ToLower().Trim();
			if(fromNodeId > 0)
			{
				while(objs.IndexOf(objectName.ToLower().Trim()) != -1)
				{
					objectName = "Copy_" + nodesCount.ToString() + "_of_" + orgObjName;
					nodesCount++;
					if(objectName.Length > 20)
						objectName = objectName.Substring(0,20);
				}
			}
			return objectName;
		}

		/// <summary>
		/// Stores the path in the Tag of the first case whose label matches, ignoring case; a null
		/// name does nothing.
		/// </summary>
		public void setPathForCase(string caseName, string path)
		{
			if(caseName == null)
				return;
			for(int j=0; j<this.RegressTreeView.Nodes[0].Nodes.Count; j++)		
			{				
				if(this.RegressTreeView.Nodes[0].Nodes[j].Text.ToLower() == caseName.ToLower())
				{
					this.RegressTreeView.Nodes[0].Nodes[j].Tag = path;						
					break;
				}
			}
		}
		
		private void RegressTreeView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point p = new Point(e.X, e.Y);
			TreeNode node = RegressTreeView.GetNodeAt(p);
			if(node!=null)
			{
				if(node.Bounds.X + node.Bounds.Width < e.X)		
					node = null;
				else
				{
					// The Tag, a file path on saved cases, becomes the tooltip; it is set only
					// when it differs, so the tip does not restart on every move.
					if(node.Tag!=null)
					{
						if(!toolTip1.GetToolTip(this.RegressTreeView).Equals(node.Tag.ToString()))
							toolTip1.SetToolTip(this.RegressTreeView, node.Tag.ToString());
					}
					else
					{
						toolTip1.RemoveAll();
					}
				}
			}
			else
			{
				toolTip1.RemoveAll();
			}
		}

		private void RegressTreeView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			TreeNode tn = (TreeNode)e.Item;
			if(!(tn is RegressNode)) return;
			RegressNode regressNode = (RegressNode)tn;
			// Only cases and items inside groups can be dragged.
			if(regressNode.NodeType != (int)RegressNode.TYPE.RG_CASE
				&& regressNode.NodeType != (int)RegressNode.TYPE.RG_CASE_DATASETS
				&& regressNode.NodeType != (int)RegressNode.TYPE.RG_CASE_CALCS
				&& regressNode.NodeType != (int)RegressNode.TYPE.RG_CASE_SCENS)
			{
				return;
			}
			// DoDragDrop returns only when the drag ends, so ddStartNode must be set before it.
			ddStartNode = regressNode;
			currentEffect = DragDropEffects.Move;
			((TreeView)sender).DoDragDrop(regressNode.Text, DragDropEffects.Move);
			RegressTreeView.SelectedNode = regressNode;
			RegressTreeView.Select();
		}

		private void RegressTreeView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			TreeNode tn = RegressTreeView.GetNodeAt(p);
			if(!(tn is RegressNode) || ddStartNode == null) return;
			RegressNode regressNode = (RegressNode)tn;
			if(regressNode.Equals(ddStartNode)) return;
			// A drop is allowed only onto another node of the same type under the same parent.
			if(regressNode.NodeType == ddStartNode.NodeType && regressNode.Parent == ddStartNode.Parent)
			{
				e.Effect = DragDropEffects.Move;
				ddEndNode = regressNode;
			}
		}

		private void RegressTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			TreeNode tn = RegressTreeView.GetNodeAt(p);
			Rectangle nodeRectangle = tn.Bounds;
			bool dragIntoDown = false;
			// A drop more than 5 px below the target's top edge places the node after it: top at
			// 40 and drop at 47 means after.
			if(p.Y > nodeRectangle.Y + 5) dragIntoDown = true;
			if(!(tn is RegressNode)) return;
			RegressNode regressNode = (RegressNode)tn;
			if(regressNode.Equals(ddStartNode)) return;
			currentEffect = DragDropEffects.Move;
			if(regressNode.NodeType == ddStartNode.NodeType && regressNode.Parent == ddStartNode.Parent)
			{
				// The original is removed before the target's index is read: for [A,B,C], dropping
				// A low on C gives [B,C], index 1 plus 1, so [B,C,A]. The tree changes but the
				// store is not touched.
				TreeNodeCollection tnc = regressNode.Parent.Nodes;
				TreeNode newNode = (TreeNode)ddStartNode.Clone();
				tnc.Remove(ddStartNode);
				int tncindx = tnc.IndexOf(ddEndNode);
				if(dragIntoDown)
					tncindx++;
				tnc.Insert(tncindx, newNode);
				RegressTreeView.SelectedNode = newNode;
				newNode.ExpandAll();
				this.Invalidate(new Region(this.ClientRectangle));
				RegressTreeView.SelectedNode = newNode;
			}
		}

		private void RegressTreeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Every drag entering the tree starts as Move; DragOver narrows it to valid targets.
			e.Effect = DragDropEffects.Move;
		}
		public void finishLabelEdit()
		{
			TreeNode tn = RegressTreeView.SelectedNode;
			if(tn!=null)
			{
				if(tn is RegressNode)
				{
					RegressNode regNode = (RegressNode)tn;
					if(tn.IsEditing)
					{
						// Ends the edit, keeping the typed label, then reselects parent and node
						// so AfterSelect reloads the editor.
						tn.EndEdit(false);
						RegressTreeView.SelectedNode = tn.Parent;
						RegressTreeView.SelectedNode = tn;
					}
				}
			}
		}

		public void SetControlLocation(System.Drawing.Point startLocation)
		{
			this.Location = startLocation;
		}
        private void EnableParentControls()
        {
            // Copy is enabled for case, data set, calc option and scenario nodes; paste is enabled
            // when the clipboard type equals the type mapped from the selected group's label.
            // Other labels map to UNDEF, and tnCur must not be null.
            TreeNode tnCur = RegressTreeView.SelectedNode;
            //copy option - enable for regress cases, data sets, calc options and scenarios
            bool copy = false;
            RegressNode node = null;
            RegressNode.TYPE nodeType;
            if (tnCur is RegressNode)
            {
                node = (RegressNode)tnCur;
                switch (node.NodeType)
                {
                    case (int)RegressNode.TYPE.RG_CASE:
                    case (int)RegressNode.TYPE.RG_CASE_DATASETS:
                    case (int)RegressNode.TYPE.RG_CASE_CALCS:
                    case (int)RegressNode.TYPE.RG_CASE_SCENS:
                        copy = true;
                        break;
                }
            }
            //paste option - based on what clipboard node was last logged (i.e. from a copy action)
            nodeType = RegressNode.TYPE.UNDEF;
            switch (tnCur.Text)
            {
                case "Regress Cases":
                    nodeType = RegressNode.TYPE.RG_CASE;
                    break;
                case "Data Sets":
                    nodeType = RegressNode.TYPE.RG_DATA;
                    break;
                case "Calc Options":
                    nodeType = RegressNode.TYPE.RG_CALC;
                    break;
                case "Scenarios":
                    nodeType = RegressNode.TYPE.RG_SCEN;
                    break;
            }
            bool paste = (clipBoardNode != null && clipBoardNode.NodeType == (int)nodeType) ? true : false;

            this.enableGUICtlHandler(copy, GUI_REF_FIELD.COPY);
            this.enableGUICtlHandler(paste, GUI_REF_FIELD.PASTE);

        }

		/// <summary>
		/// The message and caption come from the name generator for the given node type.
		/// </summary>
		private void DisplayRegressNodeAdditionFailure(RGObjNameGen rgObjNamGen,
			RegressNode.TYPE nodeType)
		{
			StringBuilder message, caption;
			rgObjNamGen.GetErrorMessage(nodeType,out message, out caption);
			MessageBox.Show(this, message.ToString(), caption.ToString(),
				MessageBoxButtons.OK, MessageBoxIcon.Warning);

		}


        #region delegates

        /// <summary>
        /// Signature of OnDataBankChange; SystemDataBankChanged has this shape.
        /// </summary>
        public delegate void DataBankChangeHandler(object topCtl, SystemDataBankArgs dataBankInfo);
        /// <summary>
        /// Host callback telling whether the copy or paste command is available.
        /// </summary>
        public delegate void EnableGUICtlHandler(bool enable, GUI_REF_FIELD dataField);
        public enum GUI_REF_FIELD { COPY, PASTE};

        #endregion

	}
}
