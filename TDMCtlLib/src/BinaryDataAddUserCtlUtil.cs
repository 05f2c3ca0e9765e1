/*
 * Holds library and databank settings that a host sets through properties, opens the selected
 * library through LMDataAccess, and lets the user pick a pure component. compbrowse_Click gathers
 * the PURECOMP databanks of the current library and of every system or corporate library. It shows
 * them in a CompSelect dialog and wires that dialog's combo and list events back to this control.
 * The dialog is kept in sList so both event handlers can reach it. A pick from the list writes the
 * chosen component into compbox, which is not assigned in this class and so must be set by a
 * derived control before a pick.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.IO;
using System.Text;

using TDMAccess;

namespace TDMCtlLib
{
    /// <summary>
    /// Summary description for BinaryDataAddUserCtlUtil.
    /// </summary>
    public class BinaryDataAddUserCtlUtil : System.Windows.Forms.UserControl
    {
        protected string bankname = "";
        protected string dbtype = "";
        /// <summary>
        /// Recomputed from dataValidn each time DBTYPE is set; nothing else in this class reads or
        /// changes it.
        /// </summary>
        protected bool isSelfAssocType = false;
        protected TDMDataValidation dataValidn = new TDMDataValidation();
        protected string libOpen = "";
        protected string libPrim = "";

        /// <summary>
        /// Numeric text that compbrowse_Click turns into the open mode with Convert.ToInt32, so a
        /// non-numeric value throws FormatException there, while null converts to 0.
        /// </summary>
        protected string writeAccess;
        /// <summary>
        /// Set through CurrentNodeData; the OpenLib overloads without a node argument and
        /// compbrowse_Click read its password, access level and library name.
        /// </summary>
        protected TDMAccess.LibraryNode libraryNode;
        protected System.Windows.Forms.TextBox compbox;
        protected string actualFileLocation = null;
        protected System.Drawing.Color[] colourList;

        /// <summary>
        /// Dialog created by compbrowse_Click; both selection handlers read it, so they only work
        /// while that dialog exists.
        /// </summary>
        private CompSelect sList = null;
        /// <summary>
        /// When set, the list handler shows the fourth subitem instead of the second; neither this
        /// flag nor displayAliasNameAlways is changed in this class.
        /// </summary>
        protected bool isZaldeLinIDOption = false;
        protected bool displayAliasNameAlways = false;
        private object host = null;

        public C1FlexGridEventsUtil eventUtil;

        public BinaryDataAddUserCtlUtil()
        {
        }
        /// <summary>
        /// Property to get and set the bankname to be edited.
        /// </summary>
        public string BANKNAME
        {
            set {bankname = value;}
            get {return bankname;}
        }
        public System.Drawing.Color[] COLOURLIST
        {
            set {colourList = value;}
            get {return colourList;}
        }
        public object HOST
        {
            set {host = value;}
            get {return host;}
        }
        /// <summary>
        /// Property to get and set the db type (eg. BINARYDATA) to be edited.
        /// </summary>
        public string DBTYPE
        {
            set
            {
                dbtype = value;
                // Setting the type also refreshes isSelfAssocType, so the two never disagree.
                this.isSelfAssocType = this.dataValidn.IsSelfAssoBankType(this.dbtype);
            }
            get {return dbtype;}
        }
        /// <summary>
        /// Property to get and set the library to be edited 
        /// </summary>
        public string LIBOPEN
        {
            set {libOpen = value;}
            get {return libOpen;}
        }
        /// <summary>
        /// Property to get and set the primary library
        /// </summary>
        public string LIBPRIM
        {
            set {libPrim = value;}
            get {return libPrim;}
        }

        /// <summary>
        /// Property to get and set the write access
        /// </summary>
        public string WRITEACCESS
        {
            set {writeAccess = value;}
            get {return writeAccess;}
        }

        public object CurrentNodeData
        {
            // The cast throws InvalidCastException for any non-null value that is not a
            // LibraryNode; null clears the node, after which OpenLib returns null.
            set { this.libraryNode = (TDMAccess.LibraryNode) value;}
        }

        public string ACTUALFILELOCATION
        {
            set {this.actualFileLocation = value;}
        }

        /// <summary>
        /// Method to open the library 
        /// </summary>
        /// 
        protected TDMAccess.LMDataAccess OpenLib()
        {
            // The mode follows the node's access level: UserAccess 1 opens with mode 0, and any
            // other value, for example 2, opens with mode 1.
            if(this.libraryNode != null)
            {
                int accessMode = 1;
                if(this.libraryNode.UserAccess == 1) accessMode = 0;
                return OpenLib(accessMode);
            }
            return null;
        }

        protected TDMAccess.LMDataAccess OpenLib(int mode)
        {
            TDMAccess.LMDataAccess tempDa = null;

            // Unlike the three-argument overload, this one warns the user when no node is set.
            if(this.libraryNode == null)
            {
                MessageBox.Show("Please select a  valid databank", "Invalid databank", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // A mode outside READ_ONLY to READ_WRITE returns null without any message.
            if (mode < TDMAccess.LibraryNode.READ_ONLY || mode > TDMAccess.LibraryNode.READ_WRITE)
                return null;
            
            try 
            {
                string passwd = "";
                int userAccess = 0;
                if(this.libraryNode != null)
                {
                    passwd = this.libraryNode.Password;
                    userAccess = this.libraryNode.UserAccess;
                }
                // instance() is called only after tryOpenLibFile returns; an exception from either
                // shows a message, and tempDa stays null.
                TDMAccess.LMDataAccess.tryOpenLibFile(this.libOpen, passwd, userAccess, mode);
                tempDa = TDMAccess.LMDataAccess.instance();
            }
            catch(System.Exception ex)
            {
                MessageBox.Show("DataAccess Exception: Cannot Open Lib" + ex.Message);
            }
            return tempDa;
        }


        /// <summary>
        /// Method to open the library (no modification)
        /// </summary>
        /// 
        protected TDMAccess.LMDataAccess OpenLib(int mode, TDMAccess.LibraryNode libraryNode, string libOpen)
        {
            TDMAccess.LMDataAccess tempDa = null;

            // Uses the caller's node and path instead of the fields; a null node opens with an
            // empty password and access 0, and any exception is swallowed, so the caller only sees
            // null.
            if (mode < TDMAccess.LibraryNode.READ_ONLY || mode > TDMAccess.LibraryNode.READ_WRITE)
                return null;
            
            try 
            {
                string passwd = "";
                int userAccess = 0;
                if(libraryNode != null)
                {
                    passwd = libraryNode.Password;
                    userAccess = libraryNode.UserAccess;
                }
                TDMAccess.LMDataAccess.tryOpenLibFile(libOpen, passwd, userAccess, mode);
                tempDa = TDMAccess.LMDataAccess.instance();
            }
            catch(System.Exception)
            {
            }
            return tempDa;
        }

        /// <summary>
        /// Method to browse the pure libraries and pick out a component. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void compbrowse_Click(object sender, System.EventArgs e)
        {
            // OpenLib warns and returns null when no node is set, and returns null silently when
            // the parsed mode is out of range.
            TDMAccess.LMDataAccess da = OpenLib(Convert.ToInt32(writeAccess));
                
            if (da == null)
                return;

            ArrayList componentList = new ArrayList();

            // Only null counts as missing; an empty libPrim passes this check.
            if(this.libPrim == null)
            {
                MessageBox.Show("You must select a Primary Library to add a component", "No Primary Library Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                LibraryInfo libcache = LibraryInfo.GetInstance();
                TDMAccess.LibraryNode[] liblist = libcache.GetAllLibraries();

                TDMAccess.LibraryNode lib = null;
                da = LMDataAccess.instance();

                // variables to hold the values returned by dataaccess...
                string[] dataBankInfo = null; 
                StringBuilder tempBuffer = new StringBuilder();
                int dbInfoSize=0; // db info size

                int numLibs = liblist.Length;
                
                for (int i = 0; i < numLibs; i++)
                {
                    lib = (TDMAccess.LibraryNode)liblist[i];
                    // Only the current library and libraries flagged as system or corporate are
                    // searched; each is opened with mode 0 using its own path, password and access
                    // level.
                    if (lib.LibName == this.libraryNode.LibName || lib.IsSystemOrCorpLib)
                    {
                        LMDataAccess.tryOpenLibFile(lib.Path, lib.Password, lib.UserAccess, 0);
                        da = LMDataAccess.instance(); // start a new instance of LMDataAccess
                        try
                        {
                        dataBankInfo = da.getDataBanks("PURECOMP", lib.Path, "", 0); // The datatype can stay constant here...
                        dbInfoSize = dataBankInfo.Length;
                        // appending the library name to the DB name...
                        for(int j=0; j<dbInfoSize; j++)
                        {
                            // Each databank name gets its library prefix, for example library LIBA
                            // with bank WATER becomes LIBA::WATER, so equal bank names from
                            // different libraries stay distinct in the list.
                            tempBuffer.Append(lib.LibName);
                            tempBuffer.Append("::");
                            tempBuffer.Append(dataBankInfo[j]);
                            dataBankInfo[j] = tempBuffer.ToString();
                            componentList.Add(dataBankInfo[j]);
                            // The buffer held only this entry, so removing its full length empties
                            // it for the next name.
                            tempBuffer.Remove(0,dataBankInfo[j].Length);
                        }
                        }
                        finally
                        {
                        // The file is closed even if getDataBanks throws, before the next library
                        // is opened.
                        da.closeFile();					
                        }
                    }
                }

                int listSize = componentList.Count;                
                string[] pureCompDBs = new string[listSize];
                for(int i=0; i<listSize; i++)
                    pureCompDBs[i] = componentList[i].ToString();
                // now we are all set to load the list box with the appropriate component information... 
                this.sList = new CompSelect(pureCompDBs, "PURECOMP");
                sList.LIBPRIM = libPrim;

                // Load databank ComboBox
                if(pureCompDBs!= null && pureCompDBs.Length !=0)
                {
                    bool isSystemOrCorpForZALDELIN = false;
                    // The first databank whose name contains "ZALDELIN" is preselected. Without
                    // one, the combo's first item is used.
                    foreach(object tempDB in pureCompDBs)
                    {
                        if(tempDB.ToString().IndexOf("ZALDELIN") != -1)
                        {
                            sList.DBName.Text = tempDB.ToString();
                            isSystemOrCorpForZALDELIN = true;
                            break;
                        }
                    }	
                    if(!isSystemOrCorpForZALDELIN)
                    {
                        if(sList.DBName.Items.Count>0) sList.DBName.Text = sList.DBName.Items[0].ToString();
                    }
                }
                
                // The handler is attached after the preselection, so setting DBName.Text above
                // does not call LoadComponents through this handler.
                sList.DBName.SelectedIndexChanged += new System.EventHandler(this.DBName_SelectedIndexChanged);

                
                ListView targetSelectList = sList.selectList;
                targetSelectList.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
                // ShowDialog blocks until the dialog closes, which includes the list handler
                // disposing it after a pick.
                sList.ShowDialog();
                sList.Dispose();
                }
                finally
                {
                // Restores the cursor even if opening or reading a library throws.
                this.Cursor = Cursors.Default;
                }
            }
        }

        protected void DBName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //CheckByNames and Load the packages accordingly
            string selectedDBName = (string)this.sList.DBName.Items[sList.DBName.SelectedIndex];
            //Call Load Method Passing the selected DBname            
            this.sList.LoadComponents(selectedDBName);
        }
        /// <summary>
        /// Method to choose the component from the list view. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ListView targetSelectList = sList.selectList;
            // Only the first selected item is used.
            ListViewItem item = targetSelectList.SelectedItems[0];
            // With displayAliasNameAlways, both Text and Tag take the second subitem, so Tag holds
            // the alias rather than the first subitem.
            if(this.displayAliasNameAlways)
            {
                this.compbox.Text = item.SubItems[1].Text;
                this.compbox.Tag = item.SubItems[1].Text;
            }
            else
            {
                // Otherwise Text shows subitem 3 (when isZaldeLinIDOption is set) or subitem 1,
                // and Tag keeps subitem 0.
                this.compbox.Text = this.isZaldeLinIDOption ? item.SubItems[3].Text : item.SubItems[1].Text;

                this.compbox.Tag = item.SubItems[0].Text;
            }
            // Disposing the dialog ends the pick after the first selection; compbrowse_Click
            // disposes it again once ShowDialog returns.
            sList.Dispose();
        }
    }
}
