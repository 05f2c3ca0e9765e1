using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using PPDXImport;
using RegressCtlLib;
using TDMAccess;
using TDMCtlLib;

namespace TDMBelbeno
{
	/// <summary>
	/// TDM's main window. preGuiLoad, called once RUNCONFIG (TDM.xml) is set, registers the
	/// libraries of the system and user configuration files (SystemCfg.xml, UserCfg.xml) and
	/// shows them with their banks of the chosen bank type; the working library (TDM.xml's
	/// WorkingLibrary, a registered library's name or a library file) becomes the primary
	/// library, beside which the regression cases are kept. A library is worked on in a copy in
	/// TDM's temporary folder, which edits and imports write to and Save copies back. In batch mode
	/// (BATCHMODE) the window is not shown and shows no messages.
	/// </summary>
	public partial class TopForm
	{
		private const string REGISTERED_LIBRARIES = "Registered Libraries";
		private const string USER_CFG_FILE = "UserCfg.xml";
		/// <summary>Vertical distance between rows of generated check boxes (data validation dialog).</summary>
		private const int TOOLTIP_SWITCH_TIME = 25;

		private readonly int shiftLocation = 5;
		private MTGXml runConfig;
		private bool isRegressMode, dataModified, forceMouseDownEvent, forceRadioButtonSelection;
		private ArrayList bankTypeList;
		private string dBankType = "PURECOMP";
		private readonly TDMAccess.FileAccess fileAccessObj = new TDMAccess.FileAccess();
		private LibraryNode currentNodeData;
		private string primaryFile, sysCfgFile, userCfgFile;
		/// <summary>The registered libraries by name, in the order they were registered (libraryOrder), with their configured types.</summary>
		private readonly Hashtable libraries = new Hashtable();
		private readonly List<string> libraryOrder = new List<string>();
		private readonly Dictionary<string, string> libraryTypes = new Dictionary<string, string>();
		private LibraryNode[] sysLibs = new LibraryNode[0];
		private string tempCopyOf;
		/// <summary>The node selected last (what a drop or an import goes to), and the node under the mouse.</summary>
		private TreeNode DropNode, toolTipNode;
		private TopCtl regressTopCtl;
		private readonly GroupBox RegressGroup = new GroupBox();
		private readonly TreeView RegressTreeView = new TreeView();

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegOpenKeyExW")]
		private static extern uint RegOpenKeyEx(UIntPtr hKey, string lpSubKey, int ulOptions, int samDesired, out int phkResult);

		[DllImport("advapi32.dll")]
		private static extern int RegCloseKey(int hKey);

		public TopForm()
		{
			InitializeComponent();
			initRegressCtls();
		}

		/// <summary>The session's TDM.xml.</summary>
		public MTGXml RUNCONFIG
		{
			get { return runConfig; }
			set { runConfig = value; }
		}

		/// <summary>Set for a batch run: the window is not shown and shows no messages.</summary>
		public bool BATCHMODE { get; set; }

		/// <summary>Registers and shows the libraries and sets the window up for the run's context.</summary>
		public void preGuiLoad()
		{
			string sysLibFolder = fileAccessObj.getInstance().GetSystemLibraryFolderPath();
			if (!Directory.Exists(sysLibFolder))
				Directory.CreateDirectory(sysLibFolder);
			CreateSystemCfgFile();
			string userCfgFolder = fileAccessObj.getInstance().GetUserConfigFilesFolderPath();
			userCfgFile = userCfgFolder + "\\" + USER_CFG_FILE;
			if (!fileAccessObj.getInstance().CheckAndCreateCFG(userCfgFolder, userCfgFile))
				new LibCfg().getInstance().serialize(userCfgFile, cfgToXml(new LibCfg[0]));

			loadSystemLibs("", "");
			SetWorkingLibrary();

			menuViewAllFeatures.Tag = new object[] { runConfig.Context, runConfig.DBTypes };
			menuViewAllFeatures.Enabled = runConfig.Mode != (int)RunMode.FULL;
			menuCreateLocal.Enabled = runConfig.LocalLibrary != null && runConfig.LocalLibrary.Path != null
				&& !File.Exists(runConfig.LocalLibrary.Path);

			SetUpModeChanges();
			if (BATCHMODE)
				return;
			SelectLibTreeFirstNode();
			if (runConfig.Mode == (int)RunMode.REGRESS)
				menuSelectMode_Click(menuSelectMode, EventArgs.Empty);
		}

		/// <summary>
		/// Makes the working library the primary one: the one whose components the others refer
		/// to and beside which the regression cases are kept.
		/// </summary>
		private void SetWorkingLibrary()
		{
			string work = runConfig.WorkLib;
			if (string.IsNullOrEmpty(work))
				return;
			LibraryNode node = (LibraryNode)libraries[work];
			if (node == null && File.Exists(work))
				node = RegisterLibrary(Path.GetFileNameWithoutExtension(work), Path.GetFullPath(work), "User");
			if (node == null)
			{
				Report("The working library " + work + " is not registered.", "Working library");
				return;
			}
			LibraryInfo.GetInstance().setAsPrimaryLib(node.LibName);
			primaryFile = node.Path;
			LMDataAccess.globalPrimaryFile = primaryFile;
			tdmMainForm2.PRIMARYFILE = primaryFile;
			RGDataAccess.getInstance().OpenLibrary(node.LibName, node.Path.Substring(0, node.Path.LastIndexOfAny(new[] { '\\', '/' })));
			regressTopCtl.updateTree();
			updateTreeForBankType();
		}

		/// <summary>
		/// Registers libraries: with libType "Local" the session's local library (TDM.xml's
		/// LocalLibrary), else those of the system and user configuration files; then shows them.
		/// </summary>
		private void loadSystemLibs(string sharedUserCfgFile, string libType)
		{
			if (libType == "Local")
				RegisterLibrary(runConfig.LocalLibrary.Name ?? Path.GetFileNameWithoutExtension(runConfig.LocalLibrary.Path), runConfig.LocalLibrary.Path, "Local");
			else
			{
				List<LibraryNode> system = new List<LibraryNode>();
				foreach (LibCfg cfg in ReadCfg(sysCfgFile))
				{
					LibraryNode node = RegisterLibrary(cfg.Name, cfg.Location, cfg.Type);
					if (node != null)
						system.Add(node);
				}
				sysLibs = system.ToArray();
				foreach (LibCfg cfg in ReadCfg(userCfgFile))
					RegisterLibrary(cfg.Name, cfg.Location, cfg.Type);
				if (!string.IsNullOrEmpty(sharedUserCfgFile))
					foreach (LibCfg cfg in ReadCfg(sharedUserCfgFile))
						RegisterLibrary(cfg.Name, cfg.Location, cfg.Type);
			}
			updateTreeForBankType();
		}

		private static LibCfg[] ReadCfg(string cfgFile)
		{
			string xml;
			if (cfgFile == null || !new LibCfg().getInstance().deserialize(cfgFile, out xml))
				return new LibCfg[0];
			using (StringReader reader = new StringReader(xml))
				return (LibCfg[])new XmlSerializer(typeof(LibCfg[])).Deserialize(reader) ?? new LibCfg[0];
		}

		/// <summary>Registers a library file under a name; null when the file is missing or the name is taken.</summary>
		private LibraryNode RegisterLibrary(string name, string path, string type)
		{
			if (name == null || libraries.ContainsKey(name))
				return null;
			LibraryNode node = new WindowsSecurityWorker().execute(name, path, false);
			if (node == null)
				return null;
			LibraryInfo.GetInstance().AddLibrary(node);
			libraries[name] = node;
			libraryOrder.Add(name);
			libraryTypes[name] = type;
			return node;
		}

		/// <summary>Shows the registered libraries with their banks of the bank type chosen.</summary>
		private void updateTreeForBankType()
		{
			TreeNode root = treeView1.Nodes[0];
			string filter = comboBoxStructFilter.SelectedItem as string ?? "All";
			treeView1.BeginUpdate();
			root.Nodes.Clear();
			foreach (string name in libraryOrder)
			{
				TreeNode node = new NodeDataBuilder(null).buildNode((LibraryNode)libraries[name], dBankType, "",
					GroupContributionButton.Checked, filter.ToUpper() == "ALL" ? "All" : filter.ToUpper(), BATCHMODE);
				if (node != null)
					root.Nodes.Add(node);
			}
			root.ExpandAll();
			treeView1.EndUpdate();
		}

		/// <summary>
		/// Registers a library file (and adds it to the user or shared user configuration); in
		/// a method or local-library session the thermo GUI is told it was added.
		/// </summary>
		private void addFile(string path, bool primary, bool select, bool sharedUserLibrary)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			if (libraries.ContainsKey(name))
				return;
			if (RegisterLibrary(name, path, "User") == null)
			{
				Report("The library " + path + " can't be opened.", "Library not registered");
				return;
			}
			List<LibCfg> cfgs = ReadCfg(userCfgFile).ToList();
			cfgs.Add(new LibCfg { Name = name, Location = path, Type = "User", IsPrimary = primary });
			new LibCfg().getInstance().serialize(userCfgFile, cfgToXml(cfgs.ToArray()));
			if (primary)
				LibraryInfo.GetInstance().setAsPrimaryLib(name);
			AuditLibrary(name, libStatus.ADDED);
			updateTreeForBankType();
			if (select)
				SelectLibrary(path);
		}

		private void AuditLibrary(string name, libStatus status)
		{
			if ((runConfig.Mode == (int)RunMode.METHOD || runConfig.Mode == (int)RunMode.LOCALLIB) && tdmMainForm2.MTGUICOMPS != null)
				tdmMainForm2.MTGUICOMPS.LIBRARIES.Add(new MTLibrary(name, (int)status));
		}

		private void SelectLibrary(string path)
		{
			foreach (TreeNode node in treeView1.Nodes[0].Nodes)
				if (string.Equals(Convert.ToString(node.Tag), path, StringComparison.OrdinalIgnoreCase))
					treeView1.SelectedNode = node;
		}

		/// <summary>The library of a tree node (a library or one of its banks); null for the root.</summary>
		private void setCurrentNode(TreeNode node)
		{
			currentNodeData = null;
			if (node == null || node.Parent == null)
				return;
			currentNodeData = (LibraryNode)libraries[node.Parent.Parent == null ? node.Text : node.Parent.Text];
		}

		/// <summary>The component data control shows nothing selected, with all its views.</summary>
		private void ResetGUIOptions()
		{
			tdmMainForm2.enableViewOption(true);
			menuCopy.Enabled = copyBut.Enabled = menuPaste.Enabled = pasteBut.Enabled = true;
		}

		/// <summary>
		/// Selects the node clicked. A library is opened (and copied to the temporary folder,
		/// where edits and imports go); a bank's components are shown in the component data control.
		/// </summary>
		private void treeView1_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			TreeNode node = treeView1.GetNodeAt(e.X, e.Y);
			if (node == null && forceMouseDownEvent)
				node = treeView1.SelectedNode;
			if (node == null)
				return;
			treeView1.SelectedNode = node;
			DropNode = node;
			setCurrentNode(node);
			if (currentNodeData == null)
				return;

			// The component data control edits the working copy too; its changes stay to be saved
			// when it shows another list (which clears its flag). Without changes to save, the
			// working copy is made again, so that it has what went to the library itself.
			dataModified |= tdmMainForm2.DATAMODIFIED;
			if (!dataModified || !string.Equals(tempCopyOf, currentNodeData.Path, StringComparison.OrdinalIgnoreCase))
			{
				LMDataAccess lib = OpenLib(0);
				if (lib == null)
					return;
				new TdmUtils().CopyFileFromOrigToTemp(currentNodeData, lib);
				tempCopyOf = currentNodeData.Path;
			}
			if (node.Parent.Parent == null)
				return;

			TdmUtils utils = new TdmUtils();
			string workingCopy = utils.GetLbFilepath(TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH + "\\" + utils.GetFileNameOnly(currentNodeData.Path), true);
			LMDataAccess.tryOpenLibFile(workingCopy, currentNodeData.Password, currentNodeData.UserAccess, currentNodeData.Locked ? 0 : 1);
			tdmMainForm2.Tag = workingCopy;
			tdmMainForm2.LIBRARYNODE = currentNodeData;
			tdmMainForm2.LISTTAG = node.Text;
			tdmMainForm2.PURECOMPTAG = dBankType;
			tdmMainForm2.WRITEACCESSTAG = currentNodeData.Locked ? 0 : 1;
			tdmMainForm2.SELECTEDNODETYPE = (int)NODETYPE.DBANK;
			tdmMainForm2.PRIMARYFILE = primaryFile;
			tdmMainForm2.loadList(false, Convert.ToInt32(node.Tag));
		}

		/// <summary>Opens the current library (mode 0 to read, 1 to write) and returns it; null when it can't be opened.</summary>
		private LMDataAccess OpenLib(int mode)
		{
			if (currentNodeData == null)
				return null;
			try
			{
				if (LMDataAccess.tryOpenLibFile(currentNodeData.Path, currentNodeData.Password, currentNodeData.UserAccess, mode))
					return LMDataAccess.instance();
			}
			catch (Exception ex)
			{
				Report("The library " + currentNodeData.Path + " can't be opened:\n" + ex.Message, "Library not opened");
			}
			return null;
		}

		private void Report(string message, string caption)
		{
			if (BATCHMODE)
				Console.WriteLine(message);
			else
				MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Open: in regression mode a regression case file (or, from the DECHEMA import item, a
		/// DECHEMA file); otherwise a library file, which is registered.
		/// </summary>
		private void FileOpen_Click(object sender, EventArgs e)
		{
			if (isRegressMode)
			{
				regressTopCtl.fopenHandler(sender);
				return;
			}
			TDMFileDlg fd = new TDMFileDlg();
			fd.Filter = "Library files (*.lb1)|*.lb1|All files (*.*)|*.*";
			fd.Title = "Select the library to register";
			fd.FileName = "*.lb1";
			fd.FilterIndex = 0;
			fd.ShowDialog();
			if (fd.FilePathValid)
				addFile(fd.FileName, false, true, fd.SharedUserLibrary);
		}

		private void menuFileNew_Click(object sender, EventArgs e)
		{
			if (isRegressMode)
				regressTopCtl.newRegressFile();
		}

		/// <summary>
		/// Save: in regression mode the selected case to its file; otherwise the changes made to
		/// the library's temporary copy (edits and imports) are copied to the library.
		/// </summary>
		private void menuFileSave_Click(object sender, EventArgs e)
		{
			if (isRegressMode)
			{
				regressTopCtl.fsaveHandler();
				return;
			}
			if ((dataModified || tdmMainForm2.DATAMODIFIED) && currentNodeData != null)
				new TdmUtils().CommitTempLibFileChanges(currentNodeData, LMDataAccess.instance(currentNodeData.Path, 0));
			dataModified = false;
			tdmMainForm2.DATAMODIFIED = false;
		}

		/// <summary>Unregisters the selected library (and takes it out of the user configuration).</summary>
		private void menuFileClose_Click(object sender, EventArgs e)
		{
			setCurrentNode(treeView1.SelectedNode);
			if (currentNodeData == null)
				return;
			string name = currentNodeData.LibName;
			libraries.Remove(name);
			libraryOrder.Remove(name);
			libraryTypes.Remove(name);
			LibraryInfo.GetInstance().RemoveLibrary(name);
			new LibCfg().getInstance().serialize(userCfgFile, cfgToXml(ReadCfg(userCfgFile).Where(c => c.Name != name).ToArray()));
			AuditLibrary(name, libStatus.REMOVED);
			if (LMDataAccess._instance != null)
				LMDataAccess._instance.releaseLib();
			currentNodeData = null;
			tempCopyOf = null;
			updateTreeForBankType();
		}

		private void menuFileExit_Click(object sender, EventArgs e)
		{
			if (ConfirmExitDlg())
				Close();
		}

		private void menuCopy_Click(object sender, EventArgs e)
		{
			if (isRegressMode)
				regressTopCtl.CopyDataFromRegress();
			else
				tdmMainForm2.CopyDataFromComponentCtl();
		}

		private void menuPaste_Click(object sender, EventArgs e)
		{
			if (isRegressMode)
				regressTopCtl.PasteDataIntoRegress();
			else
				tdmMainForm2.PasteDataIntoComponentCtl();
		}

		private void menuPropSynthesis_Click(object sender, EventArgs e)
		{
			tdmMainForm2.CallPropSynthesisGui();
		}

		/// <summary>
		/// The file chosen for a PPDX or DIPPR import. A PPDX file becomes a new library in the
		/// user library folder, which is registered; DIPPR databases can't be read here.
		/// </summary>
		private void fd_FileOk(object sender, CancelEventArgs e)
		{
			string file = ((TDMFileDlg)sender).FileName;
			if (file.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase))
			{
				Report("DIPPR databases (.mdb) can't be read here; nothing was imported.", "DIPPR import not available");
				return;
			}
			if (LMDataAccess._instance != null)
				LMDataAccess._instance.releaseLib();
			string folder = fileAccessObj.getInstance().GetUserLibraryFolderPath();
			StringWriter log = new StringWriter();
			if (ImportPPDXFile.Import(file, folder, log))
				addFile(Path.Combine(folder, Path.GetFileNameWithoutExtension(file) + ".lb1"), false, true, false);
			else
				Report("Import from " + file + " failed:\n" + log, "PPDX import failed");
		}

		private void bankCategory_CheckedChanged(object sender, EventArgs e)
		{
			if (forceRadioButtonSelection || !((RadioButton)sender).Checked || runConfig == null)
				return;
			binaryCombo.Visible = KijButton.Checked && runConfig.Mode == (int)RunMode.FULL;
			label1.Text = unaryButton.Checked ? "Unary Type :" : "      Method :";
			if (GroupContributionButton.Checked)
				populateBaseBanks();
			tdmMainForm2.showBinaryBut(KijButton.Checked, GroupContributionButton.Checked);
			PopulateBankTypeListForGUI(bankTypeList);
		}

		private void binaryCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (runConfig != null)
				PopulateBankTypeListForGUI(bankTypeList);
		}

		/// <summary>Another bank type: the tree shows the libraries' banks of that type.</summary>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBox1.SelectedItem == null || runConfig == null)
				return;
			dBankType = comboBox1.SelectedItem.ToString();
			updateTreeForBankType();
		}

		private void comboBoxStructFilter_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (GroupContributionButton.Checked && runConfig != null)
				updateTreeForBankType();
		}

		/// <summary>The session's libraries go back into TDM.xml (Libraries) when the window closes.</summary>
		private void TopForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (isRegressMode)
				regressTopCtl.CloseChildForms();
			if (runConfig != null)
				runConfig.Libraries = libraryOrder.Select(n => new MTGLibrary(n, ((LibraryNode)libraries[n]).Path, libraryTypes[n])).ToArray();
			if (LMDataAccess._instance != null)
				LMDataAccess._instance.releaseLib();
		}
	}
}
