/*
 * Dialog that asks for a name for a new or renamed regress tree item, such as a case, data set,
 * calc option or scenario. The caller sets RegressTree, RegressCase, Mode and TITLETEXT before
 * showing it. On load in NEW mode it scans the tree and suggests the next free name; in RENAME
 * mode it shows the selected node's text. OK checks the name for duplicates, reserved names and
 * length. It then leaves the name in dbName with DialogResult.OK.
 */
namespace RegressCtlLib
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using TDMAccess;
	
	public class NewDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Base keywords for suggested names: nodeNameBuilder appends "~" and a number, e.g.
		/// "Case~1".
		/// </summary>
		public const String NewRegressCase = "Case";
		public const String NewDataSet = "DataSet";
		public const String NewCalcOption = "CalcOpt";
		public const String NewScenario = "Scenario";
		/// <summary>
		/// Held as an int in the mode field, which defaults to 0, so NEW applies unless Mode is set
		/// to RENAME.
		/// </summary>
		public enum MODE
		{
			NEW = 0,
			RENAME =1,
		};
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.TextBox tb_Name;
		/// <summary>
		/// Holds the accepted name after OK and is cleared to an empty string by Cancel.
		/// </summary>
		public string dbName;
		/// <summary>
		/// Write-only; the value must be a TreeView or the cast throws. Both Load and OK read the
		/// tree, so set it before showing the dialog.
		/// </summary>
		public object RegressTree
		{
			set
			{
				regressTree = (TreeView)value;
			}
		}
		/// <summary>
		/// Text of the case node that parseRegTree searches for the Data Sets, Calc Options or
		/// Scenarios group.
		/// </summary>
		public object RegressCase
		{
			set
			{
				parentCase = (string)value;
			}
		}
		public object Mode
		{
			set
			{
				mode = (int)value;
			}	
		}
		private System.Windows.Forms.TreeView regressTree;
		private string parentCase;
		private int mode;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// NewDlg_Load searches this title for the group name to choose which kind of name to
		/// suggest, so it must be set before the form loads.
		/// </summary>
		public string TITLETEXT
		{
			set
			{
				Text = value.ToString();
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewDlg));
			this.tb_Name = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tb_Name
			// 
			this.tb_Name.Location = new System.Drawing.Point(88, 24);
			this.tb_Name.Name = "tb_Name";
			this.tb_Name.Size = new System.Drawing.Size(120, 20);
			this.tb_Name.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name";
			// 
			// btn_OK
			// 
			this.btn_OK.Location = new System.Drawing.Point(32, 56);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(56, 24);
			this.btn_OK.TabIndex = 2;
			this.btn_OK.Text = "OK";
			this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(144, 56);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(64, 24);
			this.btn_Cancel.TabIndex = 3;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click_1);
			// 
			// NewDlg
			// 
			this.AcceptButton = this.btn_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(240, 109);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tb_Name);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Databank Name";
			this.Load += new System.EventHandler(this.NewDlg_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		/// <summary>
		/// In RENAME mode the new name must differ from every sibling. The selected node is itself
		/// in that collection, so keeping its current name counts as a duplicate.
		/// </summary>
		private void btn_OK_Click(object sender, System.EventArgs e)
		{
			if (mode == (int)MODE.RENAME)
			{
				TreeNode selectedNode = regressTree.SelectedNode;
				if(selectedNode is RegressNode)
				{
					RegressNode node = (RegressNode) selectedNode;
					TreeNodeCollection nodes = null;
					// Case nodes are compared with all children of the first root node; other
					// nodes are compared with their parent's children.
					if(node.NodeType == (int)RegressNode.TYPE.RG_CASE)
						nodes = regressTree.Nodes[0].Nodes;  // Regress case nodes
					else
						nodes = selectedNode.Parent.Nodes;
					foreach (TreeNode childNode in nodes)
					{
						if(childNode.Text.Equals(tb_Name.Text))
						{
							System.Windows.Forms.MessageBox.Show(this,node.ToString() + " " + tb_Name.Text + " already exists.\n" +
								"Please Specify a different name.\n","Cannot rename " + node.ToString(),System.Windows.Forms.MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
							return;
						}
					}
				}
			}

			// Checks run in order: empty, one of three reserved group names, then more than 20
			// characters. Only a name passing all three is accepted.
			if(tb_Name.Text == null || tb_Name.Text.Equals(""))
				System.Windows.Forms.MessageBox.Show(this,"Invalid Name = \"" + tb_Name.Text + "\" .Specify a vaild name",
					"Invalid " + this.Text + " Name",System.Windows.Forms.MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			else if (tb_Name.Text.Equals("Regress Cases") || tb_Name.Text.Equals("PreDef CalcOptions") ||
				tb_Name.Text.Equals("Components"))
				System.Windows.Forms.MessageBox.Show(this,"\"" + tb_Name.Text + "\" is a Key Regress Tree Element Name, please specify a different name",
					"Invalid " + this.Text + " Name",System.Windows.Forms.MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			else if (tb_Name.Text.Length > 20)
			{
			System.Windows.Forms.MessageBox.Show(this,"Error in adding Case : " + tb_Name.Text + ", name too long.\n\n" +
				"Case should be less than 20 characters.","New Case Name too long",
				System.Windows.Forms.MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}
			else 
			{		
				dbName = tb_Name.Text;
				this.DialogResult = DialogResult.OK;
				this.Dispose();
			}
		}

		/// <summary>
		/// The button also carries DialogResult.Cancel; this handler additionally clears dbName.
		/// </summary>
		private void btn_Cancel_Click_1(object sender, System.EventArgs e)
		{
			dbName = "";
			this.DialogResult = DialogResult.Cancel;
			this.Dispose();
		}
		/// <summary>
		/// For a case, the name is built from the case nodes under the first root. For the other
		/// types it is built from the matching group under the case named parentCase. If no such
		/// case or group exists, it returns null.
		/// </summary>
		private string parseRegTree(RegressNode.TYPE nodeType)
		{
			string name = null;
			RegressNode node = null;
			int type = (int) nodeType;
			string nodeKeyName = null;
			string newNodeKeyWord = null;

			switch (type)
			{
				case (int)RegressNode.TYPE.RG_CASE:
					name = nodeNameBuilder(regressTree.Nodes[0],NewRegressCase) ; // Regress case nodes
					break;						
				case (int)RegressNode.TYPE.RG_DATA:
					nodeKeyName = "Data Sets";
					newNodeKeyWord = NewDataSet;
					break;
				case (int)RegressNode.TYPE.RG_CALC:
					nodeKeyName = "Calc Options";
					newNodeKeyWord = NewCalcOption;
					break;
				case (int)RegressNode.TYPE.RG_SCEN:
					nodeKeyName = "Scenarios";
					newNodeKeyWord = NewScenario;
					break;
			}
			
			// For RG_CASE nodeKeyName is null, so no group matches and the case name built above
			// is kept.
			foreach (TreeNode caseNode in regressTree.Nodes[0].Nodes)
			{
				if(caseNode is RegressNode)
				{
					node = (RegressNode) caseNode;
					if(node.NodeType == (int)RegressNode.TYPE.RG_CASE)
					{
						if(node.Text.Equals(parentCase))
						{
							foreach (TreeNode regressNode in node.Nodes)
							{	
								if(regressNode.Text.Equals(nodeKeyName))
								{
									name = nodeNameBuilder(regressNode,newNodeKeyWord);
									break;
								}
							}
						}
					}
				}
			}
			return name;
		}
		/// <summary>
		/// Finds the highest used "~n" suffix among children containing newKeyWord and returns the
		/// next one. Example: children "Case~1", "Case~3" give 2 then 4, so "Case~4". A child
		/// "Case" alone gives "Case~2", and no matches gives "Case~1".
		/// </summary>
		private string nodeNameBuilder(TreeNode node,string newKeyWord)
		{
			string name = newKeyWord;
			int caseNumber = 0;
			foreach(TreeNode chldnode in node.Nodes)
			{	
				if(chldnode is RegressNode)
				{
					RegressNode rn = (RegressNode) chldnode;
					// A bare keyword, or keyword plus "~", counts as the first item and reserves
					// number 2 unless a higher number was already seen.
					if(rn.Text.Equals(newKeyWord)) // handle 1st child differently
					{
						if (caseNumber == 0)
							caseNumber = 2;
					}
					else if(rn.Text.Equals(newKeyWord + "~")) // handle 1st child differently
					{
						if (caseNumber == 0)
							caseNumber = 2;
					}		
					else if(rn.Text.IndexOf(newKeyWord) != -1)
					{
						if(rn.Text.IndexOf("~") != -1)
						{
							string caseNum = rn.Text.Substring(rn.Text.IndexOf("~")+1);
							int num;
							// Only numeric suffixes at or above the current candidate raise it;
							// text such as "Case~a" is ignored.
							if (Int32.TryParse(caseNum, out num) && num >= caseNumber)
							{
								caseNumber = num;
								caseNumber++;
							}
						}
					}
				}
			}// for each childNode
			if (caseNumber > 0)
				name = name + "~" + caseNumber.ToString();
			else
				name = name + "~" + (1).ToString();
			return name;
		}

		/// <summary>
		/// Fills the text box once the form loads, using the title to pick the node type in NEW
		/// mode.
		/// </summary>
		private void NewDlg_Load(object sender, System.EventArgs e)
		{
			if (mode == (int)MODE.NEW)
			{
				if (Text.IndexOf("Regress Cases") != -1)
					tb_Name.Text = parseRegTree(RegressNode.TYPE.RG_CASE);						
				else if (Text.IndexOf("Data Sets") != -1)
					tb_Name.Text = parseRegTree(RegressNode.TYPE.RG_DATA);		
				else if (Text.IndexOf("Calc Options") != -1)
					tb_Name.Text = parseRegTree(RegressNode.TYPE.RG_CALC);		
				else if (Text.IndexOf("Scenarios") != -1)
					tb_Name.Text = parseRegTree(RegressNode.TYPE.RG_SCEN);		
			}
			else if (mode == (int)MODE.RENAME)
				(this.tb_Name).Text = regressTree.SelectedNode.Text;
		}
	}
}
