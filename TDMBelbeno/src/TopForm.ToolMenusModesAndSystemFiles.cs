/*
 * Handles the top-level form's menu commands and mode setup. File import runs a file dialog whose
 * FileOK handler feeds a P2InpImport dialog. A checkbox form picks the data-validation slates.
 * comboBox1 is filled with bank types from runConfig and from the unary, Kij and group radio
 * buttons: SetUpModeChanges reads runConfig.Mode and DBTypes into bankTypeList and hands it to
 * PopulateBankTypeListForGUI, and SwitchMode does similar work from a mode-switch event. Tree
 * helpers classify the selected or dropped node, briefly moving the current node through
 * setCurrentNode. The rest probes registry keys, gathers structure databanks from each library
 * that opens, and rewrites the system configuration XML from the library files in the system
 * library folder.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;

using TDMCtlLib;
using TDMAccess;
using RegressCtlLib;

using Microsoft.Win32;
using System.Security.Principal;
using System.Security;

namespace TDMBelbeno
{
	public partial class TopForm : System.Windows.Forms.Form
	{
      /// <summary>
      /// Wow64 registry view values.
      /// </summary>
      public enum RegStructure
      {
          /// <summary>
          /// Combined with exactly one of the two WOW64 flags in GetRegKey64 to form the access
          /// mask passed to RegOpenKeyEx.
          /// </summary>
          QueryValue = 1, // KEY_QUERY_VALUE
          WOW64_32Key = (1 << 9), // KEY_WOW64_32KEY
          WOW64_64Key = (1 << 8)  // KEY_WOW64_64KEY
      }

      /// <summary>
      /// Wow64 Registry type, 32 and 64 hives.
      /// </summary>
      public static class RegHive
      {
          /// <summary>
          /// Passed as inHive to GetRegKey32 or GetRegKey64.
          /// </summary>
          public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
          public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
      }

      private enum ACCESS_MODE
      {
          READONLY = 0,
          WRITE = 1
      }

      // ---------------------- Support for TDM menu ------------------------------
      public enum NODETYPE
      {
			   NONE = -1, // Selection not on a treeview node
	       ROOT = 0, // The Registered Libraries node
	       LIB = 1,   // A local library or the System Library
	       DBANK = 2  // A databank within a library
      }

      /// <summary>
      /// The dialog is modal, so the refresh below runs only after the user closes it.
      /// </summary>
      private void menuUOMSlate_Click(System.Object sender, System.EventArgs e)
      {
          UomSlateForm d = new UomSlateForm();
          d.ShowDialog(this);
          if (! isRegressMode) // Else this must be done by the regress slate function
              tdmMainForm2.updateCheckedItemsData();
      }

      /// <summary>
      /// Import runs in two stages. The file dialog's FileOK handler belongs to the import dialog
      /// and sets validInput. Only when that handler accepts a file does the import dialog itself
      /// open, prefilled with the chosen path.
      /// </summary>
      private void rgInpImport_Click(System.Object sender, System.EventArgs e)
      {
          //get Pro/II File path
          P2InpImport dlgFileImport = new P2InpImport(regressTopCtl);
          // Cleared before the file dialog opens, so cancelling or closing it leaves false and the
          // method returns at the check after ShowDialog.
          dlgFileImport.validInput = false;

          //Set up the file dialog
          TDMFileDlg fd = new TDMFileDlg();
          fd.isFileNameCheckRequired = true;
          fd.FileOK += new CancelEventHandler(dlgFileImport.fd_FileOK);
          fd.Filter = "Input files (*.inp)|*.inp|PRO/II files (*.prz)|*.prz|All files (*.*)|*.*";
          fd.FileName = "*.inp";
          fd.FilterIndex = 0;
          fd.AcceptDir = true;
          fd.Title = "Select the keyword input/prz file to import";
          // The initial folder is the import dialog's own path box if it has text, else the last
          // path remembered by P2InpImport, else the user application folder.
          if (!(dlgFileImport.fileNameBox.Text == ""))
          {
              fd.InitialDirectory = dlgFileImport.fileNameBox.Text;
          }
          else
          {
              if (P2InpImport.lastOpenPath != null)
              {
                  fd.InitialDirectory = P2InpImport.lastOpenPath;
              }
              else
              {
                  String UserAppDataPath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
                  fd.InitialDirectory = UserAppDataPath;
              }
          }

          fd.StartPosition = FormStartPosition.Manual;
          // Places the dialog 700 pixels left of and above the form's bottom-right corner, clamped
          // at 0. For example, a form with Right 500 gives Left -200, which becomes 0.
          fd.Left = this.Right - 700;
          fd.Top = this.Bottom - 700;
          if (fd.Left < 0)
              fd.Left = 0;
          if (fd.Top < 0)
              fd.Top = 0;
          fd.ShowDialog();

          if (dlgFileImport.validInput == false)
              return;

          //Show the file import dialog
          dlgFileImport.StartPosition = FormStartPosition.Manual;
          // The import dialog is offset 350 pixels from the same corner, without clamping.
          dlgFileImport.Location = new Point(this.Right - 350, this.Bottom - 350);
          dlgFileImport.fileNameBox.Text = fd.FileName;

          // A name that still contains the wildcard is treated as a directory import. The text
          // before the first asterisk is kept, so C:\inputs\*.inp becomes C:\inputs\.
          if ((fd.FileName.IndexOf("*") != -1))
          {
              dlgFileImport.importTypLabel.Text = "Importing Directory:";
              dlgFileImport.dirCheck.Checked = true;
              dlgFileImport.fileNameBox.Text = fd.FileName.Substring(0, fd.FileName.IndexOf("*"));
          }
          else
          {
              dlgFileImport.importTypLabel.Text = "Importing File:";
          }
          dlgFileImport.firstActivate = true;
          dlgFileImport.ShowDialog();

      }

       /// <summary>
       /// Follows the same two-stage flow as rgInpImport_Click. It differs in that it marks the
       /// import dialog with IsNonLibCard and does not set isFileNameCheckRequired on the file
       /// dialog.
       /// </summary>
       private void NonLibCardUtil_Click(System.Object sender, System.EventArgs e)
        {
            //get Pro/II File path
            P2InpImport dlgFileImport = new P2InpImport(regressTopCtl);
            dlgFileImport.validInput = false;
            dlgFileImport.IsNonLibCard = true;

            //Set up the file dialog
            TDMFileDlg fd = new TDMFileDlg();
            fd.FileOK += new CancelEventHandler(dlgFileImport.fd_FileOK);
            fd.Filter = "Input files (*.inp)|*.inp|PRO/II files (*.prz)|*.prz|All files (*.*)|*.*";
            fd.FileName = "*.inp";
            fd.FilterIndex = 0;
            fd.AcceptDir = true;
            fd.Title = "Select the keyword input/prz file to import";
            if (!(dlgFileImport.fileNameBox.Text == ""))
            {
                fd.InitialDirectory = dlgFileImport.fileNameBox.Text;
            }
            else
            {
                if (P2InpImport.lastOpenPath != null)
                {
                    fd.InitialDirectory = P2InpImport.lastOpenPath;
                }
                else
                {
                    String UserAppDataPath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH;
                    fd.InitialDirectory = UserAppDataPath;
                }
            }

            fd.StartPosition = FormStartPosition.Manual;
            fd.Left = this.Right - 700;
            fd.Top = this.Bottom - 700;
            if (fd.Left < 0)
                fd.Left = 0;
            if (fd.Top < 0)
                fd.Top = 0;
            fd.ShowDialog();

            if (dlgFileImport.validInput == false)
                return;

            //Show the file import dialog
            dlgFileImport.StartPosition = FormStartPosition.Manual;
            dlgFileImport.Location = new Point(this.Right - 350, this.Bottom - 350);
            dlgFileImport.fileNameBox.Text = fd.FileName;

            if ((fd.FileName.IndexOf("*") != -1))
            {
                dlgFileImport.importTypLabel.Text = "Importing Directory:";
                dlgFileImport.dirCheck.Checked = true;
                dlgFileImport.fileNameBox.Text = fd.FileName.Substring(0, fd.FileName.IndexOf("*"));
            }
            else
            {
                dlgFileImport.importTypLabel.Text = "Importing File:";
            }
            dlgFileImport.firstActivate = true;
            dlgFileImport.ShowDialog();

        }

      // Reference librraries are dipprfiles and registered libraries created fro INPUT or Section 3
      private bool isReferenceLibrary(params TreeNode[] tmpTreenode)
      {
          // Only whether any argument is passed matters. With none, DropNode is tested; with one
          // or more, toolTipNode is tested instead.
          TreeNode tmpNode;
          if (tmpTreenode == null || tmpTreenode.Length == 0)
              tmpNode = DropNode;
          else
              tmpNode = toolTipNode;

          // setCurrentNode loads currentNodeData for the tested node. The finally block puts it
          // back on DropNode on every return path, including exceptions.
          try
          {
              setCurrentNode(tmpNode);
              // A node counts as a reference library when it is the Reference Libraries node or a
              // direct child of it. Otherwise the loaded node data's IsDipprFile flag decides, and
              // a null node or missing data gives false.
              if (tmpNode != null && (tmpNode.Text.Equals("Reference Libraries") ||
                  (tmpNode.Parent != null && tmpNode.Parent.Text.Equals("Reference Libraries"))))
              {
                  return true;
              }
              else
              {
                  if (tmpNode != null && currentNodeData != null)
                  {
                      return currentNodeData.IsDipprFile;
                  }
                  return false;
              }
          }
          finally
          {
              setCurrentNode(DropNode);
          }
      }
      private void LoadFamilyNames()
      {
          tdmMainForm2.LoadFamilyNames();
      }

      /// <summary>
      /// Builds a modal form with one checkbox per method slate, prechecked from
      /// RequiredProperties.SELECTED. On OK the checked slate names replace that selection, the
      /// required properties are rebuilt and the main form refreshes its checks and checked items.
      /// </summary>
      private void menuDatValid_Click(Object sender, System.EventArgs e)
      {
          Form rsform = new Form();
          Label text = new Label();
          text.Text = "Check all the slates to be used for data validation";
          text.Location = new Point(20, shiftLocation);
          text.Width = 150;
          text.Height = 40;
          rsform.Controls.Add(text);
          
          int newY = 50;
          ArrayList mtdlist = MethodSlates.getSlateIDs();
          ArrayList selectedMtdlist = RequiredProperties.SELECTED;
          // Without any slates there is nothing to choose, so the form is never shown.
          if (mtdlist == null)
          {
              System.Windows.Forms.MessageBox.Show("No slates are set, only basic validation is available.\nNo selection is available or necessary", "No Slates Set", MessageBoxButtons.OK);
              return;
          }
          // Checkboxes go two per row: even indices at x=20 and odd ones at x=100. newY advances
          // by TOOLTIP_SWITCH_TIME only after an odd index, so five slates fill three rows and
          // newY ends at 50 plus twice that step.
          for (int ind = 0; ind < mtdlist.Count; ind++)
          {
              CheckBox currentMtd = new CheckBox();
              if (ind % 2 == 0)
              {
                  currentMtd.Location = new Point(20, newY);
              }
              else
              {
                  currentMtd.Location = new Point(100, newY);
                  newY = newY + TOOLTIP_SWITCH_TIME;
              }
              currentMtd.Width = 80;
              currentMtd.Height = 20;
              currentMtd.Checked = false;
              if (selectedMtdlist != null)
              {
                  // ArrayList.IndexOf compares with Equals, so a slate is prechecked only if an
                  // equal value is already in the stored selection.
                  if (!(selectedMtdlist.IndexOf(mtdlist[ind]) == -1))
                  {
                      currentMtd.Checked = true;
                  }
              }
              currentMtd.Text = mtdlist[ind].ToString();
              rsform.Controls.Add(currentMtd);
          }
          Button ok = new Button();
          ok.Text = "OK";
          ok.DialogResult = DialogResult.OK;
          ok.Location = new Point(20, newY + 40);
          Button cancel = new Button();
          cancel.Text = "Cancel";
          cancel.DialogResult = DialogResult.Cancel;
          cancel.Location = new Point(100, newY + 40);
          rsform.Controls.Add(ok);
          rsform.Controls.Add(cancel);
          rsform.Width = 200;
          // The height follows the last row so that the OK and Cancel buttons, placed 40 pixels
          // below newY, stay inside the form.
          rsform.Height = 130 + newY;
          rsform.ResumeLayout(false);
          rsform.Text = "Data Validation";
          rsform.StartPosition = FormStartPosition.Manual;
          rsform.Location = new Point(this.Left + 100, this.Top + 100);
          
          rsform.ShowDialog();
          if (rsform.DialogResult == DialogResult.OK)
          {
              ArrayList selectedValues = new ArrayList();
              // The result is read back from the form's controls. Only CheckBox controls count,
              // and their Text, the slate ID's string form, is what gets stored.
              for (int j = 0; j < rsform.Controls.Count; j++)
              {
                  Control fromCheck = rsform.Controls[j];
                  if (fromCheck.GetType() == typeof(CheckBox))
                  {
                      if (((CheckBox)fromCheck).Checked)
                          selectedValues.Add(fromCheck.Text);
                  }
              }
              // The new list is stored before setupRequired and the main-form checks run, so
              // anything they read from SELECTED sees the user's choice.
              RequiredProperties.SELECTED = selectedValues;
              RequiredProperties.setupRequired();
              tdmMainForm2.checkRequiredTdepProps();
              tdmMainForm2.updateCheckedItemsData();
          }
          // A form shown with ShowDialog is not disposed when it closes, so it is disposed here on
          // both the OK and the cancel path.
          rsform.Dispose();
      }

      // Called when data file is loaded so that a databank is selected in order to display binary data.
      private void SelectLibTreeFirstNode()
      {
          // Simulates a left click on the first root node. forceMouseDownEvent is true only for
          // the duration of the direct treeView1_MouseDown call, and the GUI options are reset
          // before that call.
          if (treeView1.Nodes.Count > 0)
          {
              forceMouseDownEvent = true;
              treeView1.SelectedNode = treeView1.Nodes[0];
              // The node's top-left bounds become the click point, so the simulated click lands on
              // that node.
              System.Drawing.Point point = new System.Drawing.Point(treeView1.SelectedNode.Bounds.X, treeView1.SelectedNode.Bounds.Y);

              ResetGUIOptions();

              treeView1_MouseDown(treeView1, new System.Windows.Forms.MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 1));

              forceMouseDownEvent = false;
          }
      }

      /// <summary>
      /// Checks whether the currently selected tree node is a data bank.
      /// </summary>
      private bool isDataBankNodeSelected()
      {
          // The node must have a parent that is not the Registered Libraries node, and must not
          // itself be that node. isReferenceLibrary is called without arguments, so it tests
          // DropNode rather than SelectedNode.
          if ((treeView1.SelectedNode != null) && (!treeView1.SelectedNode.Text.Equals("Registered Libraries"))
              && (treeView1.SelectedNode.Parent != null) && !treeView1.SelectedNode.Parent.Text.Equals("Registered Libraries")
              && !isReferenceLibrary())
          {
              return true;
          }
          else
              return false;
      }
      /// <summary>
      /// Returns true only when the user answers Yes.
      /// </summary>
      private bool ConfirmExitDlg()
      {
          DialogResult result;
          result = MessageBox.Show("Are you sure you want to exit?", "Exit Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
          return (result == DialogResult.Yes);
      }

    
    /// <summary>
    /// Fills comboBox1 with bank types for the checked radio button. The master list for the chosen
    /// category is read, and tmpBankList acts as the allowed set; a copy of the master list is used
    /// instead when tmpBankList is null or empty.
    /// </summary>
    private void PopulateBankTypeListForGUI(System.Collections.ArrayList tmpBankList )
    
      {
          // With neither Kij nor group contribution checked, the category stays pure component,
          // which is the unary case.
          e_BankCategory bankCat = e_BankCategory.pureComponent;
          if (KijButton.Checked)
              bankCat = e_BankCategory.kij;
          else if (GroupContributionButton.Checked)
              bankCat = e_BankCategory.group;

          ArrayList masterBankList = LMDataAccess.getMasterDataBankTypes(bankCat);
          comboBox1.Items.Clear();

          // If no tmpBanklist is available, use the master data bank types as per the bank category.
          ArrayList copyBankTypesMTXml;
          // The allowed set is always a shallow copy, either of the master list or of the caller's
          // list.
          if (tmpBankList == null || tmpBankList.Count == 0)
          {
              copyBankTypesMTXml = new ArrayList();
              copyBankTypesMTXml = (ArrayList)masterBankList.Clone();
          }
          else
              copyBankTypesMTXml = (ArrayList)tmpBankList.Clone();

          // If group contribution button is selected, list all bank types except GRPDESC.
          if (GroupContributionButton.Checked)
          {
              // In group mode every master type is listed except GRPDESC, and the allowed set is
              // not consulted.
              ArrayList grpBankList = new ArrayList();
              grpBankList.Add("GRPDESC");
              foreach (String bankType in masterBankList)
              {
                  if (!grpBankList.Contains(bankType))
                      comboBox1.Items.Add(bankType);
              }
          }
              // If unary button or binary combo is selected, load all unary bank types. Else if it is AZEO, add AZEO
              // Else if, it is HENRY, add HENRY.
          else if (unaryButton.Checked || binaryCombo.Text.ToUpper().Equals("KIJ"))
          {
              // For runConfig.Mode 3, UpdateTempBankTypes adds the allowed list itself. For any
              // other mode, allowed master types are filtered to drop those starting with AZEO or
              // HENRY, and are added upper-cased.
              if (runConfig.Mode != 3)
              {
                  foreach (string bankType in masterBankList)
                  {
                      if (!bankType.ToUpper().StartsWith("AZEO") &&
                          !bankType.ToUpper().StartsWith("HENRY"))
                      {
                          // Contains compares the upper-cased master name, so an allowed entry
                          // matches only in upper case. For example, a master type Nrtl is listed
                          // only if the allowed list holds NRTL.
                          if (copyBankTypesMTXml.Contains(bankType.ToUpper()))
                              comboBox1.Items.Add(bankType.ToUpper());

                          // UNIQUACLL is also listed in its master spelling when the allowed list
                          // names it UNIQLL.
                          if (bankType.ToUpper().Equals("UNIQUACLL"))
                          {
                              if (copyBankTypesMTXml.Contains("UNIQLL"))
                              {
                                  comboBox1.Items.Add(bankType);
                              }
                          }
                      }
                  }
              }
              else
              {
                  foreach (String bankType in masterBankList)
                  {
                      // Each allowed master type triggers UpdateTempBankTypes, which adds every
                      // allowed entry not yet in the combo. When the entries are already upper
                      // case, the first match fills the combo and later matches add nothing.
                      if (copyBankTypesMTXml.Contains(bankType))
                      {
                          UpdateTempBankTypes(copyBankTypesMTXml, bankType);
                      }
                      
                     if (bankType.ToUpper().Equals("UNIQUACLL"))
                      {
                          if (copyBankTypesMTXml.Contains("UNIQLL"))
                          {
                              comboBox1.Items.Add(bankType);
                          }
                      }
                  }

              }
          }
          else if (binaryCombo.Text.ToUpper().StartsWith("AZEO"))
          {
              // For AZEO or HENRY binary selections the combo holds just that single fixed entry,
              // whatever the allowed list contains.
              comboBox1.Items.Add("AZEO"); // Display AZEO only
          }
          else if (binaryCombo.Text.ToUpper().StartsWith("HENRY"))
          {
              comboBox1.Items.Add("HENRY"); // Display Henry only
          }

          //Options are generated now set the selection
          if (comboBox1.Items.Count > 0)
          {
              // In unary mode the text is forced to PURECOMP whether or not it is among the items.
              // Other modes show the first item.
              comboBox1.Select(0, 0);
              if (unaryButton.Checked)
              {
                  comboBox1.Text = "PURECOMP";
              }
              else
              {
                  comboBox1.Text = comboBox1.Items[0].ToString();
              }
          }
      }

      /// <summary>
      /// Adds each list entry that comboBox1 does not already contain, upper-cased, in list order.
      /// </summary>
      private void UpdateTempBankTypes(ArrayList copyBankTypesMTXml, String strTemp)
      {
          int iCount = copyBankTypesMTXml.Count;
          string strGenerate = "";

          for (int j = 0; j < iCount; j++)
          {
              strGenerate = copyBankTypesMTXml[j].ToString();
              if (!comboBox1.Items.Contains(strGenerate))
              {
                  comboBox1.Items.Add(strGenerate.ToUpper());
              }
          }
      }

      //Check for Pure Component type of data bank.
      private bool isPureCompDataBank(String strDBType)
      {
          // A case-insensitive prefix test, so "Pure Components (user)" and "purecomp2" both
          // count. A null argument throws at ToUpper.
          if (strDBType.ToUpper().StartsWith("PURE COMPONENTS") ||
              strDBType.ToUpper().StartsWith("PURECOMP"))
          {
              return true;
          }
          else
              return false;
      }

      //In Command, copy, paste. etc. operations, need to check if components are selected in list view.
      private bool IsComponentsSelectedInListView()
      {
          // Returns true only when this form's focused control is the main form control, that
          // control's own focused control is listView1, and the list has a selection. Focus
          // anywhere else, such as the tree, gives false even when list items are selected.
          bool isCompSelected = false;
          Control tdmMainFormfocus = this.ActiveControl;
          if (tdmMainFormfocus != null)
          {
              if (tdmMainFormfocus is TDMMainForm)
              {
                  Control ctl = tdmMainForm2.ActiveControl;
                  if (ctl != null && ctl == tdmMainForm2.listView1)
                  {
                      if (tdmMainForm2.listView1.SelectedItems.Count > 0)
                      {
                          isCompSelected = true;
                      }
                  }
              }
          }
          return isCompSelected;
      }

      /// <summary>
      /// Classifies by depth below a node titled Registered Libraries: a direct child is a library
      /// and a grandchild is a databank. At most one flag is set, and a null, root-level or deeper
      /// node leaves both false.
      /// </summary>
      private void GetLibDatabankSelectionFlags(TreeNode prevSelect, out bool libSelected, out bool databankSelected)
      {
          libSelected = false;
          databankSelected = false;
          if (prevSelect != null && prevSelect.Parent != null)
          {
              if (prevSelect.Parent.Text.Equals("Registered Libraries"))
                  libSelected = true;
              else
              {
                  if (prevSelect.Parent.Parent != null && prevSelect.Parent.Parent.Text.Equals("Registered Libraries"))
                  {
                      databankSelected = true;
                  }
              }
          }
      }

      /// <summary>
      /// Picks the radio button from the bank types: PURECOMP or ALPHA selects unary, anything else
      /// selects Kij. Only the last entry in the list decides. With an empty list radiobut stays
      /// null and nothing further is done.
      /// </summary>
      private void SwitchMode(object sender, ModeSwitchArgs e)
      {
          int i = 0;
          int totalCount = e.DatabankTypeList.Count;
          StringBuilder datbnk;
          String datbnkToAdd = "";
          string selectThisDBType = "";
          int index;
          System.Windows.Forms.RadioButton radiobut = null;
          // The mode-select menu handler runs first, with the mode-switch args passed as its event
          // args.
          menuSelectMode_Click(menuSelectMode, e);
          for (i = 0; i < totalCount; i++)
          {
              datbnk = new StringBuilder(e.DatabankTypeList[i].ToString());
              switch (datbnk.ToString())
              {
                  case "PURECOMP":
                  case "ALPHA":
                      radiobut = unaryButton;
                      break;
                  default:
                      radiobut = KijButton;
                      break;
              }
          }
          if (radiobut == null)
              return;
          if (!radiobut.Visible)
              radiobut.Visible = true;
          if (!radiobut.Enabled)
              radiobut.Enabled = true;
          // Unchecking before checking makes Checked actually change, so its change notification
          // fires even when the button was already selected.
          if (radiobut.Checked)
              radiobut.Checked = false;
          radiobut.Checked = true;

          // If the selection did not stick, it is forced again while forceRadioButtonSelection is
          // raised, and the combo is emptied before the types are added back below.
          if (!radiobut.Checked)
          {
              forceRadioButtonSelection = true;
              radiobut.Checked = true;
              radiobut.Enabled = true;

              comboBox1.Items.Clear();
              forceRadioButtonSelection = false;
          }

          regrBut.Enabled = true;
          menuSelectMode.Enabled = true;

          for (i = 0; i < totalCount; i++)
          {
              datbnk = new StringBuilder(e.DatabankTypeList[i].ToString());
              // SRK and PR get an O appended before lookup, so SRK becomes SRKO; other names are
              // used unchanged. A name missing from comboBox1 is added, and the first list entry
              // is remembered for selection.
              if ((datbnk.ToString().Equals("SRK")) || (datbnk.ToString().Equals("PR")))
              {
                  datbnk.Append("O");
              }
              datbnkToAdd = datbnk.ToString();
              index = comboBox1.Items.IndexOf(datbnkToAdd);
              if (index < 0)
                  index = comboBox1.Items.Add(datbnkToAdd);
              if (i == 0)
                  selectThisDBType = datbnkToAdd;
          }
          if (radiobut == unaryButton)
              label1.Text = "Unary Type :";
          else
              label1.Text = "      Method :";

          // Selects the remembered first entry. If it is not found, the first combo item is
          // selected, and an empty combo leaves the selection unchanged.
          index = comboBox1.Items.IndexOf(selectThisDBType);
          if (index > -1)
              comboBox1.SelectedIndex = index;
          else
          {
              if (comboBox1.Items.Count > 0)
                  comboBox1.SelectedIndex = 0;
          }

          if (comboBox1.Items.Count > 0)
              comboBox1.Enabled = true;
      }

      private void menuViewAllFeatures_Click(object sender, System.EventArgs e)
      {
          // Only an enabled item is toggled. A checked item means the full context with no
          // bank-type restriction.
          if (((System.Windows.Forms.MenuItem)sender).Enabled)
          {
              ((System.Windows.Forms.MenuItem)sender).Checked = !(((System.Windows.Forms.MenuItem)sender).Checked);
              // Tag must be an object array holding the context at index 0 and a string array of
              // bank types at index 1. Index 0 is read even when the item becomes checked.
              object[] confObjArray = (object[])((System.Windows.Forms.MenuItem)sender).Tag;
              if (((System.Windows.Forms.MenuItem)sender).Checked)
              {
                  runConfig.DBTypes = null;
                  runConfig.Context = "Full";
                  bankTypeList = null;
              }
              else
              {
                  runConfig.DBTypes = (string[])confObjArray[1];
                  runConfig.Context = confObjArray[0].ToString();
              }
              // Rebuilds the mode widgets from runConfig after the context change.
              SetUpModeChanges();
              if (!isRegressMode)
              {
                  // Outside regress mode, a Tag context of REGRESS in any casing also switches the
                  // display by calling the mode-select handler. The menu text is set before that
                  // call.
                  if (confObjArray[0].ToString().ToUpper().Equals("REGRESS")) // Regress mode
                  {
                      menuSelectMode.Text = "Change to Regress Mode";
                      // Change the display mode
                      menuSelectMode_Click(menuSelectMode, null);
                  }
              }

          }
      }
      /// <summary>
      /// Makes all mode widgets visible and enabled, then narrows them by runConfig.Mode. The local
      /// Kij flag records whether a binary choice remains, and the closing lines hide binaryCombo
      /// and check unaryButton when it does not.
      /// </summary>
      private void SetUpModeChanges()
      {
          string[] dataBank;
          bool Kij = true; ;

          comboBox1.Enabled = true;
          KijButton.Enabled = true;
          binaryCombo.Enabled = true;
          unaryButton.Enabled = true;

          comboBox1.Visible = true;
          KijButton.Visible = true;
          binaryCombo.Visible = true;
          unaryButton.Visible = true;

          switch ((RunMode)runConfig.Mode)
          {

              // LIB shows the configured bank types in a disabled combo, with the first one
              // selected and Kij hidden. DBTypes must hold at least one entry, since Items[0] is
              // read.
              case RunMode.LIB: // LIB
                      setMTGUICompInfo();
                      bankTypeList = new ArrayList();
                      dataBank = runConfig.DBTypes;
                      for (int j = 0; j < dataBank.Length; j++)
                      {
                          bankTypeList.Add(dataBank[j]);
                      }
                      comboBox1.Items.Clear();
                      foreach (String bankType in bankTypeList)
                          comboBox1.Items.Add(bankType);

                      KijButton.Visible = false; ;
                      Kij = false;
                      comboBox1.Text = comboBox1.Items[0].ToString();
                      comboBox1.Enabled = false;
                      break;


              // METHOD starts with Kij checked and lets PopulateBankTypeListForGUI filter the
              // configured types, with dBankType set to the first of them. If nothing survives the
              // filter, it falls back to unary and disables Kij.
              case RunMode.METHOD: // METHOD
                      setMTGUICompInfo();
                      bankTypeList = new ArrayList();
                      dataBank = runConfig.DBTypes;
                      for (int j = 0; j < dataBank.Length; j++)
                      {
                          bankTypeList.Add(dataBank[j]);
                      }
                      dBankType = runConfig.DBTypes[0];
                      if (!KijButton.Visible)
                          KijButton.Visible = true;
                      Kij = true;
                      KijButton.Checked = true;
                      binaryCombo.Visible = false;
                      PopulateBankTypeListForGUI(bankTypeList);
                      if (KijButton.Checked)
                          tdmMainForm2.showBinaryBut(true,false);
                      if (comboBox1.Items.Count == 0)  // Only unary , enable unary, disable KIj
                      {
                          unaryButton.Checked = true;
                          KijButton.Enabled = false;
                          Kij = false;
                          tdmMainForm2.showBinaryBut(false,false);
                      }
                      break;

              // In LOCALLIB, any configured type containing PURECOMP makes the library unary, and
              // dBankType takes the last such type. The other types go into bankTypeList, and the
              // Kij setup used by METHOD runs only when no type is pure component.
              case RunMode.LOCALLIB:// Only "LOCALLIB" see whether its unary or binary
                      setMTGUICompInfo();
                      bool isKij = true;
                      bankTypeList = new ArrayList();
                      dataBank = runConfig.DBTypes;
                      if (dataBank == null || dataBank.Length == 0) // show the local library, no unary or binary buttom
                      {
                          tdmMainForm2.MTGUICOMPS.UNARY = true;
                          comboBox1.Enabled = false;
                      }
                      else
                      {
                          for (int j = 0; j < dataBank.Length; j++)
                          {
                              // Spaces are removed first, so "PURE COMP" also matches. The match
                              // is case-sensitive, so "purecomp" does not.
                              if (!dataBank[j].Replace(" ", "").IndexOf("PURECOMP").Equals(-1))
                              {
                                  isKij = false;
                                  dBankType = dataBank[j];
                                  comboBox1.Enabled = false;
                                  tdmMainForm2.MTGUICOMPS.UNARY = true;
                              }
                              else
                              {
                                  bankTypeList.Add(dataBank[j]);
                              }
                          }
                          if (isKij)
                          {

                              if (!KijButton.Visible)
                                  KijButton.Visible = true;
                              Kij = true;
                              KijButton.Checked = true;
                              binaryCombo.Visible = false;
                              PopulateBankTypeListForGUI(bankTypeList);
                              if (KijButton.Checked)
                                  tdmMainForm2.showBinaryBut(true,false);
                              if (comboBox1.Items.Count == 0)  // Only unary , enable unary, disable KIj
                              {
                                  unaryButton.Checked = true;
                                  KijButton.Enabled = false;
                                  Kij = false;
                                  tdmMainForm2.showBinaryBut(false,false);
                              }
                          }
                      }
                      break;

              // FULL passes null, so the master list for the checked category becomes the allowed
              // set.
              case RunMode.FULL:
                      PopulateBankTypeListForGUI(null);
                      break;
              case RunMode.REGRESS:
                      break;
              // An invalid mode is reported and the form closes.
              case RunMode.NONE:
                     MessageBox.Show("Integrated version of TDM called with mode NONE\nValid modes are: FULL, LIB, METHOD or LOCALLIB.\nPlease contact ZaldeLin-BRAVONOR Support", "Invalid TDM Mode",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                     Close();
                     break;
          }
          // After the switch, bankTypeList is replaced by the full master list for mode 1, and for
          // mode 4 when no types are configured. This overwrites what the cases built.
          if ((runConfig.Mode == 4) &&
              (runConfig.DBTypes == null || runConfig.DBTypes.Length == 0))
          {
              bankTypeList = LMDataAccess.getMasterDataBankTypes();
          }
          else if (runConfig.Mode == 1)
          {
              bankTypeList = LMDataAccess.getMasterDataBankTypes();
          }
          // Mode 5 disables both the regression button and mode selection.
          regrBut.Enabled =!( runConfig.Mode == 5);
          menuSelectMode.Enabled = !(runConfig.Mode == 5);

          // When no binary choice remains, binaryCombo is hidden and unaryButton is left checked.
          if (unaryButton.Checked || !Kij)
              binaryCombo.Visible = false;
          if (!Kij && !unaryButton.Checked)
              unaryButton.Checked = true;
      }
      #region Hardware locks
      /// <summary>
      /// Opens a 64-bit or 32-bit registry key and returns the result code of the open call.
      /// The registry key handle is closed even if an error occurs.
      /// </summary>
      /// <param name="inHive"></param>
      /// <param name="inKeyName"></param>
      /// <param name="inPropertyName"></param>
      /// <returns></returns>
      private static int GetRegKey64(UIntPtr inHive, String inKeyName, string inPropertyName)
      {
          return GetRegKey64(inHive, inKeyName, RegStructure.WOW64_64Key, inPropertyName);
      }

      private static int GetRegKey32(UIntPtr inHive, String inKeyName, string inPropertyName)
      {
          return GetRegKey64(inHive, inKeyName, RegStructure.WOW64_32Key, inPropertyName);
      }


      /// <summary>
      /// Opens with query-value access plus the chosen WOW64 view flag and returns RegOpenKeyEx's
      /// status, where 0 means success. inPropertyName is never read, so the call only tests
      /// whether the key can be opened.
      /// </summary>
      private static int GetRegKey64(UIntPtr inHive, String inKeyName, RegStructure in32or64key, string inPropertyName)
      {
          int hRegistryHandle = 0;
          try
          {
              uint result = RegOpenKeyEx(inHive, inKeyName, 0, (int)RegStructure.QueryValue | (int)in32or64key, out hRegistryHandle);
              return (int)result;
          }
          finally
          {
              // A zero handle means no key was opened, so there is nothing to close.
              if (hRegistryHandle != 0)
                  RegCloseKey(hRegistryHandle);
          }
      }


      #endregion

      /// <summary>
      /// Fills the structure filter combo with the distinct STRUCT databank names of every library
      /// that opens. All is appended and selected afterwards, so it is present even when no library
      /// opens.
      /// </summary>
      public void populateBaseBanks()
      {
          LibraryInfo libInfo = LibraryInfo.GetInstance();
          LibraryNode[] nodeArray = libInfo.GetAllLibraries();

          comboBoxStructFilter.Items.Clear();
          LibraryNode thisNodeData = null;
          LMDataAccess libObj = LMDataAccess.instance();
          string[] bankList = null;
          int size = 0;

          int libSize = nodeArray.Length;
          bool isSuccess = true;
          for (int i = 0; i < libSize; i++)
          {
              thisNodeData = nodeArray[i];
              isSuccess = false;
              // A library with UserAccess 2 and an empty password is not opened at all. An open
              // that throws also just skips that library.
              if (thisNodeData.UserAccess != 2 || thisNodeData.Password.Length > 0)
              {
                  try
                  {
                      LMDataAccess.tryOpenLibFile(thisNodeData.Path, thisNodeData.Password, thisNodeData.UserAccess, 0);
                      isSuccess = true;
                  }
                  catch (System.Exception)
                  {
                      isSuccess = false;
                  }
              }

              if (isSuccess)
              {
                  libObj = LMDataAccess.instance();
                  // Collect the structure data banks of this library.

                  bankList = libObj.getDataBanks("STRUCT", thisNodeData.Path, "", 0);
                  size = bankList.Length;
                  for (int j = 0; j < size; j++)
                  {
                      // A name found in several libraries appears once.
                      if (!(comboBoxStructFilter.Items.Contains(bankList[j])))
                      {
                          comboBoxStructFilter.Items.Add(bankList[j]);
                      }
                  }
                  // Each library is closed before the next one is opened.
                  libObj.closeFile();
              }
          }
          comboBoxStructFilter.Items.Add("All");
          comboBoxStructFilter.SelectedItem = "All";
      }


      /// <summary>
      /// If the configuration files CFG don't exist in the User's AppData\Roaming location
      /// it is created. The system configuration file is then rewritten with the System
      /// Library and every other system library found in the system library folder.
      /// </summary>
      private void CreateSystemCfgFile()
      {
          // In compatible mode the file is lib.cfg under the old root; otherwise it is
          // SystemCfg.xml in the system config folder. Either way it is rewritten below in the XML
          // list format.
          if (fileAccessObj.CompatibleMode())
          {
              this.sysCfgFile = fileAccessObj.getInstance().GetOldTDMRoot() + "\\lib\\System\\lib.cfg";
          }
          else
          {
              this.sysCfgFile = fileAccessObj.getInstance().GetSystemConfigFilesFolderPath() + "\\"
                  + "SystemCfg.xml";
          }

          string folderPath = fileAccessObj.getInstance().GetSystemConfigFilesFolderPath();
          string systemLibName = "System.lb1";
          // Path.Combine restarts at the last rooted argument, so an absolute system library
          // folder path replaces TDMBinDir.
          string sysLibFilePath = Path.Combine(
                  TDMInstallInfo.GetInstance().TDMBinDir,
                  fileAccessObj.getInstance().GetSystemLibraryFolderPath(),
                  systemLibName);

            // Runs before the write below, and the file it checks is then overwritten by doc.Save.
            fileAccessObj.getInstance().CheckAndCreateCFG(folderPath, sysCfgFile);

            // Built as text, with SecurityElement.Escape turning &, <, >, quotes and apostrophes
            // into entities so that names and paths keep the XML well formed. The System entry is
            // always first and is the only one marked primary.
            string xmlFile = $"<?xml version='1.0' encoding='utf-8'?>" +
                $"<ArrayOfLibCfg xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema'> " +
                $"<LibCfg><Name>System</Name>" +
                $"<Location>{SecurityElement.Escape(sysLibFilePath)}</Location>" +
                $"<Type>System</Type><IsPrimary>true</IsPrimary>" +
                $"</LibCfg>";

            // Takes every .lb1 file in the system library folder except those whose name ends in
            // system.lb1, compared without case. So a file such as MySystem.lb1 is left out too.
            var libFiles = Directory.EnumerateFiles(
                    fileAccessObj.getInstance().GetSystemLibraryFolderPath(), "*.lb1")
                .Where(s => !s.ToLower().EndsWith(systemLibName.ToLower()));

            foreach (string libPath in libFiles)
            {
                try
                {
                    // Each file is opened only to read its library type. Files of type 11, 111 or
                    // 211 are listed, named by their file name without extension.
                    LMDataAccess.tryOpenLibFile(libPath, "", 0, 0);
                    long type = LMDataAccess._instance.GetLibraryType();

                    switch (type)
                    {
                        case 11L:
                        case 111L:
                        case 211L:
                           xmlFile = $"{xmlFile}" +
                           $"<LibCfg><Name>{SecurityElement.Escape(Path.GetFileNameWithoutExtension(libPath))}</Name>" +
                           $"<Location>{SecurityElement.Escape(libPath)}</Location>" +
                           $"<Type>System</Type><IsPrimary>false</IsPrimary>" +
                           $"</LibCfg>";
                           break;

                        default:
                           break;
                    }
                }
                catch (Exception ex)
                {
                    // A file that fails to open or read is written to the console and left out of
                    // the list.
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                   // Runs for every file. The null-conditional call skips it when no instance
                   // exists.
                   LMDataAccess._instance?.releaseLib();
                }
            }

            xmlFile = $"{xmlFile}</ArrayOfLibCfg>";

            // Parsing before saving means malformed content throws instead of being written. Save
            // replaces any existing file.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlFile);
            doc.Save(sysCfgFile);
      }

      /// <summary>
      /// Creates the support files of the given library file.
      /// </summary>
      private void CreateSupportFiles(string sourceFile)
      {
          // Nothing is created when no library object comes back for the file.
          LMDataAccess libObj = LMDataAccess.instance(sourceFile, 0);
          if (libObj != null)
          {
              libObj.CreateSupportFiles();
          }
      }
	}
}
