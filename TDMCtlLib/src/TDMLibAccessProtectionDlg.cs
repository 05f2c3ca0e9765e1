/*
 * Dialog for viewing and changing a library's password protection level and password. SetData
 * opens the library read-only to read its current level, then LoadGUIData sets up the form. An
 * unprotected library gets a compact "add protection" layout. A protected one keeps its controls
 * disabled until the current password is typed and Enter is pressed. Radio and text changes call
 * EnableOKCommand to decide whether OK is enabled. OK validates the input, reopens the library for
 * writing, sets the password, updates the library node and its scratch copy, and records whether
 * the level changed; all of these compare against m_pwdFlag, the level read in SetData.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using TDMAccess;

namespace TDMCtlLib {
  // class declaration
  public class TDMLibAccessProtectionDlg : Form {
    // class members
    private const int LIB_PASSWORD_NONE = 0;
    /// <summary>
    /// Protection levels, compared with the flag from GetPasswordDtls and written to the node's
    /// UserAccess; GetPwdFlagForCurrentSelection maps the three radios onto them.
    /// </summary>
    private const int LIB_PASSWORD_MODIFY = 1;
    private const int LIB_PASSWORD_READANDMODIFY = 2;
    /// <summary>
    /// Open modes passed as the last argument of tryOpenLibFile.
    /// </summary>
    private const int LIBFILE_READMODE = 0;
    private const int LIBFILE_WRITEMODE = 1;
    /// <summary>
    /// Compared with the node's WinSecurity when the node's Locked state is recomputed after OK.
    /// </summary>
    private const int UNPROTECTED_LIB = 0;

    private System.Windows.Forms.GroupBox protectionLevelGroupBox;
    private System.Windows.Forms.RadioButton noneProtectionRadio;
    private System.Windows.Forms.RadioButton modifyProtectionRadio;
    private System.Windows.Forms.RadioButton viewProtectionRadio;
    private System.Windows.Forms.GroupBox passwordGroupBox;
    private System.Windows.Forms.Label oldPasswordLabel;
    private System.Windows.Forms.TextBox oldPasswordText;
    private System.Windows.Forms.TextBox confirmPasswordText;
    private System.Windows.Forms.TextBox newPasswordText;
    private System.Windows.Forms.Label newPasswordLabel;
    private System.Windows.Forms.Label confirmPasswordLabel;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button helpButton;
    private System.Windows.Forms.Label hideValuesLabel;

    /// <summary>
    /// Only SetData assigns these two; okButton_Click rewrites the node's UserAccess, Password and
    /// Locked on success.
    /// </summary>
    private TDMAccess.LibraryNode m_currentLibNode = null;
    private string m_scratchLibFilePath = null;
    private bool m_isLibOpenSuccess = false;

    /// <summary>
    /// Level read when the dialog opened; every later decision compares the radio selection against
    /// this baseline, and it is never updated afterwards.
    /// </summary>
    private int m_pwdFlag = 0;
    private String m_password = "";

    /// <summary>
    /// Set only by pressing Enter in the old-password box, and true only if the library opened in
    /// write mode with the typed password.
    /// </summary>
    private bool m_UserProvided_OldPwd_OK = false;
    private bool m_isProtxnLevelChanged = false;
    public bool isProtxnLevelChanged { get { return m_isProtxnLevelChanged; } }

    private System.ComponentModel.IContainer components = null;

    public TDMLibAccessProtectionDlg()
    {
      InitializeComponent();
    }// end of constructor

    /// <summary>
    /// The library is opened with an empty password in read mode to read its current level. Any
    /// exception counts as a failed open. LoadGUIData runs in finally, so the form is always set
    /// up, with both groups disabled on failure or when either argument is null.
    /// </summary>
    public void SetData(TDMAccess.LibraryNode currentLibNode, string scratchLibFilePath)
    {
      m_currentLibNode = currentLibNode;
      m_scratchLibFilePath = scratchLibFilePath;

      try
      {
        if (m_scratchLibFilePath != null && m_currentLibNode != null)
        {
          m_isLibOpenSuccess = TDMAccess.LMDataAccess.tryOpenLibFile(m_currentLibNode.Path, "", m_currentLibNode.Type, LIBFILE_READMODE);
          if (m_isLibOpenSuccess == true)
          {
            LMDataAccess._instance.GetPasswordDtls(out m_pwdFlag, out m_password);
          }
        }
      }
      catch (Exception)
      {
        m_isLibOpenSuccess = false;
      }
      finally
      {
        LoadGUIData();
      }
    }// end of function 

    /// <summary>
    /// Setting a radio's Checked fires protectionRadio_CheckedChanged, which enables the password
    /// group. The call after it must therefore come second so its state wins. A flag other than 0,
    /// 1 or 2 leaves the controls untouched.
    /// </summary>
    private void LoadGUIData()
    {
      if (m_isLibOpenSuccess == true)
      {
        switch (m_pwdFlag)
        {
          case LIB_PASSWORD_NONE:
            this.noneProtectionRadio.Checked = true;
            InitializeGUIForNoProtection();
            break;
          case LIB_PASSWORD_MODIFY:
            this.modifyProtectionRadio.Checked = true;
            EnableGuiCtlsForProtection(true);
            break;
          case LIB_PASSWORD_READANDMODIFY:
            this.viewProtectionRadio.Checked = true;
            EnableGuiCtlsForProtection(true);
            break;
        }
      }
      else
      {
        this.passwordGroupBox.Enabled = false;
        this.protectionLevelGroupBox.Enabled = false;
      }
    }// end of function 
    /// <summary>
    /// Passing true locks the level and new-password controls until the old password is verified;
    /// false unlocks them. The old-password box sits directly on the form, outside both groups, so
    /// it stays usable either way.
    /// </summary>
    private void EnableGuiCtlsForProtection(bool isProtected)
    {
      this.protectionLevelGroupBox.Enabled = !isProtected;
      this.passwordGroupBox.Enabled = !isProtected;
      this.oldPasswordLabel.Enabled = true;
      this.oldPasswordLabel.Enabled = true;

      this.newPasswordLabel.Enabled = !isProtected;
      this.newPasswordText.Enabled = !isProtected;
      
      this.confirmPasswordLabel.Enabled = !isProtected;
      this.confirmPasswordText.Enabled = !isProtected;

      this.hideValuesLabel.Enabled = !isProtected;
    }// end of function 
    private void protectionRadio_CheckedChanged(object sender, EventArgs e)
    {
      this.passwordGroupBox.Enabled = !this.noneProtectionRadio.Checked;
      EnableOKCommand();
    }
    /// <summary>
    /// Validation failure clears both new fields and returns with the dialog open.
    /// </summary>
    private void okButton_Click(object sender, EventArgs e)
    {
      PassWordStringData oldPwd = new PassWordStringData(this.oldPasswordText.Text);
      PassWordStringData newPwd = new PassWordStringData(this.newPasswordText.Text);
      PassWordStringData confirmPwd = new PassWordStringData(this.confirmPasswordText.Text);
      bool isSetPwdOK = false;
      string newPassword = "";
      TdmUtils tdmUtils = new TdmUtils();
      TDMAccess.FileAccess fileUtil = new TDMAccess.FileAccess();

      // validate data
      PassWordStringData[] pwdData = { oldPwd, newPwd, confirmPwd };
      string errMsg;
      if (ValidateData(pwdData, out errMsg) == false)
      {
        MessageBox.Show( errMsg, "Password input error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.newPasswordText.Text = "";
        this.confirmPasswordText.Text = "";
        this.newPasswordText.Focus();
        return;
      }

      // For an unprotected library the node's stored password opens it; otherwise the typed old
      // password does. Exceptions are swallowed, and success is judged only by
      // LMDataAccess._instance below.
      try
      {
        if (m_pwdFlag == LIB_PASSWORD_NONE)
        {
          newPassword = m_currentLibNode.Password;
          LMDataAccess.tryOpenLibFile(m_currentLibNode.Path, newPassword, m_currentLibNode.Type, LIBFILE_WRITEMODE);
        }
        else
        {
          newPassword = oldPwd.password;
          LMDataAccess.tryOpenLibFile(m_currentLibNode.Path, newPassword, m_currentLibNode.Type, LIBFILE_WRITEMODE);
        }
      }
      catch (Exception) { }

      if (LMDataAccess._instance == null)
      {
        MessageBox.Show("Unable to open the library in write mode.", "Library open failed", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // When no branch sets a password, isSetPwdOK stays false and the dialog stays open with no
      // message.
      if (this.noneProtectionRadio.Checked)
      {
        newPassword = "";
        isSetPwdOK = LMDataAccess._instance.setPassword(newPassword, LIB_PASSWORD_NONE); // no protection
      }
      else
      {
        if (m_pwdFlag == LIB_PASSWORD_NONE)
        {
          if (newPwd.IsPwdSame(confirmPwd))
          {
            newPassword = newPwd.password;
            isSetPwdOK = LMDataAccess._instance.setPassword(newPwd.password, (this.modifyProtectionRadio.Checked == true ? LIB_PASSWORD_MODIFY : LIB_PASSWORD_READANDMODIFY));
          }
        }
        else
        {
          if (newPwd.IsPwdSame(confirmPwd))
          {
            newPassword = newPwd.password;
            isSetPwdOK = LMDataAccess._instance.setPassword(newPwd.password, (this.modifyProtectionRadio.Checked == true ? LIB_PASSWORD_MODIFY : LIB_PASSWORD_READANDMODIFY));
          }
          else if (!newPwd.isNonEmpty && !confirmPwd.isNonEmpty)
          {
            isSetPwdOK = LMDataAccess._instance.setPassword(oldPwd.password, (this.modifyProtectionRadio.Checked == true ? LIB_PASSWORD_MODIFY : LIB_PASSWORD_READANDMODIFY));
          }
        }
      }

      if (isSetPwdOK == true)
      {
        // we have selected new protection level so okay to change
        m_currentLibNode.UserAccess = this.GetPwdFlagForCurrentSelection();
        m_currentLibNode.Password = newPassword;
        // The node counts as locked when WinSecurity is 0, or when a level is set but the stored
        // password is empty.
        m_currentLibNode.Locked = (m_currentLibNode.WinSecurity == UNPROTECTED_LIB || (m_currentLibNode.UserAccess != LIB_PASSWORD_NONE && m_currentLibNode.Password.Length == 0));

        // Reopens with the new password. If the scratch file exists, the original is copied over
        // it and the library is opened again.
        LMDataAccess.tryOpenLibFile(m_currentLibNode.Path, newPassword, m_currentLibNode.Type, LIBFILE_WRITEMODE);
        if (fileUtil.FileExists(m_scratchLibFilePath) && LMDataAccess._instance != null)
        {
          tdmUtils.CopyFileFromOrigToTemp(m_currentLibNode, LMDataAccess._instance);
          LMDataAccess.tryOpenLibFile(m_currentLibNode.Path, newPassword, m_currentLibNode.Type, LIBFILE_WRITEMODE);
        }

        this.DialogResult = DialogResult.OK;

        // Runs before Close so isProtxnLevelChanged is ready when the caller reads it after
        // ShowDialog returns.
        CheckProtectionLevelChanged();
        this.Close();
      }
    }// end of function 
    /// <summary>
    /// Choosing no protection always passes. From unprotected, both new fields must be filled,
    /// within ExceedsMaxLength and matching. From protected, two blank fields pass as a level-only
    /// change; otherwise the same rules apply and the new password must also differ from the old
    /// one.
    /// </summary>
    private bool ValidateData(PassWordStringData[] pwdData, out string errMsg)
    {
      bool retVal = true;

      PassWordStringData old = pwdData[0];
      PassWordStringData changed = pwdData[1];
      PassWordStringData confirm = pwdData[2];

      errMsg = "";

      if(this.noneProtectionRadio.Checked == true)
      {
        retVal = true;
      }
      else
      {
        bool bothNewPwdEmpty = (changed.isNonEmpty == false && confirm.isNonEmpty == false);
        bool atleastOneNewPwdEmpty = (changed.isNonEmpty == false || confirm.isNonEmpty == false);
        bool pwdLen = changed.ExceedsMaxLength() || confirm.ExceedsMaxLength();
        bool pwdSame = changed.IsPwdSame(confirm);        
        
        string msg1nomatch = "Please enter password(s) which match and do not exceed 101 characters";
        string msgSameAsOld = "Please enter new password which is different from old password";

        if (m_pwdFlag == LIB_PASSWORD_NONE)
        {
          if (atleastOneNewPwdEmpty || pwdLen || pwdSame == false)
          {
            retVal = false;
            errMsg = msg1nomatch;
          }
        }
        else
        {
          if (bothNewPwdEmpty)
          {
            retVal = true;
          }
          else
          {
            if (atleastOneNewPwdEmpty || pwdLen || pwdSame == false)
            {
              retVal = false;
              errMsg = msg1nomatch;
            }
            else if(old.IsPwdSame(changed))
            {
              retVal = false;
              errMsg = msgSameAsOld;
            }
          }
        }
      }
      return retVal;
    }// end of function 
    /// <summary>
    /// Only Enter is handled; marking it handled keeps the character out of the box. The
    /// verification flag is reset first, so a failed or skipped check always leaves it false. A
    /// wrong password relocks the controls.
    /// </summary>
    private void oldPasswordText_KeyPress(object sender, KeyPressEventArgs e)
    {
      bool isUserProvidedPwdOK = false;
      if (e.KeyChar == '\r')
      {
        e.Handled = true;
        this.m_UserProvided_OldPwd_OK = false;
        // With no protection selected, the check is skipped and the flag stays false; OK then
        // depends only on whether the level changed.
        if (!this.noneProtectionRadio.Checked)
        {
          PassWordStringData oldPwd = new PassWordStringData(this.oldPasswordText.Text);
          try
          {
            isUserProvidedPwdOK = LMDataAccess.tryOpenLibFile(m_currentLibNode.Path, oldPwd.password, m_currentLibNode.Type, LIBFILE_WRITEMODE);
          }
          catch (Exception)
          {
            isUserProvidedPwdOK = false;
          }
          this.m_UserProvided_OldPwd_OK = isUserProvidedPwdOK;
          EnableGuiCtlsForProtection(!isUserProvidedPwdOK);
        }
        EnableOKCommand();
      }
    }
    private void newOrConfirmPasswordText_TextChanged(object sender, EventArgs e)
    {
      EnableOKCommand();
    }
    /// <summary>
    /// OK is enabled as soon as the selected level differs from m_pwdFlag. With the same level, it
    /// needs a verified old password and both new fields non-empty. Example: the library is at
    /// modify (1) and modify is still selected; with the old password verified and new "abc" but
    /// confirm empty, OK stays disabled.
    /// </summary>
    private void EnableOKCommand()
    {
      PassWordStringData oldPwd = new PassWordStringData(this.oldPasswordText.Text);
      PassWordStringData newPwd = new PassWordStringData(this.newPasswordText.Text);
      PassWordStringData confirmPwd = new PassWordStringData(this.confirmPasswordText.Text);
      int selectedPwdFlag = GetPwdFlagForCurrentSelection();

      bool selectionChanged = (m_pwdFlag != selectedPwdFlag);
      bool enable = selectionChanged;

      bool newPasswordSet = newPwd.isNonEmpty && confirmPwd.isNonEmpty;

      if (enable == false)
      {
        if (!this.noneProtectionRadio.Checked)
        {
          enable = this.m_UserProvided_OldPwd_OK & newPasswordSet;
        }
      }
 
      this.okButton.Enabled = enable;
    }
    /// <summary>
    /// Any state other than none or modify checked, including no radio checked, yields
    /// read-and-modify.
    /// </summary>
    private int GetPwdFlagForCurrentSelection()
    {
      int retVal = 0;

      if (this.noneProtectionRadio.Checked) retVal = LIB_PASSWORD_NONE;
      else if (this.modifyProtectionRadio.Checked) retVal = LIB_PASSWORD_MODIFY;
      else retVal = LIB_PASSWORD_READANDMODIFY;

      return retVal;
    }// end of function 
    /// <summary>
    /// Hides the no-protection radio and the old-password row, then moves the rest up with spacing
    /// f and integer division. With the designer values before any font scaling: the group moves to
    /// Y 22, the radios to 27 and 47, and the hide label to 62. The group's height becomes 62 - 22
    /// + 50 = 90, the password group goes to 22 + 90 + 10 = 122, the buttons to 122 + 86 + 20 =
    /// 228, and the client height to 228 + 24 + 20 = 272.
    /// </summary>
    private void InitializeGUIForNoProtection()
    {
      this.noneProtectionRadio.Visible = false;
      this.oldPasswordLabel.Visible = false;
      this.oldPasswordText.Visible = false;

      // change title of dialog
      this.Text = "Add Library Protection";
      this.protectionLevelGroupBox.Text = "Set Protection Level";
      this.passwordGroupBox.Text = "Set Password";
      this.passwordGroupBox.Enabled = true;

      // Layout is suspended so the moves below trigger a single layout pass when resumed at the
      // end.
      protectionLevelGroupBox.SuspendLayout();
      passwordGroupBox.SuspendLayout();
      this.SuspendLayout();

      // protection level group
      int winhgt = oldPasswordLabel.Location.Y; 
      int f = 20;

      //----------------------------------------
      protectionLevelGroupBox.Location = new Point(protectionLevelGroupBox.Location.X, winhgt);

      // mod prot rb
      winhgt = protectionLevelGroupBox.Location.Y + f/4;
      this.modifyProtectionRadio.Location = new Point(modifyProtectionRadio.Location.X, winhgt);

      // view prot rb
      winhgt = winhgt + f;
      this.viewProtectionRadio.Location = new Point(viewProtectionRadio.Location.X, winhgt);

      // hide values q
      winhgt = this.viewProtectionRadio.Location.Y + f*3/4;
      this.hideValuesLabel.Location = new Point(hideValuesLabel.Location.X, winhgt);

      // protection level 
      protectionLevelGroupBox.Height = this.hideValuesLabel.Location.Y - this.protectionLevelGroupBox.Location.Y + 5*f/2;

      // pwd gbox
      winhgt = protectionLevelGroupBox.Location.Y + protectionLevelGroupBox.Height + f/2;
      this.passwordGroupBox.Location = new Point(passwordGroupBox.Location.X, winhgt);

      // buttons
      winhgt = passwordGroupBox.Location.Y + passwordGroupBox.Height + f;
      this.okButton.Location = new Point(this.okButton.Location.X, winhgt);
      this.cancelButton.Location = new Point(this.cancelButton.Location.X, winhgt);

      //---------------------------------------
      this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.okButton.Location.Y + this.okButton.Height + f);

      protectionLevelGroupBox.ResumeLayout(false);
      protectionLevelGroupBox.PerformLayout();
      passwordGroupBox.ResumeLayout(false);
      passwordGroupBox.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }// end of function 
    /// <summary>
    /// The no-protection paragraph and the closing line appear only for an already protected
    /// library, matching the no-protection radio being hidden otherwise.
    /// </summary>
    private void helpButton_Click(object sender, EventArgs e)
    {
      StringBuilder strbld = new StringBuilder();

      if (m_pwdFlag != LIB_PASSWORD_NONE)
      {
        strbld.Append("No protection\n\n");
        strbld.Append("         Data may be freely viewed, copied, or modified within TDM. Data values are\n");
        strbld.Append("         displayed from the applications. Selecting this option also clears the password.\n\n");
      }

      strbld.Append("Prohibit modify from TDM\n\n");
      strbld.Append("        Data may be freely viewed and copied within TDM, but additions, deletions, and\n");
      strbld.Append("        changes are prohibited without the password. Data values are displayed from the\n");
      strbld.Append("        applications.\n\n");
      
      strbld.Append("Prohibit modify or view from TDM,\n");
      strbld.Append("and hide values in applications\n\n");

      strbld.Append("        Data cannot be viewed, copied, or modified within TDM without the password. Data\n");
      strbld.Append("        display is also suppressed from the applications.\n\n");

      if (m_pwdFlag != LIB_PASSWORD_NONE)
      {
        strbld.Append("You may change the protection level, the password, or both.");
      }

      MessageBox.Show(strbld.ToString());
    }// end of function 
    /// <summary>
    /// Compares the level read at start with the radio checked now; for example, a library at
    /// modify with view selected gives true. An unknown starting flag gives false.
    /// </summary>
    private void CheckProtectionLevelChanged()
    {
      switch (m_pwdFlag)
      {
        case LIB_PASSWORD_NONE:
          m_isProtxnLevelChanged = (!this.noneProtectionRadio.Checked);
          break;
        case LIB_PASSWORD_MODIFY:
          m_isProtxnLevelChanged = (!this.modifyProtectionRadio.Checked);
          break;
        case LIB_PASSWORD_READANDMODIFY:
          m_isProtxnLevelChanged = (!this.viewProtectionRadio.Checked);
          break;
        default:
          m_isProtxnLevelChanged = false;
          break;
      }
    }// end of function 
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// OK starts disabled until EnableOKCommand enables it. All three radios share one
    /// CheckedChanged handler, and the new and confirm boxes share one TextChanged handler.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TDMLibAccessProtectionDlg));
      this.protectionLevelGroupBox = new System.Windows.Forms.GroupBox();
      this.hideValuesLabel = new System.Windows.Forms.Label();
      this.noneProtectionRadio = new System.Windows.Forms.RadioButton();
      this.modifyProtectionRadio = new System.Windows.Forms.RadioButton();
      this.viewProtectionRadio = new System.Windows.Forms.RadioButton();
      this.passwordGroupBox = new System.Windows.Forms.GroupBox();
      this.confirmPasswordText = new System.Windows.Forms.TextBox();
      this.newPasswordText = new System.Windows.Forms.TextBox();
      this.newPasswordLabel = new System.Windows.Forms.Label();
      this.confirmPasswordLabel = new System.Windows.Forms.Label();
      this.oldPasswordLabel = new System.Windows.Forms.Label();
      this.oldPasswordText = new System.Windows.Forms.TextBox();
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.helpButton = new System.Windows.Forms.Button();
      this.protectionLevelGroupBox.SuspendLayout();
      this.passwordGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // protectionLevelGroupBox
      // 
      this.protectionLevelGroupBox.Controls.Add(this.hideValuesLabel);
      this.protectionLevelGroupBox.Controls.Add(this.noneProtectionRadio);
      this.protectionLevelGroupBox.Controls.Add(this.modifyProtectionRadio);
      this.protectionLevelGroupBox.Controls.Add(this.viewProtectionRadio);
      this.protectionLevelGroupBox.Location = new System.Drawing.Point(12, 58);
      this.protectionLevelGroupBox.Name = "protectionLevelGroupBox";
      this.protectionLevelGroupBox.Size = new System.Drawing.Size(222, 98);
      this.protectionLevelGroupBox.TabIndex = 0;
      this.protectionLevelGroupBox.TabStop = false;
      this.protectionLevelGroupBox.Text = "Change Protection Level";
      // 
      // hideValuesLabel
      // 
      this.hideValuesLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.hideValuesLabel.Location = new System.Drawing.Point(38, 78);
      this.hideValuesLabel.Name = "hideValuesLabel";
      this.hideValuesLabel.Size = new System.Drawing.Size(147, 16);
      this.hideValuesLabel.TabIndex = 14;
      this.hideValuesLabel.Text = "and hide values in applications";
      this.hideValuesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // noneProtectionRadio
      // 
      this.noneProtectionRadio.AutoSize = true;
      this.noneProtectionRadio.Location = new System.Drawing.Point(23, 19);
      this.noneProtectionRadio.Name = "noneProtectionRadio";
      this.noneProtectionRadio.Size = new System.Drawing.Size(89, 17);
      this.noneProtectionRadio.TabIndex = 2;
      this.noneProtectionRadio.TabStop = true;
      this.noneProtectionRadio.Text = "No protection";
      this.noneProtectionRadio.UseVisualStyleBackColor = true;
      this.noneProtectionRadio.CheckedChanged += new System.EventHandler(this.protectionRadio_CheckedChanged);
      // 
      // modifyProtectionRadio
      // 
      this.modifyProtectionRadio.AutoSize = true;
      this.modifyProtectionRadio.Location = new System.Drawing.Point(23, 42);
      this.modifyProtectionRadio.Name = "modifyProtectionRadio";
      this.modifyProtectionRadio.Size = new System.Drawing.Size(143, 17);
      this.modifyProtectionRadio.TabIndex = 1;
      this.modifyProtectionRadio.TabStop = true;
      this.modifyProtectionRadio.Text = "Prohibit modify from TDM";
      this.modifyProtectionRadio.UseVisualStyleBackColor = true;
      this.modifyProtectionRadio.CheckedChanged += new System.EventHandler(this.protectionRadio_CheckedChanged);
      // 
      // viewProtectionRadio
      // 
      this.viewProtectionRadio.AutoSize = true;
      this.viewProtectionRadio.Location = new System.Drawing.Point(23, 63);
      this.viewProtectionRadio.Name = "viewProtectionRadio";
      this.viewProtectionRadio.Size = new System.Drawing.Size(183, 17);
      this.viewProtectionRadio.TabIndex = 0;
      this.viewProtectionRadio.TabStop = true;
      this.viewProtectionRadio.Text = "Prohibit modify or view from TDM,";
      this.viewProtectionRadio.UseVisualStyleBackColor = true;
      this.viewProtectionRadio.CheckedChanged += new System.EventHandler(this.protectionRadio_CheckedChanged);
      // 
      // passwordGroupBox
      // 
      this.passwordGroupBox.Controls.Add(this.confirmPasswordText);
      this.passwordGroupBox.Controls.Add(this.newPasswordText);
      this.passwordGroupBox.Controls.Add(this.newPasswordLabel);
      this.passwordGroupBox.Controls.Add(this.confirmPasswordLabel);
      this.passwordGroupBox.Location = new System.Drawing.Point(12, 162);
      this.passwordGroupBox.Name = "passwordGroupBox";
      this.passwordGroupBox.Size = new System.Drawing.Size(222, 86);
      this.passwordGroupBox.TabIndex = 1;
      this.passwordGroupBox.TabStop = false;
      this.passwordGroupBox.Text = "Change Password";
      // 
      // confirmPasswordText
      // 
      this.confirmPasswordText.Location = new System.Drawing.Point(99, 55);
      this.confirmPasswordText.Name = "confirmPasswordText";
      this.confirmPasswordText.PasswordChar = '*';
      this.confirmPasswordText.Size = new System.Drawing.Size(104, 20);
      this.confirmPasswordText.TabIndex = 12;
      this.confirmPasswordText.TextChanged += new System.EventHandler(this.newOrConfirmPasswordText_TextChanged);
      // 
      // newPasswordText
      // 
      this.newPasswordText.Location = new System.Drawing.Point(99, 23);
      this.newPasswordText.Name = "newPasswordText";
      this.newPasswordText.PasswordChar = '*';
      this.newPasswordText.Size = new System.Drawing.Size(104, 20);
      this.newPasswordText.TabIndex = 11;
      this.newPasswordText.TextChanged += new System.EventHandler(this.newOrConfirmPasswordText_TextChanged);
      // 
      // newPasswordLabel
      // 
      this.newPasswordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.newPasswordLabel.Location = new System.Drawing.Point(11, 23);
      this.newPasswordLabel.Name = "newPasswordLabel";
      this.newPasswordLabel.Size = new System.Drawing.Size(80, 23);
      this.newPasswordLabel.TabIndex = 13;
      this.newPasswordLabel.Text = "New Password:";
      this.newPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // confirmPasswordLabel
      // 
      this.confirmPasswordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.confirmPasswordLabel.Location = new System.Drawing.Point(3, 55);
      this.confirmPasswordLabel.Name = "confirmPasswordLabel";
      this.confirmPasswordLabel.Size = new System.Drawing.Size(88, 23);
      this.confirmPasswordLabel.TabIndex = 14;
      this.confirmPasswordLabel.Text = "Confirm Password:";
      this.confirmPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // oldPasswordLabel
      // 
      this.oldPasswordLabel.Location = new System.Drawing.Point(23, 22);
      this.oldPasswordLabel.Name = "oldPasswordLabel";
      this.oldPasswordLabel.Size = new System.Drawing.Size(59, 23);
      this.oldPasswordLabel.TabIndex = 9;
      this.oldPasswordLabel.Text = "Password";
      this.oldPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // oldPasswordText
      // 
      this.oldPasswordText.Location = new System.Drawing.Point(90, 22);
      this.oldPasswordText.Name = "oldPasswordText";
      this.oldPasswordText.PasswordChar = '*';
      this.oldPasswordText.Size = new System.Drawing.Size(104, 20);
      this.oldPasswordText.TabIndex = 10;
      this.oldPasswordText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.oldPasswordText_KeyPress);
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cancelButton.Location = new System.Drawing.Point(138, 263);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(80, 24);
      this.cancelButton.TabIndex = 10;
      this.cancelButton.Text = "Cancel";
      // 
      // okButton
      // 
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.okButton.Enabled = false;
      this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.okButton.Location = new System.Drawing.Point(35, 263);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(80, 24);
      this.okButton.TabIndex = 9;
      this.okButton.Text = "OK";
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // helpButton
      // 
      this.helpButton.Image = ((System.Drawing.Image)(resources.GetObject("helpButton.Image")));
      this.helpButton.Location = new System.Drawing.Point(216, 3);
      this.helpButton.Name = "helpButton";
      this.helpButton.Size = new System.Drawing.Size(18, 18);
      this.helpButton.TabIndex = 11;
      this.helpButton.UseVisualStyleBackColor = true;
      this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
      // 
      // TDMLibAccessProtectionDlg
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(252, 299);
      this.Controls.Add(this.helpButton);
      this.Controls.Add(this.oldPasswordLabel);
      this.Controls.Add(this.oldPasswordText);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.passwordGroupBox);
      this.Controls.Add(this.protectionLevelGroupBox);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TDMLibAccessProtectionDlg";
      this.Text = "Change Library Protection";
      this.protectionLevelGroupBox.ResumeLayout(false);
      this.protectionLevelGroupBox.PerformLayout();
      this.passwordGroupBox.ResumeLayout(false);
      this.passwordGroupBox.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }//end of class
}//end of ns
