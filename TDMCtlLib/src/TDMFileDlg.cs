namespace TDMCtlLib
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A class use to open/save files.
    /// </summary>
    public class TDMFileDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.ComboBox drvBox;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Label rootDirLabel;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Button okButton;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.TextBox selectedBox;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.ComboBox filterCombo;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.ListView listView1;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.ColumnHeader Files;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox2;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox1;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.TreeView dirTree;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.GroupBox driveGrpBox;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Label driveLabel;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Button upLevel;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Button newFolder;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Button cancelButton;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.Button goButton;

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string curDrv = "C:";

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string rootDir = "\\";

        /// <summary>
        /// The path separators taken: Windows' and this machine's ('/', whose root drive is "/").
        /// </summary>
        private static readonly char[] separators = { '\\', '/' };

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private TDMAccess.FileAccess fileObj = new TDMAccess.FileAccess();

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private System.Drawing.Point listViewLoc = new Point(0,0);

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string winTitle = "TDM File Dialog";

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string fileName = "";

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string initialDir = "";

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string filter = "";

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string defaultExt = "";

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private int filterIndex = -1;

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private bool isFilePathValid = false;

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private bool inProcessPath = false;

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private string mode = "Open";

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private bool overWritePrompt = false;

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private bool acceptDir = false;

        /// <summary>
        /// checks whether file is present if it is not the the filter index is incremented and file name is built with new extension
        /// </summary>
        private bool m_isFileNameCheckRequired = false;

        /// <summary>
        /// member variable to track load initial Directory. valid only for File Open Dialog
        /// </summary>
        private bool m_ForceLoadInitialDir = false;

        /// <summary>
        /// member variable to track shared user library
        /// </summary>
        private bool m_SharedUserLib = false;

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        private static string lastOpenPath;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private System.Windows.Forms.CheckBox chkBoxSharedUserLib;

        /// <summary>
        /// Designer Variable declaration
        /// </summary>
        private ImageViewer imageViewerSharedUserLib;

        /// <summary>
        /// Member Variable declaration
        /// </summary>
        public bool FilePathValid { get { return isFilePathValid; } }

        /// <summary>
        /// Get or sets the accept directory path property.
        /// </summary>
        public bool AcceptDir
        {
            set { acceptDir = value; }
        }


        /// <summary>
        /// Gets or sets the Mode of Save or Open for the dialog
        /// </summary>
        public String MODE
        {
            set { mode = value; }
        }


        /// <summary>
        /// Gets or sets the overWritePrompt property of the dialog
        /// </summary>
        public bool OverWritePrompt
        {
            set { overWritePrompt = value; }
        }


        /// <summary>
        /// Gets or sets the FilterIndex property of the File Dialog
        /// </summary>
        public int FilterIndex
        {
            get { return filterIndex; }
            set { filterIndex = value; }
        }


        /// <summary>
        /// Gets or sets the DefaultExt property of the file dialog
        /// </summary>
        public String DefaultExt
        {
            set { defaultExt = value; }
        }

        /// <summary>
        /// Gets or sets the title property of the file dialog
        /// </summary>
        public String Title
        {
            set { winTitle = value; }
        }


        /// <summary>
        /// Gets or sets the accessor for filename check flag
        /// </summary>
        public bool isFileNameCheckRequired
        {
            get { return m_isFileNameCheckRequired; }
            set { m_isFileNameCheckRequired = value; }
        }

        /// <summary>
        /// Gets or sets the FileName property of the File Dialog
        /// </summary>
        public String FileName
        {
            // The getter changes the stored name itself: when the name does not end with "." +
            // defaultExt it appends it, for example "C:\\a\\b" with "lb1" becomes "C:\\a\\b.lb1".
            // With an empty defaultExt, a name that does not end in "." gains a trailing ".".
            get 
            {
                // append extension only if it is not already appended.
                if (!fileName.ToUpper().EndsWith("." + defaultExt.ToUpper()))
                {
                    fileName = fileName + "." + defaultExt;
                }
                return fileName; 
            }
            set { fileName = value; }
        }

        /// <summary>
        /// records required behavior as to forceload initial directory. 
        /// </summary>
        public bool ForceLoadInitialDir
        {
            set
            {
                m_ForceLoadInitialDir = value;
            }
        }

        /// <summary>
        /// Gets or sets the initialDir property of the file dialog
        /// </summary>
        public String InitialDirectory
        {
            set
            {
                // The first value ever given, or any value given while ForceLoadInitialDir is
                // true, becomes the shared last path; otherwise the dialog opens at the last path
                // that was accepted.
                if (lastOpenPath == null || m_ForceLoadInitialDir) 
                    lastOpenPath = value;
                initialDir = lastOpenPath; 
            }
        }

        /// <summary>
        /// Get the last open directory
        /// </summary>
        /// <returns>The path of the last opened directory</returns>
        public static string GetLastOpenDirPath()
        {
            return lastOpenPath;
        }


        /// <summary>
        /// Gets or sets the filter property of the file dialog
        /// </summary>
        public String Filter
        {
            set { filter = value; }
        }

        public bool SharedUserLibrary
        {
            get { return m_SharedUserLib; }
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public TDMFileDlg()
        {
            InitializeComponent();
            // Get the list of logical drives
            string[] drvList = fileObj.getInstance().getLogicalDrives();

            drvBox.Items.Clear();
            foreach (string item in drvList)
                drvBox.Items.Add(item);

            // This raises drvBox_SelectedIndexChanged, which builds the tree for the first drive;
            // an empty drive list throws here.
            drvBox.SelectedIndex = 0;

            driveLabel.Text = "On:" + TDMAccess.RemoteChannel.getInstance().SERVER;

            if (filterCombo.SelectedItem == null) filterCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// FileOK event
        /// </summary>
        public event CancelEventHandler FileOK;

        /// <summary>
        /// Raise Event on Close
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFileOK(CancelEventArgs e)
        {
            if (FileOK != null)
            {
                FileOK(this, e);
            }
        }

        /// <summary>
        /// Unhide the shared User library Controls
        /// </summary>
        public void UnhideSharedUserControls()
        {
            chkBoxSharedUserLib.Visible = true;
            imageViewerSharedUserLib.Visible = true;
        }

        /// <summary>
        /// Clean up the component
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TDMFileDlg));
            this.drvBox = new System.Windows.Forms.ComboBox();
            this.rootDirLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.selectedBox = new System.Windows.Forms.TextBox();
            this.filterCombo = new System.Windows.Forms.ComboBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.Files = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dirTree = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.driveGrpBox = new System.Windows.Forms.GroupBox();
            this.driveLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.upLevel = new System.Windows.Forms.Button();
            this.newFolder = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.goButton = new System.Windows.Forms.Button();
            this.chkBoxSharedUserLib = new System.Windows.Forms.CheckBox();
            this.imageViewerSharedUserLib = new ImageViewer();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.driveGrpBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // drvBox
            // 
            this.drvBox.Location = new System.Drawing.Point(16, 16);
            this.drvBox.Name = "drvBox";
            this.drvBox.Size = new System.Drawing.Size(72, 21);
            this.drvBox.TabIndex = 2;
            this.drvBox.SelectedIndexChanged += new System.EventHandler(this.drvBox_SelectedIndexChanged);
            // 
            // rootDirLabel
            // 
            this.rootDirLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.rootDirLabel.Location = new System.Drawing.Point(8, 464);
            this.rootDirLabel.Name = "rootDirLabel";
            this.rootDirLabel.Size = new System.Drawing.Size(400, 23);
            this.rootDirLabel.TabIndex = 3;
            this.rootDirLabel.Visible = false;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(488, 440);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // selectedBox
            // 
            this.selectedBox.Location = new System.Drawing.Point(96, 440);
            this.selectedBox.Name = "selectedBox";
            this.selectedBox.Size = new System.Drawing.Size(352, 20);
            this.selectedBox.TabIndex = 7;
            this.selectedBox.Text = "";
            this.selectedBox.TextChanged += new System.EventHandler(this.selectedBox_TextChanged);
            this.selectedBox.Validated += new System.EventHandler(this.selectedBox_Validated);
            // 
            // filterCombo
            // 
            this.filterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.filterCombo.Items.AddRange(new object[] {
																												 "Lib files (*.lb1)",
																												 "All files (*.*)"});
            this.filterCombo.Location = new System.Drawing.Point(96, 466);
            this.filterCombo.Name = "filterCombo";
            this.filterCombo.Size = new System.Drawing.Size(376, 21);
            this.filterCombo.TabIndex = 8;
            this.filterCombo.SelectedValueChanged += new System.EventHandler(this.filterCombo_SelectedValueChanged);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																																	 this.Files});
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.LabelEdit = true;
            this.listView1.LargeImageList = this.imageList1;
            this.listView1.Location = new System.Drawing.Point(16, 40);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(240, 320);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.StateImageList = this.imageList1;
            this.listView1.TabIndex = 9;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView1_AfterLabelEdit);
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.listView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseMove);
            this.listView1.MouseHover += new System.EventHandler(this.listView1_MouseHover);
            this.listView1.Click += new System.EventHandler(this.listView1_Click);
            // 
            // Files
            // 
            this.Files.Text = "Files";
            this.Files.Width = 200;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dirTree);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(8, 56);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(280, 376);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Directories";
            // 
            // dirTree
            // 
            this.dirTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.dirTree.Location = new System.Drawing.Point(16, 24);
            this.dirTree.Name = "dirTree";
            this.dirTree.Size = new System.Drawing.Size(248, 336);
            this.dirTree.TabIndex = 12;
            this.dirTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.dirTree_AfterSelect);
            this.dirTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.dirTree_AfterExpand);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBox1);
            this.groupBox2.Controls.Add(this.listView1);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(296, 56);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(264, 376);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Files";
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(8, 16);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(168, 24);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "Show Directories";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // driveGrpBox
            // 
            this.driveGrpBox.Controls.Add(this.driveLabel);
            this.driveGrpBox.Location = new System.Drawing.Point(8, 0);
            this.driveGrpBox.Name = "driveGrpBox";
            this.driveGrpBox.Size = new System.Drawing.Size(280, 48);
            this.driveGrpBox.TabIndex = 12;
            this.driveGrpBox.TabStop = false;
            // 
            // driveLabel
            // 
            this.driveLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.driveLabel.Location = new System.Drawing.Point(89, 17);
            this.driveLabel.Name = "driveLabel";
            this.driveLabel.Size = new System.Drawing.Size(176, 16);
            this.driveLabel.TabIndex = 0;
            this.driveLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(24, 443);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 16);
            this.label1.TabIndex = 13;
            this.label1.Text = "File Name:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(24, 470);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 16);
            this.label2.TabIndex = 14;
            this.label2.Text = "File Type:";
            // 
            // upLevel
            // 
            this.upLevel.BackColor = System.Drawing.Color.Transparent;
            this.upLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.upLevel.Image = ((System.Drawing.Image)(resources.GetObject("upLevel.Image")));
            this.upLevel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.upLevel.Location = new System.Drawing.Point(304, 8);
            this.upLevel.Name = "upLevel";
            this.upLevel.Size = new System.Drawing.Size(72, 40);
            this.upLevel.TabIndex = 17;
            this.upLevel.Text = "Up";
            this.upLevel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip1.SetToolTip(this.upLevel, "Move up One Level");
            this.upLevel.UseVisualStyleBackColor = false;
            this.upLevel.Click += new System.EventHandler(this.upLevel_Click);
            // 
            // newFolder
            // 
            this.newFolder.BackColor = System.Drawing.Color.Transparent;
            this.newFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.newFolder.Image = ((System.Drawing.Image)(resources.GetObject("newFolder.Image")));
            this.newFolder.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.newFolder.Location = new System.Drawing.Point(400, 8);
            this.newFolder.Name = "newFolder";
            this.newFolder.Size = new System.Drawing.Size(72, 40);
            this.newFolder.TabIndex = 18;
            this.newFolder.Text = "New Folder";
            this.newFolder.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip1.SetToolTip(this.newFolder, "Create New Folder");
            this.newFolder.UseVisualStyleBackColor = false;
            this.newFolder.Click += new System.EventHandler(this.newFolder_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(488, 466);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 19;
            this.cancelButton.Text = "Cancel";
            // 
            // goButton
            // 
            this.goButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.goButton.Location = new System.Drawing.Point(456, 440);
            this.goButton.Name = "goButton";
            this.goButton.Size = new System.Drawing.Size(16, 23);
            this.goButton.TabIndex = 20;
            this.goButton.Text = ">";
            this.goButton.Click += new System.EventHandler(this.goButton_Click);
            // 
            // chkBoxSharedUserLib
            // 
            this.chkBoxSharedUserLib.AutoSize = true;
            this.chkBoxSharedUserLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.chkBoxSharedUserLib.Location = new System.Drawing.Point(27, 496);
            this.chkBoxSharedUserLib.Name = "chkBoxSharedUserLib";
            this.chkBoxSharedUserLib.Size = new System.Drawing.Size(169, 17);
            this.chkBoxSharedUserLib.TabIndex = 21;
            this.chkBoxSharedUserLib.Text = "Register as Shared user library";
            this.chkBoxSharedUserLib.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkBoxSharedUserLib.UseVisualStyleBackColor = true;
            this.chkBoxSharedUserLib.Visible = false;
            // 
            // imageViewerSharedUserLib
            // 
            this.imageViewerSharedUserLib.BackColor = System.Drawing.SystemColors.Control;
            this.imageViewerSharedUserLib.Image = ((System.Drawing.Image)(resources.GetObject("imageViewerSharedUserLib.Image")));
            this.imageViewerSharedUserLib.ImageSizeMode = SizeMode.RatioStretch;
            this.imageViewerSharedUserLib.Location = new System.Drawing.Point(204, 490);
            this.imageViewerSharedUserLib.Name = "imageViewerSharedUserLib";
            this.imageViewerSharedUserLib.Size = new System.Drawing.Size(20, 23);
            this.imageViewerSharedUserLib.TabIndex = 28;
            this.imageViewerSharedUserLib.Visible = false;
            // 
            // TDMFileDlg
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(592, 521);
            this.Controls.Add(this.imageViewerSharedUserLib);
            this.Controls.Add(this.chkBoxSharedUserLib);
            this.Controls.Add(this.goButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.newFolder);
            this.Controls.Add(this.upLevel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.filterCombo);
            this.Controls.Add(this.selectedBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.rootDirLabel);
            this.Controls.Add(this.drvBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.driveGrpBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TDMFileDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "TDMFileDlg";
            this.Activated += new System.EventHandler(this.TDMFileDlg_Activated);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.driveGrpBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion 

        /// <summary>
        /// Event handler for the selection of logical drives.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drvBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(drvBox.SelectedItem == null) drvBox.SelectedItem = drvBox.Items[0];
            curDrv = drvBox.SelectedItem.ToString();
            dirTree.Nodes.Clear();
            dirTree.SelectedNode = null;
            rootDir = "";
            rootDirLabel.Text = "Root Dir:" + rootDir;
            // The root node is always named "."; AfterSelect and processPath treat "." as the
            // drive root and leave it out of rootDir.
            dirTree.Nodes.Add(".");
            dirTree.SelectedNode = dirTree.Nodes[0];
            dirTree.Nodes[0].Expand();
            dirTree.Select();			
        }

        /// <summary>
        /// Event handler for the OK button. This handler verifies the selected filename.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                isFilePathValid = false;

                // See if path is valid
                string fileToCheck = selectedBox.Text.Trim();

                // Check with trailing path separator: either one, as this machine's paths have '/'.
                char [] dirSeparator = separators;

                // 1 check path is valid
                // Get the path only
                string filePath = "";
                int lastIndx = fileToCheck.LastIndexOfAny(dirSeparator);
                // An index of 0 means a separator is the first character, so there is no directory
                // part; pathCheck then stays false and the invalid directory message is shown.
                bool pathCheck = (lastIndx > 0);

                // see if directory is valid.0 means _:\filename.ext
                if (lastIndx > 0)
                {
                    // get path
                    filePath = fileToCheck.Substring(0, lastIndx);

                    // check if valid path.
                    try
                    {
                        TDMAccess.FileAccess fObject = new TDMAccess.FileAccess();
                        pathCheck = fObject.getInstance().DirectoryExists(filePath);
                    }
                    catch (Exception e1)
                    {
                        pathCheck = false;
                        Console.WriteLine(e1.Message);
                    }

                    // In case of save option we change path only on exit.
                    if (mode.ToLower().Trim() == "save")
                    {
                        // check overwrite
                        if (overWritePrompt)
                        {
                            //Prompt for overwrite
                            if (fileObj.getInstance().FileExists(FileName))		
                            {
                                if (DialogResult.No == MessageBox.Show("File: " + FileName + "\nalready exists.OverWrite?", "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                {
                                    // user option for new name.
                                    return;
                                }
                            }
                        }
                    }

                }

                // invalid path
                if (!pathCheck) 
                {
                    MessageBox.Show("Could not locate directory:'" + filePath + "'", "Invalid Directory path", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // separate the path from file name
                pathCheck = (fileToCheck.Length > lastIndx);
                char [] invChars = System.IO.Path.GetInvalidPathChars();

                // split directory path; a root drive of "/" is no segment.
                string [] strItms = FileName.Substring(0, FileName.LastIndexOfAny(dirSeparator)).TrimStart(dirSeparator).Split(dirSeparator);
                                    
                // Note : For UNC path at this pt _:\ does not exist as full path is
                //           used with file name constructed from . in DIR tree. so it is correct this way.
                for (int index =0; index < strItms.Length; ++index)
                {
                    pathCheck = (strItms[index].IndexOfAny(invChars) == -1);
                    if (!(pathCheck))
                    {
                        MessageBox.Show("The directory path :'" + FileName + "' contains invalid characters", "Invalid Directory Path", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                    }

                    // directory chars should not be zero.
                    pathCheck = (strItms[index].Length > 0);
                    if (!(pathCheck))
                    {
                        MessageBox.Show("Please select a valid directory path", "Invalid Directory Path", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                    }
                }

                // cancel update if there is a problem.
                if (pathCheck == false) return;

                // Check if '.' exists then validate file name after removing extension.
                string fileCheck = FileName.Substring(FileName.LastIndexOfAny(dirSeparator)).ToString().Trim();

                // Validate file only if filename has correct UNC syntax.. otherwise it's only directory path
                if (fileCheck.IndexOf("*") == -1 ||
                    !acceptDir
                )
                {

                    fileCheck = fileCheck.TrimStart(dirSeparator);
                    if (fileCheck.Length > 0)
                        fileCheck = fileCheck.Replace("." + defaultExt, "");

                    int fileNameLength = fileCheck.Length;
     
                    if (fileNameLength == 0 || m_isFileNameCheckRequired == true)
                    {
                        // An empty name part, such as a path that ends in a separator, counts as
                        // "not found" straight away and always ends in the invalid file name
                        // message.
                        bool fileCheckFound = (fileNameLength == 0);
                        string defaultExtntn = defaultExt;

                        // Do the check only when the flag is set and the file name is empty.
                        // we want to ensure new name of filename.
                        // if not we only need to check whether the filter matches the extension.
                        // other wise just return. Behavior of openfile dialog for invalid extension 
                        // with missing file name is not to return. Rather change wat is wrong and display.
                        // user can also peek at extension from combo box selection index.
                        if(!(fileCheckFound) && m_isFileNameCheckRequired == true &&
                            !(fileObj.FileExists(fileName))
                        )
                        {
                            for (int index = 0; index < filterCombo.Items.Count; ++index)
                            {
                                string checkFileName = fileName.Replace("." + defaultExtntn,"");
                                // Each filter entry is parsed as in the AfterSelect handler, and
                                // defaultExt is changed on every pass. If no file is found, it is
                                // restored from defaultExtntn below; if one is found, the
                                // extension of that entry is kept.
                                int begIndex = filterCombo.Items[index].ToString().IndexOf(".") + 1;
                                int endIndex = filterCombo.Items[index].ToString().IndexOf(")") - begIndex;
                                string ext1 = filterCombo.Items[index].ToString().Substring(begIndex, endIndex);
                                if(ext1 != "*") defaultExt = ext1;
                                if (checkFileName == null)
                                    checkFileName = "*." + ext1;
                                if (checkFileName == "")
                                    checkFileName = "*." + ext1;

                                // append extension only if it is not already appended.
                                if (!checkFileName.ToUpper().EndsWith("." + defaultExt.ToUpper()))
                                {
                                    checkFileName = checkFileName + "." + defaultExt;
                                }

                                // stop at the first existing file.
                                fileCheckFound = (!(fileObj.FileExists(checkFileName)));
                                if (!fileCheckFound)
                                {
                                    fileName = checkFileName;
                                    break;
                                }
                            }
                        }
                  
                        // give error prompt   
                        // no files found so invalid
                        if (fileCheckFound)
                        {
                            defaultExt = defaultExtntn;
                            MessageBox.Show("Please select a valid file name", "Invalid File name", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                    }
                    else
                    {
                        if (fileCheck.IndexOfAny(invChars) != -1)
                        {
                            MessageBox.Show("The file name:'" + fileCheck +"' contains invalid characters", "Invalid File name", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        //First Check the whole name. If we are checking everything accept only valid file name characters.
                        TDMAccess.FileAccess fileAccess = new TDMAccess.FileAccess();
                        if (fileAccess.IsValidFileNameForMgmtObj(FileName))
                        {

                        }
                        else
                        {
                            MessageBox.Show("The file name:'" + fileCheck + "' or directory path '" + filePath + "'\n contains invalid characters", "Invalid File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                }

                isFilePathValid = true;
                // This static path is shared by every instance of the dialog; the InitialDirectory
                // setter keeps it and ignores new values unless ForceLoadInitialDir is set first.
                lastOpenPath = filePath;

                CancelEventArgs evt = new CancelEventArgs();
                // The checkbox counts only while it is visible, so a box left ticked for a file
                // that is not a shared library is ignored.
                m_SharedUserLib = chkBoxSharedUserLib.Visible && chkBoxSharedUserLib.Checked;
                OnFileOK(evt);

                // If a FileOK handler has been added, time to call the handler
                // in an attempt to validate the filename selected. We only set the
                // DialogResult to OK if the FileOK handler tells us that the filename is 
                // valid, i.e., the FileOK handler did not cancel the form close from occurring.
                if (!evt.Cancel)
                {
                    Close();		
                }
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message, "Error in Selected File");
            }
          
        }

        /// <summary>
        /// Event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_Click(object sender, System.EventArgs e)
        {
            foreach(ListViewItem item in listView1.Items)
              item.BackColor = Color.White;

            // SelectedItems[0] throws when a click selects nothing; the catch-free handler does
            // not guard this.
            if(listView1.SelectedItems[0].ImageIndex == -1)
            {
                listView1.SelectedItems[0].BackColor = Color.LightGray;
                // Items with ImageIndex -1 are files, and folder items use image 0. rootDir has no
                // leading separator after AfterSelect, for example "C:" + "a\\b" + "\\" + "x.lb1".
                selectedBox.Text = curDrv + rootDir.TrimStart(new char[]{'\\'}) + "\\" + listView1.SelectedItems[0].Text;
                fileName = selectedBox.Text;
            }
            dirTree.Select();
            listView1.Select();
      
        }

        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_DoubleClick(object sender, System.EventArgs e)
        {
            isFilePathValid = false;
            if(listView1.SelectedItems[0].ImageIndex != -1)
            {
                dirTree.SelectedNode.Expand();
                for(int i = 0; i < dirTree.SelectedNode.Nodes.Count; i++)
                {
                    // Double-clicking a folder moves the tree to the child with the same text, and
                    // that selection reloads the list through AfterSelect.
                    if(dirTree.SelectedNode.Nodes[i].Text == listView1.SelectedItems[0].Text)
                    {
                        dirTree.SelectedNode =  dirTree.SelectedNode.Nodes[i];
                        dirTree.Select();
                        return;
                    }
                }
                rootDir = rootDir + "\\" + listView1.SelectedItems[0].Text;
            }
            else
            {
                isFilePathValid = true;
                okButton_Click(sender, e);
            }
        }

        private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Event handler for the Direcories check box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            TreeViewEventArgs arg = new TreeViewEventArgs(dirTree.SelectedNode);
            dirTree_AfterSelect(dirTree, arg);
        }

        /// <summary>
        /// Event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dirTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Ignore event if selected node is null 
            if (dirTree.SelectedNode == null) return;

            this.Cursor = Cursors.WaitCursor;
            rootDir = "";
            curDrv = drvBox.SelectedItem.ToString();
            TreeNode treeNode = dirTree.SelectedNode;
            if (treeNode.Text != ".")
                rootDir = treeNode.Text;


            // This walks up to the node under "." and builds the relative path, for example nodes
            // "." > "a" > "b" give rootDir "a\\b".
            for(;treeNode.Parent != null && treeNode.Parent.Text != "."; treeNode = treeNode.Parent)
            {
                rootDir = treeNode.Parent.Text + "\\" + rootDir;
            }
            rootDirLabel.Text = "Root Dir:" + rootDir;
			
            // The children are rebuilt from the server each time a node is selected, so the tree
            // reflects the current folders; the second level is filled in as well so that each
            // child can show an expand mark.
            dirTree.SelectedNode.Nodes.Clear();

            try
            {
                //Add the directories into the directory tree
                DirectoryInfo[] directroyList = fileObj.getInstance().getDirectories(curDrv + rootDir);
				

                foreach(DirectoryInfo dInfo in directroyList)
                {
                    dirTree.SelectedNode.Nodes.Add(dInfo.Name);
                }

                //Expand the tree by one level
                for(int index = 0; index < dirTree.SelectedNode.Nodes.Count; index ++)
                {
                    try
                    {
                        directroyList = fileObj.getInstance().getDirectories(curDrv + rootDir + "\\" + dirTree.SelectedNode.Nodes[index].Text);
                        foreach(DirectoryInfo dInfo in directroyList)
                        {
                            dirTree.SelectedNode.Nodes[index].Nodes.Add(dInfo.Name);
                        }
                    }
                    catch(Exception )
                    {
                        // This entry is added before listView1.Items.Clear runs below, so it is
                        // wiped out before it can be seen.
                        listView1.Items.Add("Directory information not available");
                    }
                }
            }
            catch(Exception )
            {
                listView1.Items.Add("Directory information not available");
            }

            //Add the files with a given set of extensions which are the combo box items. 
            //So that if user wants files with more than one extension we could add more extensions 
            //to the filtercombo

            listView1.Items.Clear();
            // The extension is the text between the first '.' and the first ')' of the combo
            // entry, for example "Lib files (*.lb1)" gives "lb1" and "All files (*.*)" gives "*".
            // An entry with no '.' or no ')' makes Substring throw.
            int begIndex = filterCombo.Text.IndexOf(".") + 1;
            int endIndex = filterCombo.Text.IndexOf(")") - begIndex;
            // The filter test below is a plain lower-case EndsWith on this text, so "lb1" also
            // matches a name such as "xlb1" that has no dot before it.
            string ext = filterCombo.Text.Substring(begIndex,endIndex);

            try
            {
                //The Directories also added to the list view
                DirectoryInfo[] dirList = fileObj.getInstance().getDirectories(curDrv + rootDir);

                foreach(DirectoryInfo dInfo in dirList)
                {
                    if(checkBox1.Checked)
                        listView1.Items.Add(dInfo.Name, 0);
                }

                //The files are added
                FileInfo[] fList = fileObj.getInstance().getFiles(curDrv + rootDir);
				
                foreach(FileInfo fInfo in fList)
                {
                    if(ext != "*")
                    {
                        if(fInfo.Name.ToLower().EndsWith(ext))
                        {
                            ListViewItem item = new ListViewItem();
                            item.Text = fInfo.Name;
                            item.Tag = fInfo.LastWriteTime; //LastWriteTime is last modified date and time
                            listView1.Items.Add(item);
                        }
                    }
                    else
                    {
                        ListViewItem item = new ListViewItem();
                        item.Text = fInfo.Name;
                        item.Tag = fInfo.LastWriteTime; //LastWriteTime is last modified date and time
                        listView1.Items.Add(item);
                    }
                }
            }
            catch(Exception )
            {
                listView1.Items.Add("Files information not available");
            }

            // Set the filebox text to display either the selected directory, or the selected directory with 
            // file spec that will show all files of the requested type.
            // Retain the file name being edited first .
            if (fileName != "")
            {
                string editFileName = fileName.Substring(fileName.LastIndexOfAny(separators) + 1);
                selectedBox.Text = curDrv + rootDir + "\\" + editFileName;
            }
            else
            {
                selectedBox.Text = curDrv + rootDir + "\\*." + ext;
            }

            fileName = selectedBox.Text;
            this.Cursor = Cursors.Default;
        }

        private void dirTree_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            dirTree.SelectedNode = e.Node;
        }

        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void filterCombo_SelectedValueChanged(object sender, System.EventArgs e)
        {
            // filterIndex is stored one above the combo index, and the Activated handler takes
            // one off again, so a value read here and passed back in selects the same entry.
            filterIndex = filterCombo.SelectedIndex + 1;
            int begIndex = filterCombo.Text.IndexOf(".") + 1;
            int endIndex = filterCombo.Text.IndexOf(")") - begIndex;
            string ext = filterCombo.Text.Substring(begIndex ,endIndex);
            if(ext != "*") defaultExt = ext;
            if (fileName == null)
                fileName = "*." + ext;
            if(fileName == "")
                fileName = "*."+ext;
            TreeViewEventArgs arg = new TreeViewEventArgs(dirTree.SelectedNode);
            dirTree_AfterSelect(sender, arg);
        }

        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_MouseHover(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Mouse move event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            listViewLoc.X = e.X;
            listViewLoc.Y = e.Y;
            // Get the item at the cursor position to show its name and last modified time.
            ListViewItem info = listView1.GetItemAt(listViewLoc.X, listViewLoc.Y);
            if(info != null) toolTip1.SetToolTip(listView1, info.Text + ": " + info.Tag?.ToString());
        }

        /// <summary>
        /// Modified
        /// created a new foder and place it at the first place 
        /// need another event handler to create a new directory when the label for the folder is putted.
        /// Event handler to create folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newFolder_Click(object sender, System.EventArgs e)
        {
            int i = 0;
            string newFolder = "New Folder";
            bool found = true;
            // This repeats until no folder item has the candidate name, for example "New Folder",
            // then "New Folder_1", "New Folder_2" and so on. Only folder items count, so a file
            // with the same name is no conflict.
            while(found)
            {
                found = false;
                i = i + 1;
                for(int index = 0; index < listView1.Items.Count; index++)
                {
                    if(listView1.Items[index].Text == newFolder && listView1.Items[index].ImageIndex != -1)
                    {
                        found = true;
                        newFolder = "New Folder_" + i.ToString();
                    }
                }
            }
            listView1.Items.Insert(0, newFolder, 0);
            // The new item stays at index 0 so that AfterLabelEdit can find it there when the edit
            // is cancelled or creation fails.
            listView1.Items[0].BeginEdit();     
        }
		

        /// <summary>
        /// Event handle for moving up one level in the dir tree.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upLevel_Click(object sender, System.EventArgs e)
        {
            //Select the parent of the currently selected node
            if (dirTree.SelectedNode.Parent != null)
                dirTree.SelectedNode = dirTree.SelectedNode.Parent;
            dirTree.Select();
        }


        /// <summary>
        /// Event handler to create directory.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            string newDir;
            // A null Label means the edit was cancelled, so the default name still in item 0 is
            // created.
            if(e.Label == null)
                newDir = listView1.Items[0].Text;
            else
                newDir = e.Label;
            if(!fileObj.getInstance().CreateDirectory(curDrv + rootDir + "\\" + newDir))
            {
                MessageBox.Show("Could not ceate directory: "+newDir, "Directory create failed");
                listView1.Items.RemoveAt(0);
            }
			
            TreeViewEventArgs arg = new TreeViewEventArgs(dirTree.SelectedNode);
            dirTree_AfterSelect(dirTree, arg);
            dirTree.Select();
        }

        /// <summary>
        /// Event Handler for Form Activated event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TDMFileDlg_Activated(object sender, System.EventArgs e)
        {
            // Unregister from Activated event.
            this.Activated -= new System.EventHandler(this.TDMFileDlg_Activated);

            if (winTitle != "")
                this.Text = winTitle;

            // This entry is added unless the list already holds it; when a filter string is given,
            // the list is cleared and rebuilt from it.
            if (!filterCombo.Items.Contains("All files (*.*)"))
                filterCombo.Items.Add("All files (*.*)");

            try
            {
                if (filter != "")
                {
                    filterCombo.Items.Clear();
                    string tmp = filter;
                    // The filter is in "desc|pattern|desc|pattern" form. Only the descriptions are
                    // added, and each step skips the pattern that follows, for example "Lib
                    // (*.lb1)|*.lb1|All (*.*)|*.*" gives two entries. A final description that has
                    // no pattern after it is left out.
                    while (tmp.IndexOf("|") != -1)
                    {
                        int indx = tmp.IndexOf("|");
                        filterCombo.Items.Add(tmp.Substring(0, indx)); //Only Description
                        indx = tmp.IndexOf("|", indx+1);
                        if (indx == -1)
                        {
                            // No more filter item.
                            break;
                        }
                        tmp = tmp.Substring(indx+1);

                    }
                }

                // An out-of-range index throws, and the catch shows both the filter and the index.
                if (filterIndex > 0)
                    filterCombo.SelectedItem = filterCombo.Items[filterIndex - 1];
                else
                    filterCombo.SelectedItem = filterCombo.Items[0];
            }
            catch(Exception )
            {
                MessageBox.Show(this, "Invalid File Names filter: "+filter+"\nOR\nFilter Index: "+filterIndex.ToString());
            }

            selectedBox.Text = fileName;
            if (initialDir.Trim().Length == 0)
            {
                if (lastOpenPath  != null) initialDir = lastOpenPath;
            }
            if (initialDir != "")
            {
                processPath(initialDir);
            }

        }

        /// <summary>
        /// This function makes the structure Directory on the screen to point to the specified location
        /// </summary>
        /// <param name="dirPath">full path</param>
        private void processPath(string dirPath)
        {
            try
            {
                // processPath selects tree nodes, which raises AfterSelect and can call back into
                // this method; the flag makes that nested call return at once. Every early return
                // below must clear the flag again, or later calls would return immediately as
                // well.
                if (inProcessPath) return; //If we are currently running this then we have a recursive call which we don't want to continue.
                inProcessPath = true;
                // The text before the first ':' is taken as the drive name and matched with
                // FindString; a path from the root drive "/" has none, any other path without ':'
                // is ignored.
                int dotIndx = dirPath.IndexOf(":");
                if (dotIndx < 0 && dirPath.IndexOfAny(separators) != 0)
                {
                    inProcessPath = false;
                    return;
                }
                string drv = dirPath.Substring(0, Math.Max(dotIndx, 0));
                string filePath = dirPath.Substring(dotIndx + 1);
                if ((drv != null) && (drv != ""))
                    drvBox.SelectedIndex = drvBox.FindString(drv);

                // This drops everything up to the first separator, the one after the drive, so
                // "C:\\a\\b" gives "a\\b" and "/a/b" "a/b".
                filePath = filePath.Substring(filePath.IndexOfAny(separators) + 1);
                if (filePath.Trim().Length > 0)
                {
                    //We need a '\' at the end to indicate that the whole chunk and only the whole chunk is a directory
                    if (filePath.IndexOfAny(separators) == -1)
                    {
                        // A single folder gets a trailing '\\' so that the loop below treats the
                        // whole text as one directory chunk.
                        filePath += "\\";
                    }
                }

                if (filePath.IndexOfAny(separators) == -1)
                {
                    inProcessPath = false;
                    return;
                }

                string chunk = filePath.Substring(0, filePath.IndexOfAny(separators));
                bool pathFound = false;
                while ((chunk != null) && (chunk != ""))
                {
                    pathFound = false;
                    // Each segment is matched against the children of the current node, without
                    // regard to case. The walk stops at the first segment that is not found, which
                    // leaves a trailing file name such as "x.lb1" unmatched and the parent folder
                    // selected.
                    for (int index = 0; index < dirTree.SelectedNode.Nodes.Count; index++)
                    {
                        if (dirTree.SelectedNode.Nodes[index].Text.ToLower() == chunk.ToLower())
                        {
                            // We have found the item;
                            dirTree.SelectedNode = dirTree.SelectedNode.Nodes[index];
                            dirTree.Select();
                            pathFound = true;
                            break;
                        }
                    }

                    if (!pathFound)
                    {
                        inProcessPath = false;
                        return;
                    }

                    // make sure that it does not look for the same .
                    // avoid infinite loop .
                    int slashIndex = filePath.IndexOfAny(separators);
                    // should not occurif valid path is passed as input. but if user types a file path repeatedly .
                    // infinite loop and memory exceptions.
                    if (slashIndex == -1)
                    {
                        inProcessPath = false;
                        return;
                    }

                    filePath = filePath.Substring(slashIndex + 1);

                    slashIndex = filePath.IndexOfAny(separators);
                    if (slashIndex == -1)
                    {
                        chunk = filePath;
                    }
                    else
                    {
                        chunk = filePath.Substring(0, slashIndex);
                    }

                    // We are still searching
                    dirTree.SelectedNode.Expand();
                }

                inProcessPath = false;
            }
            catch (Exception e)
            {
                inProcessPath = false;
                Console.WriteLine(e.Message);
            }
        }


        private void selectedBox_TextChanged(object sender, System.EventArgs e)
        {
            string fileTyped = selectedBox.Text.Trim();

            //To avoid  \\ problem.
            if (fileTyped.IndexOf(":\\\\") != -1)
            {
                // This folds a doubled separator after the drive, as in "C:\\\\a", into one. The
                // handler is detached first so that setting Text does not raise this event again.
                fileTyped = fileTyped.Replace(":\\\\", ":\\");

                // turn off event recursion
                selectedBox.TextChanged -= new System.EventHandler(this.selectedBox_TextChanged);
                selectedBox.Text = fileTyped;
                selectedBox.TextChanged += new System.EventHandler(this.selectedBox_TextChanged);
            }

            if (fileTyped.Length > 0)
            {
                // A leading separator is taken from the drive root (a root drive of "/" counts as no
                // drive), text with ':' as a full path, and anything else as relative to the current
                // folder.
                if (fileTyped.IndexOfAny(separators) == 0)
                    fileName = (curDrv == "/" ? "" : curDrv) + fileTyped;
                else if (fileTyped.IndexOf(':') != -1)
                    fileName = fileTyped;
                else
                    fileName = curDrv + rootDir + "\\" + fileTyped;

                if (defaultExt != "")
                {
                    // A typed name without a dot gets defaultExt appended to the resolved name.
                    if (fileTyped.IndexOf(".") == -1)
                        fileName = fileName + "." + defaultExt;
                }
            }
            SetSharedUserLibVisible();
        }

        /// <summary>
        /// Event handler for the '>' button that sits next to text box.
        /// The text in the text box is translated into the appropriate tree path.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void goButton_Click(object sender, System.EventArgs e)
        {
            if (dirTree.Nodes.Count > 0)
            {
                // Remove the event registration for the TextChanged to avoid recursion
                // on the event.
                selectedBox.TextChanged -= new System.EventHandler(this.selectedBox_TextChanged);
                string fileTyped = selectedBox.Text;

                // Scroll back to the top of buttons to allow wild card search to occur.
                dirTree.SelectedNode = dirTree.Nodes[0];
                processPath(fileTyped);
                selectedBox.Text = fileTyped;

                // Register event hander one more.
                selectedBox.TextChanged += new System.EventHandler(this.selectedBox_TextChanged);
            }
        }

        /// <summary>
        /// Event handler for the selectBox text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectedBox_Validated(object sender, System.EventArgs e)
        {
            // Leaving the text box moves the tree to the typed path as the '>' button does.
            goButton_Click(goButton, e);
        }

        /// <summary>
        /// Set visibility of 'Register as Shared User Library' Control
        /// </summary>
        private void SetSharedUserLibVisible()
        {
            // This check is tied to the exact window title, so the shared-library option appears
            // only in a dialog shown with that title.
            if (!Text.Equals("Select the library file")) return;

            bool check = false;
            string msg = "";
            try
            {
                string filename = selectedBox.Text;
                if (!selectedBox.Text.ToUpper().EndsWith(".LB1"))
                {
                    filename += ".lb1";
                }

                // A name without ".lb1" is tried with that extension added. Any failure to open
                // leaves check false, which hides the controls.
                TDMAccess.LMDataAccess.tryOpenLibFile(filename, "", 0, 0);
                if (TDMAccess.LMDataAccess.instance().GetLibraryType() == 13)
                {
                    check = true;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }

            SuspendLayout();
            // The controls show only when the feature option is on and the file opened as a
            // library of type 13.
            if (fileObj.getInstance().IsOptionEnabled(TDMAppConfigUtil.FeatureOptionInfo.ShareUserLibrary))
            {
                chkBoxSharedUserLib.Visible = check;
                imageViewerSharedUserLib.Visible = check;
            }
            else
            {
                chkBoxSharedUserLib.Visible = false;
                imageViewerSharedUserLib.Visible = false;
            }
            ResumeLayout(false);
        }
    }
}
