/*
 * Imports regression cases from keyword input (.inp), .prz or .pr1 files into the RGDataAccess
 * store through a P2Server connection. A file name reaches the static fields from the TDMFileDlg,
 * the text box, the InputFile setter or the directory loop. processImport (interactive) or
 * processBatchImport (no dialogs) then converts .inp to .prz if needed, opens the database and
 * reads CompIn, WorkDim, RegrAnls and RegrData objects through populateObject. It creates a
 * uniquely named case and fills in its bank list, components, data sets, calc options and
 * scenarios. Helper methods map the P2 format, property, phase and model codes to CalcOption
 * values and convert measured columns to internal units.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Text;
using TDMAccess;
using P2DotNet;
using TDMCtlLib;
using RegressCtlLib;

namespace RegressCtlLib
{
	/// <summary>
	/// Import dialog. The public fields validInput, IsNonLibCard and firstActivate let the caller
	/// steer an import run and read its outcome; the import methods return the created case name,
	/// or null.
	/// </summary>
	public class P2InpImport : System.Windows.Forms.Form
	{
        /// <summary>
        /// Static, so every instance shares it. It is written by the InputFile setter, fd_FileOK,
        /// fileNameBox_TextChanged, processDirImport and processBatchImport, and readInpCaseInfo
        /// reads it.
        /// </summary>
        private static string inputFile;

        private System.ComponentModel.Container components = null;
        public System.Windows.Forms.TextBox fileNameBox;
        private System.Windows.Forms.ProgressBar importProgressBar;
        private System.Windows.Forms.Label progressLabel;
        /// <summary>
        /// Path without its final extension. processImport builds the .prz/.pr1 database name and
        /// the case name from it, so it must match inputFile before an import. Only
        /// fileNameBox_TextChanged and processDirImport set it; processBatchImport uses its own
        /// local copy.
        /// </summary>
        private static string inputFileNoExt;
        /// <summary>
        /// Static tree control that is refreshed after a successful import; it is set by the TopCtl
        /// constructor.
        /// </summary>
        private static TopCtl RGTopCtl;
        /// <summary>
        /// dirCaseName and dirCasePath hold the result of the latest file in a directory import;
        /// updateTree reads them after each file.
        /// </summary>
        private static string dirCaseName;
        private static string dirCasePath;
        /// <summary>
        /// Assigned from RGDataAccess.getInstance inside the import methods; buildParams and
        /// setCaseComponents use it and so may only run after that assignment.
        /// </summary>
        private TDMAccess.RGDataAccess rgAc;
        /// <summary>
        /// Becomes true only after fd_FileOK accepts a .inp/.prz name or importButton_Click passes
        /// its extension and existence checks.
        /// </summary>
        public bool validInput = false;
        /// <summary>
        /// Reentry guard: processImport returns null immediately while it is set, and its finally
        /// block clears it on every exit path.
        /// </summary>
        private bool inProcess = false;
        public System.Windows.Forms.RadioButton dirCheck;
        private System.Windows.Forms.RadioButton fileCheck;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label importFileName;
        private System.Windows.Forms.ComboBox phaseOptions;
        /// <summary>
        /// When true, processImport registers the non-library components it finds and returns null
        /// without creating a case.
        /// </summary>
        public bool IsNonLibCard = false;
        private TDMAccess.UOMServ uomSrv = TDMAccess.UOMServ.instance();
        private System.Windows.Forms.Button CancelImport;
        /// <summary>
        /// Static cancel flag. CancelButton_Click sets it and processDirImport polls it before each
        /// file, so a running file import always finishes.
        /// </summary>
        private static bool cancelStatus = false;
        public System.Windows.Forms.Label importTypLabel;
        private System.Windows.Forms.Button closeButton;
        private TDMAccess.FileAccess fileAccessObj = new TDMAccess.FileAccess();
        /// <summary>
        /// When set, the first Activated event clears it and starts importButton_Click
        /// automatically.
        /// </summary>
        public bool firstActivate = false;
        /// <summary>
        /// Static, shared across dialogs: holds the full file name of the last accepted file and
        /// becomes the dialog's initial directory when the text box is empty.
        /// </summary>
        public static string lastOpenPath;

        public bool VALIDINPUT
        {
            get { return validInput; }
        }

        /// <summary>
        /// Does not call InitializeComponent, so the designer controls stay null.
        /// processBatchImport creates its own progress bar and label so that populateObject can
        /// still update them on such an instance.
        /// </summary>
        public P2InpImport() { }

        public P2InpImport(TopCtl topCtl)
        {
            // The controls must exist before RGTopCtl is stored and before any import method
            // touches the progress bar or labels.
            InitializeComponent();
            RGTopCtl = topCtl;
            validInput = false;
        }

        /// <summary>
        /// Writes only the static inputFile; inputFileNoExt is not derived here.
        /// </summary>
        public string InputFile
        { set { inputFile = value; } }

		/// <summary>
		/// Shows the file picker. The initial directory comes from the text box, then lastOpenPath,
		/// then the user application folder. The chosen file is delivered through fd_FileOK rather
		/// than through the dialog result.
		/// </summary>
		public void initialize()
		{
            validInput = false;

            TDMFileDlg fd = new TDMFileDlg();
            // The handler is attached before ShowDialog so that validation runs while the user
            // confirms the choice.
            fd.FileOK +=new System.ComponentModel.CancelEventHandler(fd_FileOK);
			fd.Filter = "Input files (*.inp)|*.inp|PRO/II files (*.prz)|*.prz|All files (*.*)|*.*";
			fd.FileName = "*.inp";
			fd.FilterIndex = 0;
			fd.Title = "Select the keyword input/prz file to import";
			// Whatever the text box holds is used as the directory as is, even when it is a file
			// name.
			if ( fileNameBox.Text != "" )
				fd.InitialDirectory = fileNameBox.Text;

			else
			{
				if(P2InpImport.lastOpenPath != null)
				{
					fd.InitialDirectory = P2InpImport.lastOpenPath;
				}
				else
				{
					string installFolder = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
					fd.InitialDirectory = installFolder;
				}
			}
			// Manual placement puts the dialog 700 pixels left of and above this form's right and
			// bottom edges, clamped to the screen origin. For example, with Right = 500 the result
			// is Left = -200, which is then set to 0.
			fd.StartPosition = System.Windows.Forms.FormStartPosition.Manual;

			fd.Left = this.Right - 700;
			fd.Top = this.Bottom - 700;

			if(fd.Left < 0)fd.Left=0;
			if(fd.Top < 0)fd.Top=0;

			// The return value is ignored; callers read validInput and the static inputFile
			// afterwards.
			fd.ShowDialog();
		}

        /// <summary>
        /// Stores the chosen name before validating it, so a rejected file still replaces
        /// inputFile. Only the text after the last dot is checked, so "a.b.INP" yields "INP" and is
        /// accepted. A name with no dot leaves validInput false and shows no message. e.Cancel is
        /// never set, so the dialog closes either way.
        /// </summary>
        public void fd_FileOK(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TDMFileDlg fd = (TDMFileDlg)sender;

			inputFile = fd.FileName;

			if ( inputFile.IndexOf('.') != -1 )
			{
				string fext = inputFile.Substring(inputFile.LastIndexOf('.') + 1);
				if(  fext.Trim().ToLower() != "inp" && fext.Trim().ToLower() != "prz" )
                {
					MessageBox.Show("Invalid file selected for Import: " + inputFile
						+ "\nImport file should have extension '.inp/.prz'",
						"Invalid import file", MessageBoxButtons.OK,
						MessageBoxIcon.Warning );
				}
				else
                {
					validInput = true;
					// lastOpenPath receives the whole file name, not just its folder.
					P2InpImport.lastOpenPath = fd.FileName;
                }
			}
		}

		/// <summary>
		/// Standard designer disposal: owned components are disposed only on an explicit Dispose,
		/// then the base form cleans up.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(P2InpImport));
			this.fileNameBox = new System.Windows.Forms.TextBox();
			this.importProgressBar = new System.Windows.Forms.ProgressBar();
			this.progressLabel = new System.Windows.Forms.Label();
			this.dirCheck = new System.Windows.Forms.RadioButton();
			this.fileCheck = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.importTypLabel = new System.Windows.Forms.Label();
			this.importFileName = new System.Windows.Forms.Label();
			this.CancelImport = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// fileNameBox
			// 
			this.fileNameBox.Location = new System.Drawing.Point(8, 40);
			this.fileNameBox.Name = "fileNameBox";
			this.fileNameBox.Size = new System.Drawing.Size(240, 20);
			this.fileNameBox.TabIndex = 1;
			this.fileNameBox.TextChanged += new System.EventHandler(this.fileNameBox_TextChanged);
			// 
			// importProgressBar
			// 
			this.importProgressBar.Enabled = false;
			this.importProgressBar.Location = new System.Drawing.Point(16, 200);
			this.importProgressBar.Name = "importProgressBar";
			this.importProgressBar.Size = new System.Drawing.Size(256, 23);
			this.importProgressBar.TabIndex = 3;
			// 
			// progressLabel
			// 
			this.progressLabel.Location = new System.Drawing.Point(16, 152);
			this.progressLabel.Name = "progressLabel";
			this.progressLabel.Size = new System.Drawing.Size(256, 40);
			this.progressLabel.TabIndex = 4;
			// 
			// dirCheck
			// 
			this.dirCheck.Location = new System.Drawing.Point(8, 8);
			this.dirCheck.Name = "dirCheck";
			this.dirCheck.Size = new System.Drawing.Size(72, 24);
			this.dirCheck.TabIndex = 5;
			this.dirCheck.Text = "Directory";
			this.dirCheck.Visible = false;
			this.dirCheck.CheckedChanged += new System.EventHandler(this.checkedChanged);
			// 
			// fileCheck
			// 
			this.fileCheck.Checked = true;
			this.fileCheck.Location = new System.Drawing.Point(96, 16);
			this.fileCheck.Name = "fileCheck";
			this.fileCheck.Size = new System.Drawing.Size(64, 16);
			this.fileCheck.TabIndex = 6;
			this.fileCheck.TabStop = true;
			this.fileCheck.Text = "File";
			this.fileCheck.Visible = false;
			this.fileCheck.CheckedChanged += new System.EventHandler(this.checkedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.importTypLabel);
			this.groupBox1.Controls.Add(this.dirCheck);
			this.groupBox1.Controls.Add(this.fileCheck);
			this.groupBox1.Controls.Add(this.fileNameBox);
			this.groupBox1.Location = new System.Drawing.Point(16, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(256, 72);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			// 
			// importTypLabel
			// 
			this.importTypLabel.Location = new System.Drawing.Point(8, 16);
			this.importTypLabel.Name = "importTypLabel";
			this.importTypLabel.Size = new System.Drawing.Size(240, 16);
			this.importTypLabel.TabIndex = 7;
			// 
			// importFileName
			// 
			this.importFileName.Location = new System.Drawing.Point(16, 88);
			this.importFileName.Name = "importFileName";
			this.importFileName.Size = new System.Drawing.Size(256, 40);
			this.importFileName.TabIndex = 8;
			// 
			// CancelImport
			// 
			this.CancelImport.Location = new System.Drawing.Point(66, 232);
			this.CancelImport.Name = "CancelImport";
			this.CancelImport.Size = new System.Drawing.Size(75, 24);
			this.CancelImport.TabIndex = 9;
			this.CancelImport.Text = "Cancel";
			this.CancelImport.Visible = false;
			this.CancelImport.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(151, 232);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 23);
			this.closeButton.TabIndex = 10;
			this.closeButton.Text = "OK";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// P2InpImport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(292, 262);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.CancelImport);
			this.Controls.Add(this.importFileName);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.progressLabel);
			this.Controls.Add(this.importProgressBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "P2InpImport";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "PRO/II File Import";
			this.Activated += new System.EventHandler(this.P2InpImport_Activate);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Interactive import that returns the new case name, or null on failure or in NONLIB mode.
        /// Steps run in a fixed order: get and initialize the server, convert .inp, open the
        /// database, check non-library components, read WorkDim and RegrAnls, pick a unique case
        /// name, create the case with its bank list, add components and data sets, then calc
        /// options and scenarios. Failures show a dialog and throw Exception("REGRESS"). The catch
        /// block only reports other exceptions, and finally always releases the server and library.
        /// </summary>
        public string processImport()
        {
            // A nested call, for example from a DoEvents pump during a directory import, returns
            // null instead of running two imports at once.
            if (inProcess)
                return null;

            importProgressBar.Enabled = true;
            importProgressBar.Minimum = 0;
            importProgressBar.Maximum = 100;
            inProcess = true;
            // Declared outside the try so the finally block can close the database and unload the
            // server whatever step failed.
            P2Server p2Server = null;
            FileStream fs = null;
            StreamWriter sw = null;
            P2ServerBelbeno p2ServerIf = null;
            string caseName = null;

            try
            {
                importProgressBar.Value = 10;
                progressLabel.Text = "Importing..Creating PRO/II Server";
                progressLabel.Refresh();

                // The server and port from RemoteChannel are passed to every P2 accessor,
                // including each populateObject call.
                string server = RemoteChannel.getInstance().SERVER;
                string port = RemoteChannel.getInstance().PORT.ToString();

                p2Server = new P2Server();
                p2ServerIf = p2Server.getInstance(server, port);

                // A null interface shows a message and then throws a plain Exception. Its default
                // message lacks "REGRESS", so the catch block also shows the generic failure
                // dialog with the stack trace.
                if (p2ServerIf == null)
                {
                    MessageBox.Show("Could not get PRO/II Server instance.\nPlease make sure that PRO/II is installed and licensed.",
                        "PRO/II Server not found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    throw new Exception();
                }

                importProgressBar.Value = 20;
                progressLabel.Text = "PRO/II server created..initializing";
                progressLabel.Refresh();

                // Any exception from Initialize becomes a REGRESS exception after a dialog, so
                // only one message is shown.
                try
                {
                    p2ServerIf.Initialize();
                }
                catch
                {
                    MessageBox.Show(
                        "PRO/II server could not be initialized.\n" +
                        "Please check to make sure:\n" +
                        "  1. PRO/II is installed\n" +
                        "  2. CurrentVersion for PRO/II in the registry is correct\n\n" +
                        "After checking these requirements if the problem persists,\n" +
                        "check by importing the .inp in PRO/II through PROVISION",
                        "PRO/II server initialization failure", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    p2ServerIf = null;
                    throw new Exception("REGRESS");
                }
                // This is a substring test on the lowercased path, not an extension check.
                // Conversion must succeed because the next step opens inputFileNoExt + ".prz".
                if (inputFile.ToLower().IndexOf(".inp") != -1)
                {
                    importProgressBar.Value = 30;
                    progressLabel.Text = "PRO/II server initialized..converting inp to prz";
                    progressLabel.Refresh();
                    long result = p2ServerIf.Import(inputFile);
                    if (result < 0)
                    {
                        MessageBox.Show(
                            "Conversion of .inp to .prz failed.\n" +
                            "Can not proceed with import.", ".inp conversion failed", 
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        throw new Exception("REGRESS");
                    }
                    importProgressBar.Value = 40;
                    progressLabel.Text = "Converted inp to prz..loading prz";
                    progressLabel.Refresh();
                }
                else
                {
                    importProgressBar.Value = 40;
                    progressLabel.Text = "PRO/II server initialized..loading prz";
                    progressLabel.Refresh();
                }

                Boolean opened = false;
                // .pr1 files are opened directly; .inp and .prz inputs both open the base name
                // with .prz.
                if (inputFile.ToLower().EndsWith(".pr1"))
                    opened = p2ServerIf.OpenDatabase(inputFileNoExt + ".pr1");
                else
                    opened = p2ServerIf.OpenDatabase(inputFileNoExt + ".prz");

                if (!opened)
                {
                    MessageBox.Show("Could not open the converted .prz", ".prz Open failed",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    throw new Exception("REGRESS");
                }

                importProgressBar.Value = 50;
                progressLabel.Text = "Loaded prz in the PRO/II server..analyzing";
                progressLabel.Refresh();

                String dbClassName = "";
                String objName = "";
                Type tData = null;

                // Components whose ComponentLibIdFill is null or empty are treated as non-library
                // (NONLIB) cards; this decides both branches below.
                objName = "CompIn";
                tData = typeof(P2CompIn);
                Object[] oData = populateObject(objName, server, port, tData);
                ArrayList al1 = new ArrayList();
                foreach (P2CompIn pc in oData)
                {
                    if (pc.ComponentLibIdFill == null || pc.ComponentLibIdFill.Equals(""))
                    {
                        al1.Add(pc);
                    }
                }
                NonLibCardUtil nlcUtil = new NonLibCardUtil();
                // NONLIB registration mode registers the cards, or reports that there are none,
                // and returns before any case is created.
                if (IsNonLibCard)
                {
                    if (al1.Count > 0)
                    {
                        Object[] oData1 = (al1.ToArray());
                        NonLibCardUtil util = new NonLibCardUtil();
                        util.RegisterNonLibCards(oData1);
                        progressLabel.Text = "Done";
                        progressLabel.Refresh();

                        importProgressBar.Value = 100;
                        importProgressBar.Enabled = false;
                        return null;
                    }
                    else
                    {
                        MessageBox.Show("No NONLIB Card present!");
                        progressLabel.Text = "Done";
                        progressLabel.Refresh();
                        importProgressBar.Value = 100;
                        importProgressBar.Enabled = false;
                        return null;
                    }
                }
                else
                {
                    // In normal mode every non-library component must already be registered.
                    // Otherwise the import stops and lists the unregistered names.
                    if (al1.Count > 0)
                    {
                        if (nlcUtil.IsNonLibRegistered())
                        {
                            string libPath = nlcUtil.NonLibCardLib;
                            // Opens the registered NONLIB library with an empty password so that
                            // the PURECOMP names in its NONLIB bank can be compared against
                            // ComponentNameIn.
                            TDMAccess.LMDataAccess.tryOpenLibFile(libPath, "", 0, 0);
                            TDMAccess.LMDataAccess ac = TDMAccess.LMDataAccess.instance();
                            ArrayList mw;
                            ArrayList names;
                            ac.getComponents(libPath, "NONLIB", "PURECOMP", true, out names, out mw);
                            StringBuilder nonRegComp = new StringBuilder();
                            foreach (P2CompIn c in al1)
                            {
                                if (names.IndexOf(c.ComponentNameIn) == -1)
                                {
                                    nonRegComp.Append(c.ComponentNameIn + "\n");
                                }
                            }
                            // The library is released before the message box so that it is not
                            // held open while the user reads the list.
                            ac.releaseLib();
                            if (nonRegComp.Length > 0)
                            {
                                MessageBox.Show("The following NONLIB Cards are present in INP file:\n"
                                    + nonRegComp.ToString()
                                    + "Please register them first by running NONLIB Cards Utility");
                                progressLabel.Text = "Done";
                                progressLabel.Refresh();

                                importProgressBar.Value = 100;
                                importProgressBar.Enabled = false;
                                return null;
                            }
                        }
                        else
                        {
                            MessageBox.Show("NONLIB Cards are present in INP file.\nPlease register them first by running NONLIB Cards Utility");
                            progressLabel.Text = "Done";
                            progressLabel.Refresh();

                            importProgressBar.Value = 100;
                            importProgressBar.Enabled = false;
                            return null;
                        }
                    }
                }


                // The first WorkDim object supplies default units wherever a data set or analysis
                // leaves its unit empty. With no WorkDim object, indexing [0] throws and the
                // generic failure dialog appears.
                objName = "WorkDim";
                tData = typeof(P2RegressWDim);

                Object[] tempWDim = populateObject(objName, server, port, tData);
                P2RegressWDim prWDim = (P2RegressWDim)tempWDim[0];

                // Each RegrAnls object is one regression analysis; a file with none is rejected.
                objName = "RegrAnls";
                tData = typeof(P2RegressAnalysis);

                Object[] tempData = populateObject(objName, server, port, tData);

                int noOfCases = tempData.GetLength(0);
                if (noOfCases <= 0)
                {
                    MessageBox.Show("ImportFile: " + inputFile
                        + "\ndoes not contain any regress data.\nPlease check your file",
                        "Import errors", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    Exception ep = new Exception("REGRESS");
                    throw ep;
                }

                rgAc = TDMAccess.RGDataAccess.getInstance();

                // Only the first analysis supplies the AnalysisID and AutoDescription that
                // saveCase stores with the case.
                P2RegressAnalysis prAnls = (P2RegressAnalysis)tempData[0];
                // The case name is the file name without folder or extension, for example
                // "C:\d\mix.inp" gives "mix".
                int index = inputFileNoExt.LastIndexOf("\\") + 1;
                caseName = inputFileNoExt.Substring(index);
                int[] ids;
                string[] names1;
                rgAc.getAllCaseIdName(out ids, out names1);
                bool exists = true;
                int x = 1;
                string temp = caseName;

                // Compares names without regard to case and adds _1, _2, ... to the original base
                // until no existing name matches. With existing names ["mix","mix_1"], one pass
                // turns mix into mix_1 and then mix_2, and the next pass finds no clash. The
                // result is mix_2.
                while (exists && names1 != null)
                {
                    exists = false;
                    for (int i = 0; i < names1.Length; i++)
                    {
                        if (names1[i].ToLower() == caseName.ToLower())
                        {
                            caseName = temp + "_" + x++;
                            exists = true;
                        }
                    }
                }

                int rgCaseId = -1;
                string projName, probDesc, userName;
                // Project, problem and user text come from the TITLE line of inputFile and default
                // to empty strings.
                readInpCaseInfo(out projName, out probDesc, out userName);

                TDMAccess.LibraryInfo ln1 = TDMAccess.LibraryInfo.GetInstance();
                TDMAccess.LibraryNode[] ln2 = ln1.GetAllLibraries();

                TDMAccess.LibraryNode libTemp = null;

                int numLibs = ln2.Length;
                int banks = 0;


                bool bankSet = false;
                // The server's temporary .prz path with .slb in place of .prz is stored as the
                // case file. When that path is blank, the input base name with .slb is used
                // instead.
                string temPrzPath = p2ServerIf.GetPrzTempPath().Replace(".prz", ".slb");

                // First pass over the libraries. The case is created once, at the first system or
                // corporate library, which is opened only if it is primary. Every library is then
                // opened, its PURECOMP banks are counted and it is released. Open errors are
                // swallowed, and a null accessor is simply skipped.
                for (int i = 0; i < numLibs; i++)
                {
                    libTemp = ln2[i];
                    if (libTemp.IsSystemOrCorpLib && !bankSet)
                    {
                        string libPath = libTemp.Path;

                        string ptslibPath = libPath.Substring(0, libPath.LastIndexOf("\\"));

                        if (libTemp.Primary)
                        {
                            rgAc.OpenLibrary(libTemp.LibName, ptslibPath);
                        }
                        if (temPrzPath.Trim().Length == 0)
                            rgCaseId = rgAc.addNewCase(caseName, inputFileNoExt + ".slb");
                        else
                            rgCaseId = rgAc.addNewCase(caseName, temPrzPath);

                        bankSet = true;
                    }
                    try
                    {
                        TDMAccess.LMDataAccess.tryOpenLibFile(libTemp.Path, libTemp.Password, libTemp.UserAccess, 0);
                    }
                    catch (Exception)
                    {
                    }
                    TDMAccess.LMDataAccess la = TDMAccess.LMDataAccess.instance();
					//TDAPPS-1013: Perform the call below ONLY if TDMAccess.LMDataAccess.instance's return is not null
					if( la != null)
					{
						string[] bnks = la.getDataBanks("PURECOMP".ToString(), libTemp.Path, "", 1);
						banks = banks + bnks.Length;
						la.releaseLib();
					}
				}
                // No system or corporate library, or a failed addNewCase, ends the import silently
                // with "Failed.."; finally still releases the server.
                if (rgCaseId < 1)
                {
                    progressLabel.Text = "Failed..";
                    caseName = null;
                    return null;
                }
                // Second pass: the array is sized from the first pass, so both passes must see the
                // same banks. Entries read "LibName:bank"; a library L1 with banks B1 and B2 gives
                // "L1:B1" and "L1:B2".
                String[] retBnk = new String[banks];
                int classCnt = 0;
                for (int i = 0; i < numLibs; i++)
                {
                    libTemp = ln2[i];
                    try
                    {
                        TDMAccess.LMDataAccess.tryOpenLibFile(libTemp.Path, libTemp.Password, libTemp.UserAccess, 0);
                    }
                    catch (Exception)
                    {
                    }
                    TDMAccess.LMDataAccess la = TDMAccess.LMDataAccess.instance();
					//TDAPPS-1013: Perform the call below ONLY if TDMAccess.LMDataAccess.instance's return is not null
					if( la != null )
					{
						string[] bnks = la.getDataBanks("PURECOMP".ToString(), libTemp.Path, "", 1);
						for (int j = 0; j < bnks.Length; j++)
						{
							retBnk[classCnt++] = libTemp.LibName + ":" + bnks[j];
						}
						la.releaseLib();
					}
				}
                rgAc.SetBankList(rgCaseId, banks, retBnk);

                ArrayList compNames = new ArrayList();
                for (int i = 0; i < noOfCases; i++)
                {
                    P2RegressAnalysis cAnls = (P2RegressAnalysis)tempData[i];
                    for (int j = 0; j < cAnls.ExplicitCompOrder.GetLength(0); j++)
                    {
                        compNames.Add(cAnls.ExplicitCompOrder[j]);
                    }
                }
                if (rgCaseId == 0 || rgCaseId == -1)
                {
                    string err = "Failed to open the Regress Case";
                    if (rgCaseId == -1)
                        err = "Failed to open a Component Library";

                    MessageBox.Show(err, "Open Failed", 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    throw new Exception("REGRESS");
                }

                // Writes the case header from the first analysis and the TITLE fields.
                rgAc.saveCase(rgCaseId, prAnls.AnalysisID, projName,
                    probDesc, userName, prAnls.AutoDescription);

                Hashtable ht = new Hashtable();

                // Each RegrData object is one data set. The component indices of all sets are
                // concatenated into al in set order, and duplicates are kept.
                objName = "RegrData";
                tData = typeof(P2RegressData);

                Object[] tempData1 = populateObject(objName, server, port, tData);
                int noOfDsets = tempData1.GetLength(0);

                ArrayList al = new ArrayList();
                for (int i = 0; i < noOfDsets; i++)
                {
                    P2RegressData prData1 = (P2RegressData)tempData1[i];
                    for (int j = 0; j < prData1.ExplicitCompIndex.GetLength(0); j++)
                    {
                        al.Add(prData1.ExplicitCompIndex[j]);
                    }
                }

                // al2 starts as a string copy of al. Each CompIn found in al replaces the first
                // matching slot with its library ID, or with its own name when the ID is empty.
                // For example, al = [H2O, ETOH, H2O] with H2O mapped to WATER gives al2 = [WATER,
                // ETOH, H2O].
                objName = "CompIn";
                tData = typeof(P2CompIn);

                Object[] tempData2 = populateObject(objName, server, port, tData);
                ArrayList al2 = new ArrayList();
                for (int i = 0; i < al.Count; i++)
                {
                    al2.Add(al[i].ToString());
                }
                for (int i = 0; i < tempData2.GetLength(0); i++)
                {
                    P2CompIn cins = (P2CompIn)tempData2[i];

                    int ind = al.IndexOf(cins.ComponentNameIn);
                    if (!cins.ComponentLibIdIn.Equals(""))
                    {
                        if (ind > -1)
                        {
                            al2[ind] = cins.ComponentLibIdIn;
                        }
                    }
                    else
                    {
                        if (ind > -1)
                            al2[ind] = cins.ComponentNameIn;
                    }
                }
                // The case first receives an empty component list, and then the real list through
                // setCaseComponents and reorderComponents.
                rgAc.addComponents(rgCaseId, new ArrayList());
                // al2 holds one entry per al entry, so the library-ID names are what the case and
                // its data sets use.
                if (al.Count == al2.Count)
                {
                    setCaseComponents(rgCaseId, al2);
                    rgAc.reorderComponents(rgCaseId, al2);
                }
                else
                {
                    setCaseComponents(rgCaseId, al);
                    rgAc.reorderComponents(rgCaseId, al);
                }
                // Data sets are created in RegrData order. Each set's components are mapped
                // through the first matching position in al, so they use the same names as the
                // case component list.
                for (int i = 0; i < noOfDsets; i++)
                {
                    P2RegressData prData = (P2RegressData)tempData1[i];

                    string tmpSetID = prData.SetID != null ? prData.SetID : "";
                    int dsId = rgAc.AddNewDataSet(rgCaseId, tmpSetID);

                    ArrayList pr1 = new ArrayList();
                    ArrayList pr2 = new ArrayList();

                    for (int j = 0; j < prData.ExplicitCompIndex.GetLength(0); j++)
                    {
                        pr1.Add(prData.ExplicitCompIndex[j]);
                        int ind = al.IndexOf(prData.ExplicitCompIndex[j]);
                        if (ind > -1)
                            pr2.Add(al2[ind].ToString());
                    }

                    if (al.Count == al2.Count)
                    {
                        rgAc.addDataSetComponents(rgCaseId, dsId, pr2);
                    }
                    else
                    {
                        rgAc.addDataSetComponents(rgCaseId, dsId, pr1);
                    }
                    int setFlags = 0;

                    // Property sets with a missing type or phase are resolved here. Type 0,
                    // LatentHeat and SurfaceTension take phase 11 without asking; other types
                    // prompt through getPropertyType. If a value is still not positive, the set is
                    // skipped after a warning. Type 0, for example, stays 0 and is always skipped.
                    if (prData.SetType == (int)p2SType.Property && (prData.PropertyType <= 0 || prData.PropertyPhase <= 0))
                    {
                        int propT = prData.PropertyType;
                        int propP = prData.PropertyPhase;
                        if (propT == 0 || propT == (int)p2PropType.LatentHeat ||
                            propT == (int)p2PropType.SurfaceTension)
                            propP = 11;

                        else
                            getPropertyType(ref propT, ref propP, tmpSetID);

                        if (propT <= 0 || propP <= 0)
                        {
                            MessageBox.Show("You did not specify a valid property type or phase\n"
                                + "Dataset: " + tmpSetID + ", will not be populated",
                                "Import errors", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue;
                        }
                        prData.PropertyType = propT;
                        prData.PropertyPhase = propP;
                    }
                    else if (prData.PropertyType == (int)p2PropType.HeatCapacity)
                    {
                        MessageBox.Show("HeatCapacity is not a supported property in Sim4Me Thermo"
                            + "\n" + "Dataset: " + prData.SetID + ", will not be populated",
                            "Import errors", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    short[] dsVars = p2ToDsVars(prData);

                    // Empty input units fall back to the WorkDim pressure and temperature units.
                    string pressUom = prData.PressureInUnits.UNIT;
                    if (pressUom == "")
                        pressUom = prWDim.Pressure;
                    string tempUom = prData.TemperatureInUnits.UNIT;
                    if (tempUom == "")
                        tempUom = prWDim.Temperature;

                    // Defaults of 1 atm and 25 C, in internal units, stay in effect when the set
                    // gives no constant.
                    TDMAccess.IsoCondInfo constP = new TDMAccess.IsoCondInfo();
                    constP.val = uomSrv.convert(1.0, "PRES", "ATM", "MTInternal");
                    constP.UOM = "ATM";

                    TDMAccess.IsoCondInfo constT = new TDMAccess.IsoCondInfo();
                    constT.val = uomSrv.convert(25.0, "TEMP", "C", "MTInternal");
                    constT.UOM = "C";

                    // setFlags records which conditions are constant: 2 for pressure, 1 for
                    // temperature, 3 for both. Values at or below -1.0E35 count as absent. For
                    // example, a constant pressure without a constant temperature gives 2.
                    if (prData.ConstantPressure > -1.0E35)
                    {
                        setFlags = 2;
                        constP.val = uomSrv.convert(prData.ConstantPressure, "PRES", pressUom, "MTInternal");
                        constP.UOM = pressUom;
                    }

                    if (prData.ConstantTemperature > -1.0E35)
                    {
                        if (setFlags == 2)
                            setFlags = 3;
                        else
                            setFlags = 1;

                        constT.val = uomSrv.convert(prData.ConstantTemperature, "TEMP", tempUom, "MTInternal");
                        constT.UOM = tempUom;
                    }

                    // The variable lists of formats 3, 7, 8, 9 and 10 in p2ToDsVars have no
                    // pressure column. Pressure is therefore added as constant, and PressureData
                    // is filled with 1 atm for every row.
                    switch (prData.FormatType)
                    {
                        case 3:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                            if (setFlags == 0)
                                setFlags = 2;
                            else if (setFlags == 1)
                                setFlags = 3;

                            double[] temp1 = new double[prData.NumOfRows];
                            for (int m = 0; m < prData.NumOfRows; m++)
                            {
                                temp1[m] = this.uomSrv.convert(1, "PRES", "ATM", "MTInternal");
                            }
                            prData.PressureData = temp1;
                            break;

                        default:
                            break;
                    }

                    // Keyed by data set ID. The property branch of the analysis loop later reads
                    // element [1] of the stored list as the correlated variable; skipped sets get
                    // no entry.
                    ht.Add(dsId, dsVars);

                    // The first setup registers every variable, including isothermal or isobaric
                    // ones; a trimmed list may replace it below.
                    bool drv = rgAc.setDataSetUpInfo(rgCaseId, dsId,
                        dsetTypeP2ToRG((p2SType)prData.SetType), setFlags, constP, constT, dsVars);

                    double[,] measData;
                    int totalColumns;
                    string[] colUom;

                    p2DataToMeas(prData, out measData, out totalColumns, out colUom, prWDim);

                    // Error, quality and clamp arrays are left at zero and sized to match the
                    // measurement grid.
                    double[,] errDat = new double[prData.NumOfRows, totalColumns];
                    int[,] qualDat = new int[prData.NumOfRows, totalColumns];
                    double[] clampVal = new double[totalColumns];
                    int[] clampFlag = new int[totalColumns];

                    // Mole basis is assumed unless PropertyInBasis equals p2pqGrams.
                    rgAc.SetPropIsMoleBasis(rgCaseId, dsId, (prData.PropertyInBasis != (int)p2pqGrams));
                    rgAc.SetDataGridDataArr(rgCaseId, dsId, prData.NumOfRows,
                        measData, errDat, qualDat, colUom,
                        clampVal, clampFlag);

                    // Drops P from the variable list when pressure is constant (flags 2 or 3) and
                    // T when temperature is constant (flags 1 or 3). For example, format 1
                    // [P,T,X,Y] with constant T gives [P,X,Y], so the setup is written again with
                    // the shorter list.
                    ArrayList isoVars = new ArrayList();
                    for (int j = 0; j < dsVars.Length; j++)
                    {
                        switch (dsVars[j])
                        {
                            case (short)CalcOption.e_DSVARS.DSVARS_P:
                                if (setFlags != 3 && setFlags != 2)
                                    isoVars.Add(dsVars[j]);
                                break;
                            case (short)CalcOption.e_DSVARS.DSVARS_T:
                                if (setFlags != 3 && setFlags != 1)
                                    isoVars.Add(dsVars[j]);
                                break;
                            default:
                                isoVars.Add(dsVars[j]);
                                break;
                        }
                    }
                    short[] dsVarsNew = (short[])isoVars.ToArray(typeof(short));
                    if (IsIsoCondFound(dsVarsNew, dsVars))
                    {
                        rgAc.setDataSetUpInfo(rgCaseId, dsId,
                            dsetTypeP2ToRG((p2SType)prData.SetType), setFlags, constP, constT, dsVarsNew);
                    }

                }

                // One calc option and one scenario per analysis. The data set is found by
                // DataSetID and the calc option is named by AnalysisID.
                for (int i = 0; i < noOfCases; i++)
                {
                    P2RegressAnalysis prCalOpt = (P2RegressAnalysis)tempData[i];

                    string tmpDsetID = prCalOpt.DataSetID != null ? prCalOpt.DataSetID : "";
                    int dsId = (int)rgAc.getDSId(rgCaseId, tmpDsetID);
                    string tmpAnlsID = prCalOpt.AnalysisID != null ? prCalOpt.AnalysisID : "";
                    int calcId = rgAc.addCalcOption(rgCaseId, tmpAnlsID);

                    // Slate keys are compared with ThermoMethodNum after trimming and lowercasing,
                    // and the value of the first match is parsed as an int. If nothing matches,
                    // the slate is left unchanged.
                    Hashtable ht1 = rgAc.GetMethodSlates(rgCaseId, calcId);
                    String mstd = prCalOpt.ThermoMethodNum;
                    foreach (Object int1 in ht1.Keys)
                    {
                        if (int1.ToString().ToLower().Trim() == mstd.ToLower().Trim())
                        {
                            string stvalue = ht1[int1].ToString();
                            rgAc.SetMethodSlateForCalcOpt(rgCaseId, calcId, int.Parse(stvalue));
                            break;
                        }
                    }

                    // type stays -1 for a ModelClass outside 1–5. Tolerance defaults to 6 and
                    // iterations to 50 when the analysis gives no positive value. Each class has
                    // its own default objective function.
                    CalcOption.e_RGTYPE type = (CalcOption.e_RGTYPE)(-1);
                    int objFunc = prCalOpt.ObjectiveFunction;
                    double objTol = prCalOpt.ObjectiveTolerance;
                    if (objTol <= 0.0) objTol = 6;

                    int objIter = prCalOpt.MaxIterations;
                    if (objIter <= 0) objIter = 50;
                    switch (prCalOpt.ModelClass)
                    {
                        case 1:
                            {
                                type = CalcOption.e_RGTYPE.PROPERTY;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.VLE;
                                break;
                            }

                        case 2:
                            {
                                type = CalcOption.e_RGTYPE.LACT;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.VLEGamma;
                                break;
                            }

                        case 3:
                            {
                                type = CalcOption.e_RGTYPE.EOS;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.VLEGamma;
                                break;
                            }

                        case 4:
                            {
                                type = CalcOption.e_RGTYPE.HMIX;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.HMIX;
                                break;
                            }

                        // A VMIX analysis aborts the rest of the import. Work written for earlier
                        // data sets and analyses is not removed here, but the method returns null.
                        case 5:
                            {
                                MessageBox.Show("VMIX regression is currently not supported.\nImport of this case from PRO/II therefore can not be completed",
                                    "VMIX currently not supported", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                throw new Exception("REGRESS");
                            }
                    }
                    rgAc.SetBasicDetails(rgCaseId, calcId, (short)type,
                            objFunc, objIter, 6, objTol);

                    short sysTyp = -1;

                    // For property correlations, temperature and property output units default to
                    // the units of the first and second grid columns. ModelLabel must parse as an
                    // integer correlation number.
                    if (type == CalcOption.e_RGTYPE.PROPERTY)
                    {
                        TDMAccess.DataTableColInfo[] colInfo = TDMAccess.RGUtil.getColInfoArr(rgCaseId, dsId);

                        Hashtable ht2 = CalcOption.GetTDepPropEntries();

                        short[] dsVar = (short[])ht[dsId];

                        string UOM = prCalOpt.TemperatureOutUnits.UNIT;
                        if (UOM == "") UOM = colInfo[0].uom;

                        string DepUnit = prCalOpt.PropertyOutUnits.UNIT;
                        if (DepUnit == "") DepUnit = colInfo[1].uom;

                        rgAc.SetCorrelation(rgCaseId, calcId, dsVar[1], int.Parse(prCalOpt.ModelLabel), 1, UOM, DepUnit);

                        tmpDsetID = prCalOpt.DataSetID != null ? prCalOpt.DataSetID : "";

                    }
                    else
                    {
                        // The system name is cut from ModelLabel. For HMIX it is the text between
                        // the last '-' and the first ')'; for EOS and LACT it is the text between
                        // the first '(' and the first '-'. For example, "(ABC-DEF)" gives "DEF"
                        // for HMIX and "ABC" for EOS.
                        string mcoef = prCalOpt.ModelLabel;

                        if (type == CalcOption.e_RGTYPE.HMIX)
                        {
                            int sInd1 = mcoef.LastIndexOf('-') + 1;
                            mcoef = mcoef.Substring(sInd1, mcoef.IndexOf(')') - sInd1);

                            ArrayList systems = rgAc.GetThermoSystemCategoryList("HMixMethods", null);

                            rgAc.SetHmixType(rgCaseId, calcId, sysTyp = getIndexFromSysName(systems, mcoef));
                        }
                        if (type == CalcOption.e_RGTYPE.EOS)
                        {
                            int sInd1 = mcoef.IndexOf('(') + 1;
                            int sInd2 = mcoef.IndexOf('-');
                            mcoef = mcoef.Substring(sInd1, sInd2 - sInd1);

                            ArrayList systems = rgAc.GetThermoSystemCategoryList("ThermoSystems", "CEOS");
                            rgAc.SetSystem(rgCaseId, calcId, sysTyp = getIndexFromSysName(systems, mcoef));
                        }
                        if (type == CalcOption.e_RGTYPE.LACT)
                        {
                            int sInd1 = mcoef.IndexOf('(') + 1;
                            int sInd2 = mcoef.IndexOf('-');
                            mcoef = mcoef.Substring(sInd1, sInd2 - sInd1);

                            ArrayList systems = rgAc.GetThermoSystemCategoryList("ThermoSystems", "LACT");
                            rgAc.SetSystem(rgCaseId, calcId, sysTyp = getIndexFromSysName(systems, mcoef));
                            // For NRTL systems, the first e_nrtltype name that contains the digits
                            // of NumOfBinParMod1 is chosen. With a value of 3, for example, a name
                            // containing "3" such as NRTL3 is picked.
                            if ((mcoef.IndexOf("NRTL")) != -1)
                            {
                                string[] typ = System.Enum.GetNames(typeof(CalcOption.e_nrtltype));
                                System.Array nrStrVal = System.Enum.GetValues(typeof(CalcOption.e_nrtltype));

                                CalcOption.e_nrtltype nrtl = 0;
                                for (int z = 0; z < typ.Length; z++)
                                {
                                    if ((typ[z].IndexOf(prCalOpt.NumOfBinParMod1.ToString())) != -1)
                                    {
                                        nrtl = (CalcOption.e_nrtltype)(nrStrVal.GetValue(z));
                                        rgAc.SetLactData(rgCaseId, calcId, (short)-1, (short)nrtl);
                                        break;
                                    }
                                }
                            }
                        }
                        // sysTyp keeps -1 when getIndexFromSysName finds no match, or when the
                        // model class matched none of the branches above.
                        if (sysTyp == -1)
                        {
                            MessageBox.Show("The ThermoMethod used in this Analysis: " + mcoef + "\nis not avaialble.\nYou will need to select an alternate method,\nbefore running this regression.", "Unsupported Method", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }

                    // The scenario is always created and linked to the data set. Calc options and
                    // parameter attributes are written only when the configuration is complete.
                    string tmpAnlsID1 = prCalOpt.AnalysisID != null ? prCalOpt.AnalysisID : "";
                    int sid = rgAc.addNewCalcScen(rgCaseId, tmpAnlsID1);
                    rgAc.setScenarioDescription(rgCaseId, sid, prCalOpt.Description);
                    rgAc.addDataSetScen(rgCaseId, tmpAnlsID1, dsId);
                    if ((type != CalcOption.e_RGTYPE.PROPERTY) && (sysTyp == -1))
                    {
                        MessageBox.Show("CalcOption: " + tmpAnlsID + ", is not complete.\n" +
                            "Configuration of Scenario: " + tmpAnlsID1 + ", will be incomplete.\n" +
                            "Please review this scenario after the import is complete",
                            "Scenario incomplete", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        rgAc.SetCalcOptions(rgCaseId, tmpAnlsID1, calcId);

                        TDMAccess.RGScenario Scen = rgAc.getScenario(rgCaseId, sid);

                        ArrayList data1;
                        // datav holds either one RGScenarioParam per parameter (ALPHA/PROPERTY) or
                        // one RGScenarioBinParams per component pair. data1 holds the NRTL
                        // parameter subset, and pm maps positions from the file to positions in
                        // datav.
                        ArrayList datav = buildParams(rgCaseId, dsId, calcId, out data1);
                        Hashtable pm = MapPROIIParamIndexes(rgCaseId, calcId);
                        int[] myBoolean = prCalOpt.ParamFixFlag;
                        string[] nrtFC1 = prCalOpt.FixedBinaryCmp1;
                        string[] nrtFC2 = prCalOpt.FixedBinaryCmp2;
                        int[] nrtFP = prCalOpt.FixedParam;

                        // Binary pairs come from the component count: 3 components give 3 * 2 / 2
                        // = 3 pairs. nop is the number of parameters per pair.
                        int noa = prCalOpt.NumOfCompsInAnalysis;
                        int nobp = noa * (noa - 1) / 2;
                        int nop = prCalOpt.NumOfBinaryParams;

                        int counter = 0;
                        // Each positive ParamFixFlag marks a fixed parameter. For binary lists,
                        // flag j selects pair j / nop and parameter j % nop, so nop = 3 and j = 4
                        // give pair 1, parameter 1. With an NRTL subset, the parameter comes from
                        // data1[j % nop] modulo the pair's parameter count, and is then mapped
                        // through pm.
                        for (int j = 0; j < myBoolean.Length; j++)
                        {
                            int param1 = myBoolean[j];

                            if (param1 > 0)
                            {
                                param1 = j;
                                if (datav[0] is RGScenarioBinParams)
                                {
                                    int rginc = param1 / nop;
                                    int pinc = param1 % nop;
                                    if (data1.Count != 0)
                                    {
                                        param1 = (int)(data1[j % nop]);
                                        pinc = param1 % ((RGScenarioBinParams)datav[0]).Params.Count;
                                    }
                                    pinc = (int)(pm[pinc]);

                                    RGScenarioBinParams pc = (RGScenarioBinParams)datav[rginc];
                                    RGScenarioParam pc1 = (RGScenarioParam)pc.Params[pinc];
                                    pc1.FixedParam = true;
                                    // FixedParamValue is read in order, and counter moves only
                                    // when a value is taken.
                                    if (prCalOpt.FixedParamValue[counter] > -1.0E35)
                                        pc1.InitialValue = prCalOpt.FixedParamValue[counter++];
                                }
                                else
                                {
                                    // For flat lists, the flag index is first bounded by
                                    // datav.Count and then mapped through pm. The value slot is
                                    // the last position whose FixedParam entry equals the mapped
                                    // index + 1, or 0 when none matches.
                                    if (param1 < datav.Count)
                                    {
                                        param1 = (int)(pm[param1]);
                                        RGScenarioParam par = (RGScenarioParam)datav[param1];
                                        par.FixedParam = true;
                                        int indx = 0;
                                        for (int a = 0; a < myBoolean.Length; a++)
                                        {
                                            if (nrtFP[a] == param1 + 1)
                                            {
                                                indx = a;
                                            }
                                        }

                                        if (prCalOpt.FixedParamValue[indx] > -1.0E35)
                                            par.InitialValue = prCalOpt.FixedParamValue[indx];
                                    }
                                }
                            }
                        }
                        // Second pass for initial values. For binary lists only the first nop *
                        // nobp entries are used, and the same pair/parameter and pm mapping as
                        // above applies. Values at or below -1.0E35 leave the default.
                        nrtFC1 = prCalOpt.EstimBinaryCmp1;
                        nrtFC2 = prCalOpt.EstimBinaryCmp2;

                        for (int j = 0; j < myBoolean.Length; j++)
                        {

                            int y = j + 1;

                            if (datav[0] is RGScenarioBinParams)
                            {
                                if (y <= (nop * nobp))
                                {
                                    y--;
                                    if (datav[0] is RGScenarioBinParams)
                                    {
                                        int rginc = y / nop;
                                        int pinc = y % nop;
                                        if (data1.Count != 0)
                                        {
                                            y = (int)data1[y % nop];
                                            pinc = y % ((RGScenarioBinParams)datav[0]).Params.Count;
                                        }
                                        pinc = (int)(pm[pinc]);
                                        RGScenarioBinParams pc = (RGScenarioBinParams)datav[rginc];
                                        RGScenarioParam pcp = (RGScenarioParam)pc.Params[pinc];
                                        if (prCalOpt.ParamInitialValue[j] > -1.0E35)
                                            pcp.InitialValue = prCalOpt.ParamInitialValue[j];
                                    }
                                }
                            }
                            else
                            {
                                y--;
                                if (y < datav.Count)
                                {
                                    y = (int)(pm[y]);
                                    RGScenarioParam par = (RGScenarioParam)datav[y];
                                    if (prCalOpt.ParamInitialValue[j] > -1.0E35)
                                        par.InitialValue = prCalOpt.ParamInitialValue[j];
                                }
                            }
                        }
                        // The edited parameter objects are written back to the scenario in one
                        // call.
                        rgAc.SetParamsAttrs(rgCaseId, sid, datav);

                    }

                }

                importProgressBar.Value = 90;
                progressLabel.Text = "Done..";

                importProgressBar.Value = 100;
                importProgressBar.Enabled = false;
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("REGRESS") == -1)
                {
                    MessageBox.Show("Import was NOT completed due to Exception:\n"
                        + ex.Message + "\nStack:" + ex.StackTrace, "Import failed",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                progressLabel.Text = "Failed..";
                caseName = null;
            }
            finally
            {
                inProcess = false;
                if (p2Server != null)
                    p2Server.CloseDatabase(inputFileNoExt);
                if (p2ServerIf != null)
                {
                    p2ServerIf.Unload();
                    p2ServerIf = null;
                }
                if (TDMAccess.LMDataAccess.instance() != null)
                    TDMAccess.LMDataAccess.instance().releaseLib();
            }
            return caseName;
        }

        /// <summary>
        /// Builds the parameter objects for a scenario. ALPHA and PROPERTY classes get one
        /// RGScenarioParam per name. Other classes get one RGScenarioBinParams per unordered pair
        /// of data set components, each holding the full parameter list; A, B, C gives (A,B),
        /// (A,C), (B,C). nrtlParms returns the parameter positions used by the NRTL variant, and is
        /// empty for other types.
        /// </summary>
        ArrayList buildParams(int rgCaseId, int dSetId, int calcOptId, out ArrayList nrtlParms)
        {
            ArrayList lists = new ArrayList();

            CalcOption calcOptObj = CalcOption.ReadServerData(rgCaseId, calcOptId);
            nrtlParms = new ArrayList();
            if ((calcOptObj.RegClass == "ALPHA") || (calcOptObj.RegClass == "PROPERTY"))
            {
                int noBinPrs;
                int noBinParms;
                bool isTpdepproperty;
                Hashtable a;
                Hashtable b;

                ArrayList param = calcOptObj.GetRegParams(out noBinPrs, out noBinParms, out isTpdepproperty, out a, out b);

                foreach (string prm in param)
                {
                    RGScenarioParam p = new RGScenarioParam();
                    p.ParamNm = prm;
                    lists.Add(p);
                }
            }
            else
            {

                ArrayList param = calcOptObj.GetRegParams();

                // Fixed index subsets: NRTL5 uses 0,1,3,4,6, NRTL3 uses 1,4,6 and NRTL6 adds 7 to
                // the NRTL5 set. The fixed/initial value loops index these with j % nop.
                switch (calcOptObj.NrtlType)
                {
                    case CalcOption.e_nrtltype.NRTL5:
                        nrtlParms.Add((int)0);
                        nrtlParms.Add((int)1);
                        nrtlParms.Add((int)3);
                        nrtlParms.Add((int)4);
                        nrtlParms.Add((int)6);

                        break;

                    case CalcOption.e_nrtltype.NRTL3:
                        nrtlParms.Add((int)1);
                        nrtlParms.Add((int)4);
                        nrtlParms.Add((int)6);

                        break;
                    case CalcOption.e_nrtltype.NRTL6:
                        nrtlParms.Add((int)0);
                        nrtlParms.Add((int)1);
                        nrtlParms.Add((int)3);
                        nrtlParms.Add((int)4);
                        nrtlParms.Add((int)6);
                        nrtlParms.Add((int)7);

                        break;


                }
                // Pairs follow the stored order of the data set components, and that order sets
                // how flag index j / nop picks a pair.
                ArrayList cmps = rgAc.getDataSetComps(rgCaseId, dSetId);

                for (int i = 0; i < cmps.Count; i++)
                {
                    string cmpi = cmps[i].ToString();
                    for (int j = i + 1; j < cmps.Count; j++)
                    {
                        string cmpj = cmps[j].ToString();
                        RGScenarioBinParams opp = new RGScenarioBinParams();
                        opp.CompiNm = cmpi;
                        opp.CompjNm = cmpj;
                        ArrayList param1 = new ArrayList();
                        foreach (string prm in param)
                        {
                            RGScenarioParam rs = new RGScenarioParam();
                            rs.ParamNm = prm;
                            param1.Add(rs);
                        }
                        opp.Params = param1;
                        lists.Add(opp);
                    }

                }
            }
            return lists;
        }



        /// <summary>
        /// Non-interactive version of processImport for a given file. It shows no dialogs and
        /// returns null on any failure. It rejects .inp files with non-library cards unless the
        /// same file was the last one processed by NonLibCardUtil. It creates the case under every
        /// primary library and also sets the component basis flag. It silently skips incomplete
        /// scenarios and takes nobp from NumOfBinaryPairs.
        /// </summary>
        public string processBatchImport(string inputFile)
        {
            // Fresh unparented controls let populateObject update progress without any visible
            // form.
            importProgressBar = new ProgressBar();
            progressLabel = new Label();

            int lastIndex = inputFile.LastIndexOf('.');
            string inputFileNoExt = inputFile;
            // The static inputFile is set so that readInpCaseInfo reads this file; the local
            // inputFileNoExt shadows the static one for the rest of the method.
            P2InpImport.inputFile = inputFile;

            if (lastIndex != -1)
                inputFileNoExt = inputFile.Substring(0, inputFile.LastIndexOf("."));

            P2Server p2Server = null;
            P2ServerBelbeno p2ServerIf = null;
            string caseName = null;

            try
            {
                string server = RemoteChannel.getInstance().SERVER;
                string port = RemoteChannel.getInstance().PORT.ToString();

                p2Server = new P2Server();
                p2ServerIf = p2Server.getInstance(server, port);

                if (p2ServerIf == null)
                {
                    throw new Exception();
                }

                try
                {
                    p2ServerIf.Initialize();
                }
                catch
                {
                    p2ServerIf = null;
                    throw new Exception("REGRESS");
                }

                if (inputFile.ToLower().IndexOf(".inp") != -1)
                {
                    NonLibCardUtil nc = new NonLibCardUtil();
                    // A file that matches LastProcessedLib skips the non-library check and only
                    // logs its name; any other file with non-library cards aborts.
                    if (NonLibCardUtil.LastProcessedLib != null && NonLibCardUtil.LastProcessedLib.Equals(inputFile))
                        Console.Out.WriteLine("inputFile = " + inputFile);
                    else
                    if (nc.IsNonLibCardPresent(inputFile))
                    {
                        throw new Exception("REGRESS");
                    }

                    long result = p2ServerIf.Import(inputFile);
                    if (result < 0)
                    {
                        throw new Exception("REGRESS");
                    }

                }
                bool opened = false;
                if (inputFile.ToLower().EndsWith(".pr1"))
                    opened = p2ServerIf.OpenDatabase(inputFileNoExt + ".pr1");
                else
                    opened = p2ServerIf.OpenDatabase(inputFileNoExt + ".prz");

                if (!opened)
                {
                    throw new Exception("REGRESS");
                }

                string objName = "WorkDim";
                Type tData = typeof(P2RegressWDim);

                Object[] tempWDim = populateObject(objName, server, port, tData);
                P2RegressWDim prWDim = (P2RegressWDim)tempWDim[0];

                objName = "RegrAnls";
                tData = typeof(P2RegressAnalysis);

                Object[] tempData = populateObject(objName, server, port, tData);

                int noOfCases = tempData.GetLength(0);
                if (noOfCases <= 0)
                {
                    Exception ep = new Exception("REGRESS");
                    throw ep;
                }

                rgAc = TDMAccess.RGDataAccess.getInstance();

                P2RegressAnalysis prAnls = (P2RegressAnalysis)tempData[0];
                int index = inputFileNoExt.LastIndexOf("\\") + 1;
                caseName = inputFileNoExt.Substring(index);
                int[] ids;
                string[] names1;
                rgAc.getAllCaseIdName(out ids, out names1);
                bool exists = true;
                int x = 1;
                string temp = caseName;

                while (exists && names1 != null)
                {
                    exists = false;
                    for (int i = 0; i < names1.Length; i++)
                    {
                        if (names1[i].ToLower() == caseName.ToLower())
                        {
                            caseName = temp + "_" + x++;
                            exists = true;
                        }
                    }
                }

                int rgCaseId = -1;
                string projName, probDesc, userName;
                readInpCaseInfo(out projName, out probDesc, out userName);

                TDMAccess.LibraryInfo ln1 = TDMAccess.LibraryInfo.GetInstance();
                TDMAccess.LibraryNode[] ln2 = ln1.GetAllLibraries();

                TDMAccess.LibraryNode libTemp = null;

                int numLibs = ln2.Length;
                int banks = 0;


                bool bankSet = false;
                string temPrzPath = p2ServerIf.GetPrzTempPath().Replace(".prz", ".slb");

                for (int i = 0; i < numLibs; i++)
                {
                    libTemp = ln2[i];
                    TDMAccess.LibraryNode.TYPE libType = (TDMAccess.LibraryNode.TYPE)libTemp.Type;
                    // Every primary library is opened and gets addNewCase; with several primaries,
                    // the last call's ID is kept. Banks of every library are counted here without
                    // releasing the library between iterations.
                    if (libTemp.Primary)
                    {
                        string libPath = libTemp.Path;
                        string ptslibPath = libPath.Substring(0, libPath.LastIndexOf("\\"));

                        rgAc.OpenLibrary(libTemp.LibName, ptslibPath);
                        rgCaseId = rgAc.addNewCase(caseName, temPrzPath);

                        bankSet = true;
                    }
                    try
                    {
                        TDMAccess.LMDataAccess.tryOpenLibFile(libTemp.Path, libTemp.Password, libTemp.UserAccess, 0);
                    }
                    catch (Exception)
                    {
                    }
                    TDMAccess.LMDataAccess la = TDMAccess.LMDataAccess.instance();
					//TDAPPS-1013: Perform the call below ONLY if TDMAccess.LMDataAccess.instance's return is not null
					if( la != null )
					{
						string[] bnks = la.getDataBanks("PURECOMP".ToString(), libTemp.Path, "", 1);
						banks = banks + bnks.Length;
					}
				}
                // An invalid case ID returns null with no message; the label written here is not
                // shown on screen.
                if (rgCaseId < 1)
                {
                    progressLabel.Text = "Failed..";
                    caseName = null;
                    return null;
                }
                String[] retBnk = new String[banks];
                int classCnt = 0;
                for (int i = 0; i < numLibs; i++)
                {
                    libTemp = ln2[i];
                    try
                    {
                        TDMAccess.LMDataAccess.tryOpenLibFile(libTemp.Path, libTemp.Password, libTemp.UserAccess, 0);
                    }
                    catch (Exception)
                    {
                    }
                    TDMAccess.LMDataAccess la = TDMAccess.LMDataAccess.instance();
					//TDAPPS-1013: Perform the call below ONLY if TDMAccess.LMDataAccess.instance's return is not null
					if( la != null )
					{
						string[] bnks = la.getDataBanks("PURECOMP".ToString(), libTemp.Path, "", 1);
						for (int j = 0; j < bnks.Length; j++)
						{
							retBnk[classCnt++] = libTemp.LibName + ":" + bnks[j];
						}
					}
				}
                rgAc.SetBankList(rgCaseId, banks, retBnk);

                ArrayList compNames = new ArrayList();
                for (int i = 0; i < noOfCases; i++)
                {
                    P2RegressAnalysis cAnls = (P2RegressAnalysis)tempData[i];
                    for (int j = 0; j < cAnls.ExplicitCompOrder.GetLength(0); j++)
                    {
                        compNames.Add(cAnls.ExplicitCompOrder[j]);
                    }
                }
                if (rgCaseId == 0 || rgCaseId == -1)
                {
                    string err = "Failed to open the Regress Case";
                    if (rgCaseId == -1)
                        err = "Failed to open a Component Library";

                    throw new Exception("REGRESS");
                }

                rgAc.saveCase(rgCaseId, prAnls.AnalysisID, projName,
                    probDesc, userName, prAnls.AutoDescription);

                Hashtable ht = new Hashtable();

                objName = "RegrData";
                tData = typeof(P2RegressData);

                Object[] tempData1 = populateObject(objName, server, port, tData);
                int noOfDsets = tempData1.GetLength(0);
                ArrayList al = new ArrayList();
                for (int i = 0; i < noOfDsets; i++)
                {
                    P2RegressData prData1 = (P2RegressData)tempData1[i];
                    for (int j = 0; j < prData1.ExplicitCompIndex.GetLength(0); j++)
                    {
                        al.Add(prData1.ExplicitCompIndex[j]);
                    }
                }
                objName = "CompIn";
                tData = typeof(P2CompIn);

                Object[] tempData2 = populateObject(objName, server, port, tData);
                ArrayList al2 = new ArrayList();
                for (int i = 0; i < al.Count; i++)
                {
                    al2.Add(al[i].ToString());
                }
                // Unlike processImport, every matching CompIn overwrites its slot with
                // ComponentLibIdIn even when that ID is empty, which leaves an empty name in al2.
                for (int i = 0; i < tempData2.GetLength(0); i++)
                {
                    P2CompIn cins = (P2CompIn)tempData2[i];

                    int ind = al.IndexOf(cins.ComponentNameIn);

                    if (ind > -1)
                        al2[ind] = cins.ComponentLibIdIn;
                }
                if (al.Count == al2.Count)
                {
                    setCaseComponents(rgCaseId, al2);
                    rgAc.reorderComponents(rgCaseId, al2);
                }
                else
                {
                    setCaseComponents(rgCaseId, al);
                    rgAc.reorderComponents(rgCaseId, al);
                }
                for (int i = 0; i < noOfDsets; i++)
                {
                    P2RegressData prData = (P2RegressData)tempData1[i];

                    string tmpSetID = prData.SetID != null ? prData.SetID : "";
                    int dsId = rgAc.AddNewDataSet(rgCaseId, tmpSetID);

                    ArrayList pr1 = new ArrayList();
                    ArrayList pr2 = new ArrayList();

                    for (int j = 0; j < prData.ExplicitCompIndex.GetLength(0); j++)
                    {
                        pr1.Add(prData.ExplicitCompIndex[j]);
                        int ind = al.IndexOf(prData.ExplicitCompIndex[j]);
                        if (ind > -1)
                            pr2.Add(al2[ind].ToString());
                    }

                    if (al.Count == al2.Count)
                    {
                        rgAc.addDataSetComponents(rgCaseId, dsId, pr2);
                    }
                    else
                    {
                        rgAc.addDataSetComponents(rgCaseId, dsId, pr1);
                    }
                    int setFlags = 0;

                    if (prData.SetType == (int)p2SType.Property && (prData.PropertyType <= 0 || prData.PropertyPhase <= 0))
                    {
                        int propT = prData.PropertyType;
                        int propP = prData.PropertyPhase;
                        if (propT == 0 || propT == (int)p2PropType.LatentHeat ||
                            propT == (int)p2PropType.SurfaceTension)
                            propP = 11;

                        else
                            getPropertyType(ref propT, ref propP, tmpSetID);

                        if (propT <= 0 || propP <= 0)
                        {
                            continue;
                        }
                        prData.PropertyType = propT;
                        prData.PropertyPhase = propP;
                    }
                    else if (prData.PropertyType == (int)p2PropType.HeatCapacity)
                    {
                        continue;
                    }

                    short[] dsVars = p2ToDsVars(prData);

                    string pressUom = prData.PressureInUnits.UNIT;
                    if (pressUom == "")
                        pressUom = prWDim.Pressure;
                    string tempUom = prData.TemperatureInUnits.UNIT;
                    if (tempUom == "")
                        tempUom = prWDim.Temperature;

                    TDMAccess.IsoCondInfo constP = new TDMAccess.IsoCondInfo();
                    constP.val = uomSrv.convert(1.0, "PRES", "ATM", "MTInternal");
                    constP.UOM = "ATM";
                    TDMAccess.IsoCondInfo constT = new TDMAccess.IsoCondInfo();
                    constT.val = uomSrv.convert(25.0, "TEMP", "C", "MTInternal");
                    constT.UOM = "C";

                    if (prData.ConstantPressure > -1.0E35)
                    {
                        setFlags = 2;
                        constP.val = uomSrv.convert(prData.ConstantPressure, "PRES", pressUom, "MTInternal");
                        constP.UOM = pressUom;
                    }

                    if (prData.ConstantTemperature > -1.0E35)
                    {
                        if (setFlags == 2)
                            setFlags = 3;
                        else
                            setFlags = 1;

                        constT.val = uomSrv.convert(prData.ConstantTemperature, "TEMP", tempUom, "MTInternal");
                        constT.UOM = tempUom;
                    }

                    switch (prData.FormatType)
                    {
                        case 3:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                            if (setFlags == 0)
                                setFlags = 2;
                            else if (setFlags == 1)
                                setFlags = 3;

                            double[] temp1 = new double[prData.NumOfRows];
                            for (int m = 0; m < prData.NumOfRows; m++)
                            {
                                temp1[m] = this.uomSrv.convert(1, "PRES", "ATM", "MTInternal");
                            }
                            prData.PressureData = temp1;

                            break;

                        default:
                            break;
                    }

                    ht.Add(dsId, dsVars);

                    bool drv = rgAc.setDataSetUpInfo(rgCaseId, dsId,
                        dsetTypeP2ToRG((p2SType)prData.SetType), setFlags, constP, constT, dsVars);

                    double[,] measData;
                    int totalColumns;
                    string[] colUom;

                    p2DataToMeas(prData, out measData, out totalColumns, out colUom, prWDim);

                    double[,] errDat = new double[prData.NumOfRows, totalColumns];
                    int[,] qualDat = new int[prData.NumOfRows, totalColumns];
                    double[] clampVal = new double[totalColumns];
                    int[] clampFlag = new int[totalColumns];

                    rgAc.SetDataGridDataArr(rgCaseId, dsId, prData.NumOfRows,
                        measData, errDat, qualDat, colUom,
                        clampVal, clampFlag);

                    // Here the grid data is written before the basis settings. The component basis
                    // flag is 0 for mole basis and 1 for gram basis.
                    rgAc.SetPropIsMoleBasis(rgCaseId, dsId, prData.PropertyInBasis != (int)p2pqGrams);
                    rgAc.SetCompBasisFlag(rgCaseId, dsId, prData.PropertyInBasis != (int)p2pqGrams ? 0 : 1);

                    ArrayList isoVars = new ArrayList();
                    for (int j = 0; j < dsVars.Length; j++)
                    {
                        switch (dsVars[j])
                        {
                            case (short)CalcOption.e_DSVARS.DSVARS_P:
                                if (setFlags != 3 && setFlags != 2)
                                    isoVars.Add(dsVars[j]);
                                break;
                            case (short)CalcOption.e_DSVARS.DSVARS_T:
                                if (setFlags != 3 && setFlags != 1)
                                    isoVars.Add(dsVars[j]);
                                break;
                            default:
                                isoVars.Add(dsVars[j]);
                                break;
                        }
                    }
                    short[] dsVarsNew = (short[])isoVars.ToArray(typeof(short));
                    if (IsIsoCondFound(dsVarsNew, dsVars))
                    {
                        rgAc.setDataSetUpInfo(rgCaseId, dsId,
                            dsetTypeP2ToRG((p2SType)prData.SetType), setFlags, constP, constT, dsVarsNew);
                    }
                }

                for (int i = 0; i < noOfCases; i++)
                {
                    P2RegressAnalysis prCalOpt = (P2RegressAnalysis)tempData[i];

                    string tmpDsetID = prCalOpt.DataSetID != null ? prCalOpt.DataSetID : "";
                    int dsId = (int)rgAc.getDSId(rgCaseId, tmpDsetID);
                    string tmpAnlsID = prCalOpt.AnalysisID != null ? prCalOpt.AnalysisID : "";
                    int calcId = rgAc.addCalcOption(rgCaseId, tmpAnlsID);

                    Hashtable ht1 = rgAc.GetMethodSlates(rgCaseId, calcId);
                    String mstd = prCalOpt.ThermoMethodNum;
                    foreach (Object int1 in ht1.Keys)
                    {
                        if (int1.ToString().ToLower().Trim() == mstd.ToLower().Trim())
                        {
                            string stvalue = ht1[int1].ToString();
                            rgAc.SetMethodSlateForCalcOpt(rgCaseId, calcId, int.Parse(stvalue));
                            break;
                        }
                    }

                    CalcOption.e_RGTYPE type = (CalcOption.e_RGTYPE)(-1);
                    int objFunc = prCalOpt.ObjectiveFunction;
                    double objTol = prCalOpt.ObjectiveTolerance;
                    if (objTol <= 0.0) objTol = 6;

                    int objIter = prCalOpt.MaxIterations;
                    if (objIter <= 0) objIter = 50;
                    switch (prCalOpt.ModelClass)
                    {
                        case 1:
                            {
                                type = CalcOption.e_RGTYPE.PROPERTY;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.VLE;
                                break;
                            }

                        case 2:
                            {
                                type = CalcOption.e_RGTYPE.LACT;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.VLEGamma;
                                break;
                            }

                        case 3:
                            {
                                type = CalcOption.e_RGTYPE.EOS;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.VLEGamma;
                                break;
                            }

                        case 4:
                            {
                                type = CalcOption.e_RGTYPE.HMIX;
                                if (objFunc <= 0)
                                    objFunc = (int)CalcOption.e_OFTYPE.HMIX;
                                break;
                            }

                        case 5:
                            {
                                throw new Exception("REGRESS");
                            }
                    }
                    rgAc.SetBasicDetails(rgCaseId, calcId, (short)type,
                            objFunc, objIter, 6, objTol);

                    short sysTyp = -1;

                    if (type == CalcOption.e_RGTYPE.PROPERTY)
                    {
                        TDMAccess.DataTableColInfo[] colInfo = TDMAccess.RGUtil.getColInfoArr(rgCaseId, dsId);

                        Hashtable ht2 = CalcOption.GetTDepPropEntries();

                        short[] dsVar = (short[])ht[dsId];

                        string UOM = prCalOpt.TemperatureOutUnits.UNIT;
                        if (UOM == "") UOM = colInfo[0].uom;

                        string DepUnit = prCalOpt.PropertyOutUnits.UNIT;
                        if (DepUnit == "") DepUnit = colInfo[1].uom;

                        rgAc.SetCorrelation(rgCaseId, calcId, dsVar[1], int.Parse(prCalOpt.ModelLabel), 1, UOM, DepUnit);

                        tmpDsetID = prCalOpt.DataSetID != null ? prCalOpt.DataSetID : "";

                    }
                    else
                    {
                        string mcoef = prCalOpt.ModelLabel;

                        if (type == CalcOption.e_RGTYPE.HMIX)
                        {
                            int sInd1 = mcoef.LastIndexOf('-') + 1;
                            mcoef = mcoef.Substring(sInd1, mcoef.IndexOf(')') - sInd1);

                            ArrayList systems = rgAc.GetThermoSystemCategoryList("HMixMethods", null);

                            rgAc.SetHmixType(rgCaseId, calcId, sysTyp = getIndexFromSysName(systems, mcoef));
                        }
                        if (type == CalcOption.e_RGTYPE.EOS)
                        {
                            int sInd1 = mcoef.IndexOf('(') + 1;
                            int sInd2 = mcoef.IndexOf('-');
                            mcoef = mcoef.Substring(sInd1, sInd2 - sInd1);

                            ArrayList systems = rgAc.GetThermoSystemCategoryList("ThermoSystems", "CEOS");
                            rgAc.SetSystem(rgCaseId, calcId, sysTyp = getIndexFromSysName(systems, mcoef));
                        }
                        if (type == CalcOption.e_RGTYPE.LACT)
                        {
                            int sInd1 = mcoef.IndexOf('(') + 1;
                            int sInd2 = mcoef.IndexOf('-');
                            mcoef = mcoef.Substring(sInd1, sInd2 - sInd1);

                            ArrayList systems = rgAc.GetThermoSystemCategoryList("ThermoSystems", "LACT");
                            rgAc.SetSystem(rgCaseId, calcId, sysTyp = getIndexFromSysName(systems, mcoef));
                            if ((mcoef.IndexOf("NRTL")) != -1)
                            {
                                string[] typ = System.Enum.GetNames(typeof(CalcOption.e_nrtltype));
                                System.Array nrStrVal = System.Enum.GetValues(typeof(CalcOption.e_nrtltype));

                                CalcOption.e_nrtltype nrtl = 0;
                                for (int z = 0; z < typ.Length; z++)
                                {
                                    if ((typ[z].IndexOf(prCalOpt.NumOfBinParMod1.ToString())) != -1)
                                    {
                                        nrtl = (CalcOption.e_nrtltype)(nrStrVal.GetValue(z));
                                        rgAc.SetLactData(rgCaseId, calcId, (short)-1, (short)nrtl);
                                        break;
                                    }
                                }
                            }
                        }

                    }

                    string tmpAnlsID1 = prCalOpt.AnalysisID != null ? prCalOpt.AnalysisID : "";
                    int sid = rgAc.addNewCalcScen(rgCaseId, tmpAnlsID1);
                    rgAc.addDataSetScen(rgCaseId, tmpAnlsID1, dsId);
                    // Without a resolved system, the scenario stays linked to its data set but
                    // gets no calc options or parameter settings, and no warning is shown.
                    if ((type != CalcOption.e_RGTYPE.PROPERTY) && (sysTyp == -1))
                    {
                        continue;
                    }
                    else
                    {
                        rgAc.SetCalcOptions(rgCaseId, tmpAnlsID1, calcId);

                        TDMAccess.RGScenario Scen = rgAc.getScenario(rgCaseId, sid);

                        ArrayList data1;
                        ArrayList datav = buildParams(rgCaseId, dsId, calcId, out data1);
                        Hashtable pm = MapPROIIParamIndexes(rgCaseId, calcId);
                        int[] myBoolean = prCalOpt.ParamFixFlag;
                        string[] nrtFC1 = prCalOpt.FixedBinaryCmp1;
                        string[] nrtFC2 = prCalOpt.FixedBinaryCmp2;
                        int[] nrtFP = prCalOpt.FixedParam;

                        // The pair count is read from the analysis rather than computed from the
                        // component count as processImport does.
                        int nobp = prCalOpt.NumOfBinaryPairs;
                        int nop = prCalOpt.NumOfBinaryParams;

                        int counter = 0;
                        for (int j = 0; j < myBoolean.Length; j++)
                        {
                            int param1 = myBoolean[j];
                            if (param1 > 0)
                            {
                                param1 = j;
                                if (datav[0] is RGScenarioBinParams)
                                {
                                    int rginc = param1 / nop;
                                    int pinc = param1 % nop;

                                    if (data1.Count != 0)
                                    {
                                        param1 = (int)(data1[j % nop]);
                                        pinc = param1 % ((RGScenarioBinParams)datav[0]).Params.Count;
                                    }

                                    pinc = (int)(pm[pinc]);

                                    RGScenarioBinParams pc = (RGScenarioBinParams)datav[rginc];
                                    RGScenarioParam pc1 = (RGScenarioParam)pc.Params[pinc];
                                    pc1.FixedParam = true;
                                    if (prCalOpt.FixedParamValue[counter] > -1.0E35)
                                        pc1.InitialValue = prCalOpt.FixedParamValue[counter++];
                                }
                                else
                                {
                                    if (param1 < datav.Count)
                                    {
                                        param1 = (int)(pm[param1]);
                                        RGScenarioParam par = (RGScenarioParam)datav[param1];
                                        par.FixedParam = true;

                                        int indx = 0;
                                        for (int a = 0; a < myBoolean.Length; a++)
                                        {
                                            if (nrtFP[a] == param1 + 1)
                                            {
                                                indx = a;
                                            }
                                        }

                                        if (prCalOpt.FixedParamValue[indx] > -1.0E35)
                                            par.InitialValue = prCalOpt.FixedParamValue[indx];
                                    }
                                }
                            }
                        }
                        nrtFC1 = prCalOpt.EstimBinaryCmp1;
                        nrtFC2 = prCalOpt.EstimBinaryCmp2;
                        for (int j = 0; j < myBoolean.Length; j++)
                        {
                            int y = j + 1;

                            if (datav[0] is RGScenarioBinParams)
                            {
                                if (y <= (nop * nobp))
                                {
                                    y--;

                                    if (datav[0] is RGScenarioBinParams)
                                    {
                                        int rginc = y / nop;
                                        int pinc = y % nop;
                                        if (data1.Count != 0)
                                        {
                                            y = (int)data1[y % nop];
                                            pinc = y % ((RGScenarioBinParams)datav[0]).Params.Count;
                                        }
                                        pinc = (int)(pm[pinc]);

                                        RGScenarioBinParams pc = (RGScenarioBinParams)datav[rginc];
                                        RGScenarioParam pcp = (RGScenarioParam)pc.Params[pinc];
                                        if (prCalOpt.ParamInitialValue[j] > -1.0E35)
                                            pcp.InitialValue = prCalOpt.ParamInitialValue[j];
                                    }
                                }
                            }
                            else
                            {
                                y--;

                                if (y < datav.Count)
                                {
                                    y = (int)(pm[y]);
                                    RGScenarioParam par = (RGScenarioParam)datav[y];
                                    if (prCalOpt.ParamInitialValue[j] > -1.0E35)
                                        par.InitialValue = prCalOpt.ParamInitialValue[j];
                                }
                            }
                        }
                        rgAc.SetParamsAttrs(rgCaseId, sid, datav);

                    }

                }
            }
            catch (Exception)
            {
                caseName = null;
            }
            finally
            {
                if (p2Server != null)
                    p2Server.CloseDatabase(inputFileNoExt);
                if (p2ServerIf != null)
                {
                    p2ServerIf.Unload();
                    p2ServerIf = null;
                }
                if (TDMAccess.LMDataAccess.instance() != null)
                    TDMAccess.LMDataAccess.instance().releaseLib();
            }
            return caseName;
        }

        /// <summary>
        /// Loads every object of a P2 database class into new instances of tData. Each public
        /// property of tData is matched by name to an attribute, whose whole value array is read
        /// with index -1. Arrays are converted by element type name (double, string, int); UOM
        /// values are split into CLASS and UNIT; other scalars go through Convert.ChangeType on the
        /// first element as a string. Properties without attribute data keep their defaults.
        /// </summary>
        private Object[] populateObject(string dbClassName, string server,
			string port, Type tData)
		{
				P2Database p2Db = new P2Database();
				P2DBBelbeno p2DbIf = p2Db.getInstance(server, port);

				// cnt is the number of objects of the class; a class with no objects returns an
				// empty array.
				long cnt = p2DbIf.GetObjectCount(dbClassName);

				System.Reflection.PropertyInfo[] innerProps = tData.GetProperties();
				Object[] oData = new Object[cnt];

				importProgressBar.Value = 60;
				progressLabel.Text = "Starting object loading..";
				progressLabel.Refresh();

				for (int i = 0; i < cnt; i++)
				{
					Object iObj = System.Activator.CreateInstance(tData);
					oData[i] = iObj;

					string objName2 = p2DbIf.GetObjectNames(dbClassName, i);

					Object tempObj = p2DbIf.ActivateObject(dbClassName, objName2);

					P2DatabaseObject p2DbObj = new P2DotNet.P2DatabaseObject();
					P2DBObjBelbeno p2DbObjIf = p2DbObj.getInstance(server, port);

					for (int j = 0; j < innerProps.Length; j++)
					{
						Object oVal = null;
						string atName2 = innerProps[j].Name;
						Type atType = innerProps[j].PropertyType;

						string atType2 = p2DbObjIf.GetAttributeDataType(atName2);
						long unitCount = p2DbObjIf.GetUnitCount(atName2);
						string attName2 = p2DbObjIf.GetAttributeName(j);

						oVal = p2DbObjIf.GetAttribute(atName2, -1);
						Array dAttVal = (Array)oVal;

						// An empty attribute closes the object and reactivates it, then takes a
						// fresh object accessor before the next property is read.
						if (dAttVal == null || dAttVal.Length == 0)
						{
							p2Db.CloseObject();
							tempObj = p2DbIf.ActivateObject(dbClassName, objName2);
							p2DbObjIf = p2DbObj.getInstance(server, port);
						}
						else
						{
							// Array detection relies on the CLR type name containing '[' (for
							// example "System.Double[]"), and the element type is found by a
							// substring test on the lowercased name.
							if (atType.ToString().IndexOf('[') != -1)
							{
								if (atType.ToString().ToLower().IndexOf("double") != -1)
								{
									double[] dims = new double[dAttVal.Length];
									for (int k = 0; k < dAttVal.Length; k++)
									{
										dims[k] = Convert.ToDouble(dAttVal.GetValue(k).ToString());
									}
									innerProps[j].SetValue(iObj, dims, null);
								}
								if (atType.ToString().ToLower().IndexOf("string") != -1)
								{
									string[] dims = new string[dAttVal.Length];
									for (int k = 0; k < dAttVal.Length; k++)
									{
										dims[k] = dAttVal.GetValue(k).ToString();
									}
									innerProps[j].SetValue(iObj, dims, null);
								}
								if (atType.ToString().ToLower().IndexOf("int") != -1)
								{
									int[] dims = new int[dAttVal.Length];
									for (int k = 0; k < dAttVal.Length; k++)
									{
										dims[k] = Convert.ToInt32(dAttVal.GetValue(k).ToString());
									}
									innerProps[j].SetValue(iObj, dims, null);
								}

							}
							else
							{
								if (dAttVal != null && dAttVal.Length != 0)
								{
									if (atType == typeof(UOM))
									{
										UOM dUOM = new UOM();
										string satVal = dAttVal.GetValue(0).ToString().Trim();
										if (satVal.Length != 0)
										{
											// The trimmed text is split at its first space: "TEMP
											// C" gives CLASS "TEMP" and UNIT "C", while "TEMP"
											// alone sets only CLASS. An empty value leaves both
											// unset.
											int index = satVal.IndexOf(" ");
											if (index == -1) { dUOM.CLASS = satVal; }
											else
											{
												dUOM.CLASS = satVal.Substring(0, index);
												dUOM.UNIT = satVal.Substring(index + 1);
											}
										}
										innerProps[j].SetValue(iObj, Convert.ChangeType(dUOM, atType), null);
									}
									else
									{
										innerProps[j].SetValue(iObj, Convert.ChangeType(dAttVal.GetValue(0).ToString(), atType), null);
									}
								}
							}
							importProgressBar.Value = 80;
						}
					}
				}

				return oData;
			}

        /// <summary>
        /// Reads project, problem and user text from the first line of inputFile that contains
        /// TITLE, in any case. The file is first copied to name_tmp.ext (overwriting any existing
        /// copy) and read from there. Any error is written to the console and leaves empty strings.
        /// </summary>
        void readInpCaseInfo(out string projName, out string probDesc, out string userName)
        {
            projName = "";
            probDesc = "";
            userName = "";
            try
            {
                string inpFileCopy = Path.Combine(Path.GetDirectoryName(inputFile),
                    Path.GetFileNameWithoutExtension(inputFile) + "_tmp" + Path.GetExtension(inputFile));
                File.Copy(inputFile, inpFileCopy, true);
                TextReader tr = new StreamReader(inpFileCopy);
                string title = "", line = "";
                while ((line = tr.ReadLine()) != null)
                {
                    if (line.ToUpper().IndexOf("TITLE") != -1)
                        break;
                }
                tr.Close();
                tr = new StreamReader(inpFileCopy);
                while ((title = tr.ReadLine()) != null)
                {
                    if (title.ToUpper().IndexOf("DIME") != -1)
                        break;
                }
                tr.Close();

                // If no TITLE line exists, line is null and nothing is parsed. Keys are taken in
                // the order PROJ, PROB, USER, each value running from the first '=' of the
                // remaining text to the next comma. "TITLE PROJ=P1, PROB=T, USER=U" gives "P1",
                // "T" and then "U".
                if (line != null)
                {
                    int index = line.ToUpper().IndexOf("PROJ");
                    if (index != -1)
                    {
                        index = line.ToUpper().IndexOf("=");
                        int lineIndex = line.IndexOf(",");
                        if (lineIndex == -1)
                            projName = line.Substring(index + 1);
                        else
                            projName = line.Substring(index + 1, lineIndex - (index + 1));
                        // With no comma, lineIndex is -1 and Substring(0) keeps the whole line for
                        // the following keys.
                        line = line.Substring(lineIndex + 1);
                    }
                    index = line.ToUpper().IndexOf("PROB");
                    if (index != -1)
                    {
                        index = line.ToUpper().IndexOf("=");
                        int lineIndex = line.IndexOf(",");
                        if (lineIndex == -1)
                            probDesc = line.Substring(index + 1);
                        else
                            probDesc = line.Substring(index + 1, lineIndex - (index + 1));
                        line = line.Substring(lineIndex + 1);
                    }
                    index = line.ToUpper().IndexOf("USER");
                    if (index != -1)
                    {
                        index = line.ToUpper().IndexOf("=");
                        userName = line.Substring(index + 1);
                    }
                }
                // The temporary copy is deleted only when parsing reaches this point.
                File.Delete(inpFileCopy);
            }
            catch (Exception x)
            {
                Console.Out.WriteLine(x.Message);
            }
        }

        /// <summary>
        /// Thin wrapper; callers add the empty list first and reorder after this call.
        /// </summary>
        private void setCaseComponents(int caseId, ArrayList compList)
        {
            rgAc.addComponents(caseId, compList);
        }


        /// <summary>
        /// Maps the set type to the RG data type enumeration by name: VLE, LLE and VLLE all map to
        /// "Equil", Property to "TDepProp", and any other value to "(none)".
        /// </summary>
        private int dsetTypeP2ToRG(p2SType p2Type)
        {
            TDMAccess.RGUtil tDMUtil = TDMAccess.RGUtil.getInstance();
            int datasetRGType = tDMUtil.getDataTypeEnum("(none)");

            switch (p2Type)
            {
                case p2SType.VLE:
                    datasetRGType = tDMUtil.getDataTypeEnum("Equil");
                    break;
                case p2SType.LLE:
                    datasetRGType = tDMUtil.getDataTypeEnum("Equil");
                    break;
                case p2SType.VLLE:
                    datasetRGType = tDMUtil.getDataTypeEnum("Equil");
                    break;
                case p2SType.HMIX:
                    datasetRGType = tDMUtil.getDataTypeEnum("HMix");
                    break;
                case p2SType.VMIX:
                    datasetRGType = tDMUtil.getDataTypeEnum("VMix");
                    break;
                case p2SType.GAMMA:
                    datasetRGType = tDMUtil.getDataTypeEnum("Gamma");
                    break;
                case p2SType.Property:
                    datasetRGType = tDMUtil.getDataTypeEnum("TDepProp");
                    break;
                default:
                    datasetRGType = tDMUtil.getDataTypeEnum("(none)");
                    break;
            }
            return datasetRGType;
        }

        /// <summary>
        /// Maps FormatType to the ordered column variables of a data set; an unknown format yields
        /// {-1}. Format 2 is the property format: temperature plus the variable chosen by
        /// propPhaseToDSVars.
        /// </summary>
        short[] p2ToDsVars(P2RegressData p2Dat)
        {
            int dsType = p2Dat.FormatType;
            short[] dsArray = { (short)(-1) };

            switch (dsType)
            {
                case 1:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_P,
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X,
						(short)CalcOption.e_DSVARS.DSVARS_Y };
                    break;

                case 2:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_T,
						propPhaseToDSVars(p2Dat.PropertyType, p2Dat.PropertyPhase) };
                    break;

                case 3:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X,
						(short)CalcOption.e_DSVARS.DSVARS_XX };
                    break;

                case 4:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_P,
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X,
						(short)CalcOption.e_DSVARS.DSVARS_XX,
						(short)CalcOption.e_DSVARS.DSVARS_Y };
                    break;

                case 5:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_P,
						(short)CalcOption.e_DSVARS.DSVARS_X,
						(short)CalcOption.e_DSVARS.DSVARS_Y };
                    break;

                case 6:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_P,
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X };
                    break;

                case 7:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X,
						(short)CalcOption.e_DSVARS.DSVARS_Y };
                    break;

                case 8:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_HMIX,
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X };
                    break;

                case 9:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_VMIX,
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X };
                    break;

                case 10:
                    dsArray = new short[] {
						(short)CalcOption.e_DSVARS.DSVARS_T,
						(short)CalcOption.e_DSVARS.DSVARS_X,
						(short)CalcOption.e_DSVARS.DSVARS_G };
                    break;
            }
            return dsArray;
        }

        /// <summary>
        /// Builds the measured-data grid. X, Y, XX and G take one column per component, other
        /// variables one column each, so format 1 with 3 components (P,T,X,Y) gives 1+1+3+3 = 8
        /// columns. Component data is row-major, indexed as data[row * ncomps + k]. Values are
        /// converted to MTInternal except for activity coefficients, whose uomType stays empty.
        /// </summary>
        void p2DataToMeas(P2RegressData p2Dat, out double[,] measData, out int totalColumns, out string[] colUom, P2RegressWDim wDim)
        {
            int ncomps = p2Dat.NumOfCompsInSet;
            short[] dsArray = p2ToDsVars(p2Dat);

            totalColumns = 0;

            for (int i = 0; i < dsArray.Length; i++)
            {
                if ((dsArray[i] == (short)CalcOption.e_DSVARS.DSVARS_X) || (dsArray[i] == (short)CalcOption.e_DSVARS.DSVARS_Y) || (dsArray[i] == (short)CalcOption.e_DSVARS.DSVARS_G) || (dsArray[i] == (short)CalcOption.e_DSVARS.DSVARS_XX))
                    totalColumns = totalColumns + ncomps;
                else totalColumns += 1;
            }
            colUom = new string[totalColumns];

            for (int i = 0; i < totalColumns; i++)
                colUom[i] = "";

            string feedUom = "";

            measData = new double[p2Dat.NumOfRows, totalColumns];
            double[] data = null;
            int totalColInd = 0;

            // Columns are filled in dsArray order, and totalColInd advances by ncomps or by 1 to
            // match the counting loop above.
            for (int i = 0; i < dsArray.Length; i++)
            {
                string uomType = "";
                feedUom = "";
                bool isComp = false;
                CalcOption.e_DSVARS type = (CalcOption.e_DSVARS)(dsArray[i]);
                switch (type)
                {
                    case CalcOption.e_DSVARS.DSVARS_T:
                        data = p2Dat.TemperatureData;
                        feedUom = p2Dat.TemperatureInUnits.UNIT;
                        if (feedUom == "")
                        {
                            feedUom = wDim.Temperature;
                        }
                        uomType = "TEMP";
                        break;
                    case CalcOption.e_DSVARS.DSVARS_P:
                        data = p2Dat.PressureData;
                        feedUom = p2Dat.PressureInUnits.UNIT;
                        if (feedUom == "")
                        {
                            feedUom = wDim.Pressure;
                        }
                        uomType = "PRES";
                        break;
                    case CalcOption.e_DSVARS.DSVARS_X:
                        if (p2Dat.FormatType == 3 || p2Dat.FormatType == 4)
                            data = p2Dat.X1Data;
                        else
                            data = p2Dat.XData;
                        feedUom = "fraction";
                        uomType = "FRAC";
                        isComp = true;
                        break;
                    case CalcOption.e_DSVARS.DSVARS_XX:
                        data = p2Dat.X2Data;
                        feedUom = "fraction";
                        uomType = "FRAC";
                        isComp = true;
                        break;
                    case CalcOption.e_DSVARS.DSVARS_Y:
                        data = p2Dat.YData;
                        feedUom = "fraction";
                        uomType = "FRAC";
                        isComp = true;
                        break;
                    case CalcOption.e_DSVARS.DSVARS_G:
                        data = p2Dat.ActCoeffData;
                        isComp = true;
                        break;
                    case CalcOption.e_DSVARS.DSVARS_HMIX:
                        data = p2Dat.EnthalpyData;
                        feedUom = wDim.Enthalpy + "-MOL";
                        uomType = "ENERGY/MOLE";
                        break;
                    case CalcOption.e_DSVARS.DSVARS_VMIX:

                        data = p2Dat.VolumeData;
                        feedUom = wDim.SpecificVolume;
                        uomType = "SPVOL";
                        break;
                    // Enthalpy-like properties take the unit from the input, or from the WorkDim
                    // property named by getPropertyUOM, and add "-MOL" for mole basis.
                    case CalcOption.e_DSVARS.DSVARS_IGENTH:
                    case CalcOption.e_DSVARS.DSVARS_HLSAT:
                    case CalcOption.e_DSVARS.DSVARS_HSSAT:
                    case CalcOption.e_DSVARS.DSVARS_LATHEAT:
                        data = p2Dat.PropertyData;
                        feedUom = p2Dat.PropertyInUnits.UNIT;
                        if (feedUom == "")
                        {
                            Type wdTp = typeof(P2RegressWDim);
                            feedUom = wdTp.GetProperty(p2Dat.getPropertyUOM()).GetValue(wDim, null).ToString();
                        }

                        if (p2Dat.PropertyInBasis != (int)p2pqGrams)
                        {
                            feedUom += "-MOL";
                        }

                        uomType = p2Dat.getPropertyUOMClass();
                        break;

                    // For densities on mole basis, "-MOL" goes before the '/' of the unit, for
                    // example "LB/FT3" becomes "LB-MOL/FT3".
                    case CalcOption.e_DSVARS.DSVARS_LIQDEN:
                    case CalcOption.e_DSVARS.DSVARS_SOLDEN:
                        data = p2Dat.PropertyData;
                        feedUom = p2Dat.PropertyInUnits.UNIT;
                        uomType = p2Dat.getPropertyUOMClass();

                        if (feedUom == "")
                        {
                            Type wdTp = typeof(P2RegressWDim);
                            feedUom = wdTp.GetProperty(p2Dat.getPropertyUOM()).GetValue(wDim, null).ToString();
                        }

                        if (p2Dat.PropertyInBasis != (int)p2pqGrams)
                        {
                            feedUom = feedUom.Insert(feedUom.IndexOf("/"), "-MOL");
                        }

                        break;

                    // Other properties take their units through p2ToUsrvUnits after the same
                    // WorkDim fallback.
                    case CalcOption.e_DSVARS.DSVARS_VP:
                    case CalcOption.e_DSVARS.DSVARS_LIQVISC:
                    case CalcOption.e_DSVARS.DSVARS_VAPVISC:
                    case CalcOption.e_DSVARS.DSVARS_LIQCOND:
                    case CalcOption.e_DSVARS.DSVARS_VAPCOND:
                    case CalcOption.e_DSVARS.DSVARS_SURF:

                        data = p2Dat.PropertyData;
                        feedUom = p2Dat.PropertyInUnits.UNIT;
                        if (feedUom == "")
                        {
                            Type wdTp = typeof(P2RegressWDim);
                            feedUom = wdTp.GetProperty(p2Dat.getPropertyUOM()).GetValue(wDim, null).ToString();
                        }

                        uomType = p2Dat.getPropertyUOMClass();

                        feedUom = p2Dat.p2ToUsrvUnits(feedUom);
                        break;

                }
                for (int j = 0; j < p2Dat.NumOfRows; j++)
                {
                    if (isComp)
                    {
                        for (int k = 0; k < ncomps; k++)
                        {
                            // Column units are recorded once, from row 0. API or SPGR densities
                            // are shown in the internal display unit because their values are
                            // converted to internal units.
                            if (j == 0)
                            {
                                colUom[totalColInd + k] = feedUom;
                                if ((type == CalcOption.e_DSVARS.DSVARS_LIQDEN) || (type == CalcOption.e_DSVARS.DSVARS_SOLDEN))
                                {
                                    if (feedUom.ToUpper().Equals("API") || (feedUom.ToUpper().Equals("SPGR")))
                                    {
                                        string OutUOM = uomSrv.getDisplay(uomType, "MTInternal", "");
                                        colUom[totalColInd + k] = OutUOM;
                                    }
                                }
                            }
                            if (uomType != "")
                            {
                                measData[j, totalColInd + k] = uomSrv.convert(data[j * ncomps + k], uomType, feedUom, "MTInternal");
                            }
                            else
                            {
                                measData[j, totalColInd + k] = data[j * ncomps + k];
                            }
                        }
                    }
                    else
                    {
                        if (j == 0)
                        {
                            colUom[totalColInd] = feedUom;

                            if ((type == CalcOption.e_DSVARS.DSVARS_LIQDEN) || (type == CalcOption.e_DSVARS.DSVARS_SOLDEN))
                            {
                                if (feedUom.ToUpper().Equals("API") || (feedUom.ToUpper().Equals("SPGR")))
                                {
                                    string OutUOM = uomSrv.getDisplay(uomType, "MTInternal", "");
                                    colUom[totalColInd] = OutUOM;
                                }
                            }
                        }
                        if (uomType != "")
                        {
                            measData[j, totalColInd] = uomSrv.convert(data[j], uomType, feedUom, "MTInternal");
                        }
                        else
                        {
                            measData[j, totalColInd] = data[j];
                        }

                    }
                }
                if (isComp)
                    totalColInd = totalColInd + ncomps;
                else totalColInd++;

            }
        }

        /// <summary>
        /// Property codes as stored in P2 data. The property dialog in getPropertyType leaves out
        /// HeatCapacity, so codes above 3 are shifted by one there.
        /// </summary>
        private enum p2PropType
        {
            VaporPressure = 1,
            Density = 2,
            HeatCapacity = 3,
            Enthalpy = 4,
            LatentHeat = 5,
            ThermalConductivity = 6,
            Viscosity = 7,
            SurfaceTension = 8
        }

        private enum p2SType
        {
            VLE = 1,
            LLE = 2,
            VLLE = 3,
            HMIX = 4,
            VMIX = 5,
            GAMMA = 6,
            Property = 7
        }

        /// <summary>
        /// PropertyInBasis value treated as mass (gram) basis; any other value is treated as mole
        /// basis.
        /// </summary>
        const int p2pqGrams = 2;

        /// <summary>
        /// Starts an import. Directory mode checks the folder and starts an STA thread running
        /// processDirImport; the completion text is written right after the thread starts. File
        /// mode checks the extension (inp, prz, pr1) and that the file exists, then runs
        /// processImport. On success it refreshes the tree, expands the new case and records its
        /// source path.
        /// </summary>
        public void importButton_Click(Object sender, System.EventArgs e)
        {
            if (dirCheck.Checked)
            {
                //directory import
                if (!Directory.Exists(fileNameBox.Text))
                {
                    MessageBox.Show("Directory: " + fileNameBox.Text
                        + ", does not exist.\nPlease enter a valid directory path and try again.",
                        "Invalid directory path", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                CancelImport.Visible = true;
                cancelStatus = false;
                System.Threading.Thread tt =
                    new System.Threading.Thread(
                    new System.Threading.ThreadStart(processDirImport));
                tt.ApartmentState = System.Threading.ApartmentState.STA;
                tt.Start();

                progressLabel.Text = "Directory Import Completed";
            }
            else
            {
                // individual file import
                closeButton.Enabled = false;
                // A name without a dot gives LastIndexOf = -1, so the whole path is compared and
                // rejected.
                string fext = inputFile.Substring(inputFile.LastIndexOf('.') + 1);
                if (fext.Trim().ToLower() != "inp" && fext.Trim().ToLower() != "prz" &&
                    fext.Trim().ToLower() != "pr1" )
                {
                    MessageBox.Show("Invalid file selected for Import: " + inputFile
                        + "\nImport file should have extension '.inp/.prz'",
                        "Invalid import file", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    validInput = false;
                    Close();
                    closeButton.Enabled = true;
                    return;
                }
                if (!File.Exists(inputFile))
                {
                    MessageBox.Show("File selected for Import: " + inputFile + "\ndoes not exist",
                        "Import file does not exist",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    validInput = false;
                    Close();
                    closeButton.Enabled = true;
                    return;
                }
                validInput = true;

                // Runs on the UI thread, so the dialog stays unresponsive apart from the progress
                // label refreshes.
                string caseName = processImport();

                if (caseName != null)
                {
                    RGTopCtl.updateTree();
                    RGTopCtl.Refresh();
                    RGTopCtl.expandNode(caseName);
                    RGTopCtl.setPathForCase(caseName, inputFile);
                }
                closeButton.Enabled = true;
            }
        }

        public delegate void processDirImportDelegate();

        /// <summary>
        /// When called from the worker thread, it re-enters itself on the UI thread through a
        /// blocking Invoke and returns, so the loop itself always runs on the UI thread. It imports
        /// every *.inp file in the chosen folder, sets the static file fields for each, and calls
        /// Application.DoEvents so that the Cancel button can be clicked between files.
        /// </summary>
        void processDirImport()
        {
            if (closeButton.InvokeRequired)
            {
                processDirImportDelegate del = new processDirImportDelegate(processDirImport);
                Invoke(del);
                return;
            }
            closeButton.Enabled = false;
            string[] inputFiles = Directory.GetFiles(fileNameBox.Text, "*.inp");
            foreach (string inpfile in inputFiles)
            {
                Application.DoEvents();
                if (cancelStatus)
                {
                    CancelImport.Visible = false;
                    break;
                }
                inputFile = inpfile;
                inputFileNoExt = inputFile.Substring(0, inputFile.LastIndexOf('.'));
                importFileName.Text = "Importing: " + inpfile;
                importFileName.Refresh();
                Refresh();
                // A failed file gives a null case name; updateTree then refreshes the tree without
                // setting a path.
                dirCaseName = processImport();
                dirCasePath = inputFile;
                updateTree();
            }
            CancelImport.Visible = false;
            closeButton.Enabled = true;
        }
        private delegate void updateTreeDelegate();
        /// <summary>
        /// Refreshes the tree and records the source path of the last directory-imported case. When
        /// called off the UI thread it queues itself with BeginInvoke and returns at once.
        /// </summary>
        void updateTree()
        {
            // Check if we need to delegate (this should not happen since it is not
            // a callback). But, it won't hurt to test anyway...
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new updateTreeDelegate(updateTree));
                return;
            }

            RGTopCtl.updateTree();
            RGTopCtl.Refresh();
            if (dirCaseName != null && dirCasePath != null)
            {
                RGTopCtl.setPathForCase(dirCaseName, dirCasePath);
            }
        }

        /// <summary>
        /// Asks the user for a property and phase when the data set lacks them. Missing values
        /// default to VaporPressure and phase 1, and HeatCapacity is replaced after a notice. Codes
        /// above 3 are lowered by one to match the dialog list. On OK the choice is mapped back to
        /// codes; on Cancel the original values are restored.
        /// </summary>
        void getPropertyType(ref int propType, ref int propPhase, string dsetName)
        {
            int propTypeOrg = propType;
            int propPhaseOrg = propPhase;

            if (propPhase <= 0)
                propPhase = 1;
            if (propType <= 0)
                propType = (int)p2PropType.VaporPressure;

            if (propType == (int)p2PropType.HeatCapacity)
            {
                MessageBox.Show("HeatCapacity is not supported.\nYou will be asked to select a different property", "Unsupported Property");
                propType = (int)p2PropType.VaporPressure;
            }

            if (propType > (int)p2PropType.HeatCapacity)
                propType--;

            // now get the correct property and phase type combo
            Form dlg = new Form();
            Label lbl = new Label();
            lbl.Text = "You must select the property and the phase(if applicable) for DataSet: " + dsetName;
            lbl.Location = new System.Drawing.Point(20, 10);
            lbl.Width = 250;
            lbl.Height = 25;

            phaseOptions = new ComboBox();
            phaseOptions.Location = new System.Drawing.Point(150, 50);
            if (phaseOptions.Items.Count > 0)
                phaseOptions.SelectedIndex = propPhase - 1;

            ComboBox cmbProp = new ComboBox();
            cmbProp.Items.Add("VaporPressure");
            cmbProp.Items.Add("Density");
            cmbProp.Items.Add("Enthalpy");
            cmbProp.Items.Add("LatentHeat");
            cmbProp.Items.Add("ThermalConductivity");
            cmbProp.Items.Add("Viscosity");
            cmbProp.Items.Add("SurfaceTension");

            cmbProp.Location = new System.Drawing.Point(20, 50);
            cmbProp.SelectedIndexChanged += new System.EventHandler(this.propertyOptions_SelectedIndexChanged);
            // Setting SelectedIndex fires the handler that fills phaseOptions, so phaseOptions
            // must be created before this line.
            cmbProp.SelectedIndex = propType - 1;

            Button bOK = new Button();
            bOK.Text = "OK";
            bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            bOK.Location = new System.Drawing.Point(70, 90);

            Button BCancel = new Button();
            BCancel.Text = "Cancel";
            BCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            BCancel.Location = new System.Drawing.Point(150, 90);

            dlg.Controls.Add(lbl);
            dlg.Controls.Add(cmbProp);
            dlg.Controls.Add(phaseOptions);
            dlg.Controls.Add(bOK);
            dlg.Controls.Add(BCancel);
            dlg.Width = 350;
            dlg.Height = 150;
            dlg.ResumeLayout(false);
            dlg.Text = "Property Selection";
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Location = new System.Drawing.Point(this.Left + 100, this.Top + 100);
            dlg.ShowDialog();
            // List index 0–1 maps to code index+1 and later items to index+2, which skips
            // HeatCapacity. Enthalpy at index 2 gives code 4; choosing its "Liquid" phase (index
            // 1) gives phase 2, which propPhaseToDSVars turns into HLSAT. VaporPressure,
            // LatentHeat and SurfaceTension get phase 11, and Density phases are offset by 2.
            if (dlg.DialogResult == DialogResult.OK)
            {
                if (cmbProp.SelectedIndex <= 1)
                {
                    propType = cmbProp.SelectedIndex + 1;
                }
                else
                {
                    propType = cmbProp.SelectedIndex + 2;
                }

                switch (cmbProp.SelectedIndex)
                {
                    case 0:
                    case 3:
                    case 6:
                        propPhase = 11;
                        break;
                    case 1:
                        propPhase = phaseOptions.SelectedIndex + 2;
                        break;
                    default:
                        propPhase = phaseOptions.SelectedIndex + 1;
                        break;
                }
            }
            else
            {
                propType = propTypeOrg;
                propPhase = propPhaseOrg;
            }
        }

        /// <summary>
        /// Fills the phase list to match the selected property and hides it for properties without
        /// phases. The first phase is preselected so that getPropertyType always reads a valid
        /// index.
        /// </summary>
        private void propertyOptions_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ComboBox cmbProp = (ComboBox)sender;
            phaseOptions.Visible = true;
            phaseOptions.Items.Clear();
            switch (cmbProp.SelectedIndex)
            {
                case 0:
                case 3:
                case 6:
                    phaseOptions.Visible = false;
                    break;
                case 1:
                    phaseOptions.Items.Add("Liquid");
                    phaseOptions.Items.Add("Solid");

                    break;
                case 2:
                    phaseOptions.Items.Add("Ideal");
                    phaseOptions.Items.Add("Liquid");
                    phaseOptions.Items.Add("Solid");
                    break;
                case 4:
                case 5:
                    phaseOptions.Items.Add("Vapor");
                    phaseOptions.Items.Add("Liquid");

                    break;
                default:
                    phaseOptions.Visible = false;
                    break;
            }
            if (phaseOptions.Visible)
            {
                phaseOptions.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Maps a property code and phase to the data set variable. Density phase 2 gives liquid
        /// density, any other phase solid density. Enthalpy phases 1–3 give ideal gas, saturated
        /// liquid and saturated solid. Conductivity and viscosity give vapor for phase 1 and liquid
        /// otherwise. Unmatched combinations return 0.
        /// </summary>
        short propPhaseToDSVars(int propType, int propPhase)
        {
            p2PropType pType = (p2PropType)propType;
            short dsPropType = 0;
            switch (pType)
            {
                case p2PropType.VaporPressure:
                    dsPropType = (short)CalcOption.e_DSVARS.DSVARS_VP;
                    break;
                case p2PropType.Density:
                    if (propPhase == 2)
                        dsPropType = (short)CalcOption.e_DSVARS.DSVARS_LIQDEN;
                    else
                        dsPropType = (short)CalcOption.e_DSVARS.DSVARS_SOLDEN;
                    break;

                case p2PropType.Enthalpy:
                    switch (propPhase)
                    {
                        case 1:
                            dsPropType = (short)CalcOption.e_DSVARS.DSVARS_IGENTH;
                            break;
                        case 2:
                            dsPropType = (short)CalcOption.e_DSVARS.DSVARS_HLSAT;
                            break;
                        case 3:
                            dsPropType = (short)CalcOption.e_DSVARS.DSVARS_HSSAT;
                            break;

                    }
                    break;
                case p2PropType.LatentHeat:
                    dsPropType = (short)CalcOption.e_DSVARS.DSVARS_LATHEAT;
                    break;
                case p2PropType.ThermalConductivity:
                    if (propPhase == 1)
                        dsPropType = (short)CalcOption.e_DSVARS.DSVARS_VAPCOND;
                    else
                        dsPropType = (short)CalcOption.e_DSVARS.DSVARS_LIQCOND;
                    break;
                case p2PropType.Viscosity:
                    if (propPhase == 1)
                        dsPropType = (short)CalcOption.e_DSVARS.DSVARS_VAPVISC;
                    else
                        dsPropType = (short)CalcOption.e_DSVARS.DSVARS_LIQVISC;
                    break;
                case p2PropType.SurfaceTension:
                    dsPropType = (short)CalcOption.e_DSVARS.DSVARS_SURF;
                    break;
            }

            return dsPropType;
        }

        /// <summary>
        /// sysList holds [short[]{count}, short[] ids, string[] names]. The name is matched without
        /// regard to case, the last matching id is returned, and -1 means no match.
        /// </summary>
        short getIndexFromSysName(ArrayList sysList, string sysType)
        {
            short listCnt = -1;
            short count = ((short[])(sysList[0]))[0];
            short[] indexArr = (short[])(sysList[1]);
            string[] listArr = (string[])(sysList[2]);
            for (int i = 0; i < count; i++)
            {
                if (listArr[i].ToUpper() == sysType.ToUpper())
                {
                    listCnt = indexArr[i];
                }
            }
            return listCnt;
        }

        /// <summary>
        /// Shared by both radio buttons and empty; the import mode is read from dirCheck.Checked
        /// when the import starts.
        /// </summary>
        private void checkedChanged(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Only sets the flag; processDirImport stops before the next file, not during the current
        /// one.
        /// </summary>
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            cancelStatus = true;
        }

        /// <summary>
        /// Keeps the static names in step with the box, for example "C:\a\b.inp" gives the base
        /// "C:\a\b". Text without a dot is used unchanged as both.
        /// </summary>
        private void fileNameBox_TextChanged(object sender, System.EventArgs e)
        {
            inputFile = fileNameBox.Text;
            inputFileNoExt = inputFile;
            if (inputFile.LastIndexOf('.') != -1)
            {
                inputFileNoExt = inputFile.Substring(0, inputFile.LastIndexOf('.'));
            }
        }

        /// <summary>
        /// Lets a caller open the dialog and have the import start as soon as it is first shown.
        /// </summary>
        private void P2InpImport_Activate(object sender, System.EventArgs e)
        {
            Refresh();
            if (firstActivate)
            {
                firstActivate = false;
                importButton_Click(this, new System.EventArgs());
            }
        }

        private void closeButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Maps parameter positions from the file to positions in datav. The map is the identity
        /// unless the class is EOS with model SRKM, PRM or SRKS and 8 parameters, or SRKP or PRP
        /// with 6. For 8 parameters, keys 0–7 map to 0,4,1,5,2,6,3,7; for 6 parameters, keys 0–5
        /// map to 0,3,1,4,2,5.
        /// </summary>
        private Hashtable MapPROIIParamIndexes(int rgCaseId, int calcOptId)
        {
            CalcOption prCO = CalcOption.ReadServerData(rgCaseId, calcOptId);

            int totalParams = 0;
            if (prCO.RegClass.Equals("PROPERTY") || (prCO.RegClass.Equals("ALPHA")))
            {
                int noBinPrs;
                int noBinParms;
                bool isTpdepproperty;
                Hashtable a;
                Hashtable b;

                totalParams = prCO.GetRegParams(out noBinPrs, out noBinParms, out isTpdepproperty, out a, out b).Count;
            }
            else
            {
                totalParams = prCO.GetRegParams().Count;
            }

            Hashtable ht = new Hashtable();
            bool mapNeeded = false;
            if (prCO.RegClass.Equals("EOS"))
            {
                switch (prCO.ModelType)
                {
                    case "SRKM":
                    case "PRM":
                    case "SRKS":
                        if (totalParams == 8)
                        {
                            mapNeeded = true;
                            ht.Add(0, 0);
                            ht.Add(1, 4);
                            ht.Add(2, 1);
                            ht.Add(3, 5);
                            ht.Add(4, 2);
                            ht.Add(5, 6);
                            ht.Add(6, 3);
                            ht.Add(7, 7);
                        }
                        break;
                    case "SRKP":
                    case "PRP":
                        if (totalParams == 6)
                        {
                            mapNeeded = true;
                            ht.Add(0, 0);
                            ht.Add(1, 3);
                            ht.Add(2, 1);
                            ht.Add(3, 4);
                            ht.Add(4, 2);
                            ht.Add(5, 5);
                        }
                        break;
                    default:
                        break;
                }
            }
            if (!mapNeeded)
            {
                for (int i = 0; i < totalParams; i++)
                {
                    ht.Add(i, i);
                }
            }

            return ht;
        }

        /// <summary>
        /// Returns true when any variable of the full list is missing from the trimmed list. For
        /// example, [P,T,X,Y] against [P,X,Y] gives true, which makes the caller write the trimmed
        /// setup.
        /// </summary>
        bool IsIsoCondFound(short[] dsVarsNew, short[] dsVars)
        {
            bool retVal = false;

            for (int inc = 0; inc < dsVars.Length; inc++)
            {
                bool found = false;

                for (int inc1 = 0; inc1 < dsVarsNew.Length; inc1++)
                {
                    if (dsVarsNew[inc1] == dsVars[inc])
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
    }
}
