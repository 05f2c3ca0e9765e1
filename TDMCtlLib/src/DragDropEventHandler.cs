/*
 * Handles drag-and-drop between library tree and list views, copying the dragged databank or
 * components into a bank of a target library. One shared handler instance holds the drag state:
 * the source control type, source and target library nodes, target bank info, primary library file
 * and the highlighted node. Source-side events record which control started the drag and cancel
 * drags that the source node's flags rule out, while DragOver highlights the tree node under the
 * cursor. DragDrop then either exports a whole bank to a temporary XML file and imports it into
 * the target, or hands components to savePureCompData or saveData. Those two methods open the
 * target read-only to find existing components, reopen it for writing, and ask before replacing
 * anything.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using TDMAccess;
using System.Xml;
using System.Collections;
namespace TDMCtlLib
{
    /// <summary>
    /// Callers reach the handler through getInstance, so fields set by one event, or by callers
    /// before a drag starts, are still there when later handlers and the save methods read them.
    /// </summary>
    public class DragDropEventHandler
    {
        /// <summary>
        /// Set by the source events. DragDrop compares it with typeof(TreeView) to choose
        /// whole-bank copying; any other value, null included, leads to the component-copy branch.
        /// </summary>
        System.Type sourceType;

        /// <summary>
        /// Assigned from outside through SOURCENODEDATA. Its flags, password, path and library name
        /// drive the cancel checks and every push from the source.
        /// </summary>
        LibraryNode srcNodeData;
        /// <summary>
        /// Assigned through TARGETNODEDATA. DragDrop refuses the drop when this is null or its
        /// Locked flag is set.
        /// </summary>
        LibraryNode targetNodeData;
        /// <summary>
        /// Name, type and library file of the receiving bank. It is used in the confirmation text,
        /// as the import destination and in the same-bank checks.
        /// </summary>
        public LibDatabankInfo targetDbInfo;
        /// <summary>
        /// Background of prevNode before it was painted, kept so the highlight can be undone on the
        /// next DragOver or on drop.
        /// </summary>
        Color prevNodeColor;
        /// <summary>
        /// Last tree node highlighted during DragOver. In the bank-copy branch the new bank node is
        /// added under it.
        /// </summary>
        TreeNode prevNode;

        /// <summary>
        /// Passed to setPrimaryLib and used as the library argument of getComponents and getCompID
        /// when target IDs are resolved.
        /// </summary>
        string primaryLibFile = null;

        /// <summary>
        /// Filled by saveData from the bank's class id and format. Its KEYLENGTH decides between
        /// pair-keyed and single-key copying.
        /// </summary>
        DataBankInfo dbTypeInfo = null;

        /// <summary>
        /// Values passed as the mode argument of OpenLib, which rejects anything outside 0..1.
        /// </summary>
        private enum ACCESS_MODE { READONLY = 0, WRITE = 1 };

        static DragDropEventHandler dragDrop_instance;
        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards. The
        /// constructor has no access modifier and is therefore private, so this is the only way to
        /// obtain a handler.
        /// </summary>
        public static DragDropEventHandler getInstance()
        {
            if (dragDrop_instance == null) dragDrop_instance = new DragDropEventHandler();
            return dragDrop_instance;
        }

        public LibDatabankInfo TARGETDATABANKINFO
        {
            get { return targetDbInfo; }
            set { targetDbInfo = value; }
        }

        public LibraryNode SOURCENODEDATA
        {
            get { return srcNodeData; }
            set { srcNodeData = value; }
        }

        public LibraryNode TARGETNODEDATA
        {
            get { return targetNodeData; }
            set { targetNodeData = value; }
        }
        
        public System.Type SOURCEDATATYPE
        {
            get { return sourceType; }
            set { sourceType = value; }
        }

        public string PRIMARYLIBFILE
        {
            set {primaryLibFile = value ;}
            get {return primaryLibFile ;}
        }

        /// <summary>
        /// Private so that instances come only from getInstance.
        /// </summary>
        DragDropEventHandler()
        {

        }

        /// <summary>
        /// Uses the exact runtime type of the sender. A control derived from TreeView or ListView
        /// does not equal either typeof, so sourceType becomes null.
        /// </summary>
        public void sourceView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            System.Type senderType = sender.GetType();
            if (senderType == typeof(TreeView))
            {
                sourceType = senderType;
            }
            else if (senderType == typeof(ListView))
            {
                sourceType = senderType;
            }
            else
            {
                sourceType = null;
            }
        }

        /// <summary>
        /// Runs repeatedly while a drag is in progress. It reads the source node from the shared
        /// instance and sets e.Action to Cancel when the source may not be copied from.
        /// </summary>
        public void sourceView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            DragDropEventHandler ddEventHandler = DragDropEventHandler.getInstance();
            if (sender.GetType() == typeof(TreeView))
            {
                // A selected node with a first child has children of its own, so only leaf nodes
                // of the tree can be dragged.
                if (((TreeView)sender).SelectedNode.FirstNode != null)
                {
                    e.Action = DragAction.Cancel;
                }
                else
                {
                    // For a leaf node, the drag is cancelled when the source is a DIPPR file or a
                    // system/corporate library.
                    LibraryNode srcDbNode = ddEventHandler.SOURCENODEDATA;
                    if (srcDbNode.IsDipprFile)
                    {
                        e.Action = DragAction.Cancel;
                    }
                    else if (srcDbNode.IsSystemOrCorpLib)
                    {
                        e.Action = DragAction.Cancel;
                    }
                    else if (srcDbNode.UserAccess == (int)DataAccessMode.READ_WRITE_ACCESS
                             && srcDbNode.Password.Length == 0)
                    {
                        e.Action = DragAction.Cancel;
                    }
                }
                // In the tree branch the type is recorded even when the drag has just been
                // cancelled; the list branch records it only when the drag continues.
                ddEventHandler.SOURCEDATATYPE = sender.GetType();
            }
            else if (sender.GetType() == typeof(ListView))
            {
                LibraryNode srcDbNode = ddEventHandler.SOURCENODEDATA;
                if (srcDbNode.UserAccess == (int)DataAccessMode.READ_WRITE_ACCESS
                     && srcDbNode.Password.Length == 0)
                {
                    e.Action = DragAction.Cancel;
                }
                else
                {
                    ddEventHandler.SOURCEDATATYPE = sender.GetType();
                }
            }
        }

        /// <summary>
        /// Accepts whatever effects the source allows. All checks on the target are left to
        /// DragDrop.
        /// </summary>
        public void targetView_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect;
        }

        public void targetView_DragOver(object sender, DragEventArgs e)
        {
            // Only a TreeView target is highlighted; other senders get no visual feedback.
            if (sender.GetType() == typeof(TreeView))
            {
                // Restoring the previous node first means at most one node is painted at a time.
                // When the cursor is over empty space the old node is restored, but prevNode still
                // refers to it.
                if (prevNode != null)
                {
                    prevNode.BackColor = prevNodeColor;
                }
                // e.X and e.Y are screen coordinates and must be converted to client coordinates
                // before GetNodeAt.
                Point pos = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
                if (((TreeView)sender).GetNodeAt(pos) != null)
                {
                    // The current colour is saved before painting so the next DragOver or the drop
                    // can put it back.
                    prevNodeColor = ((TreeView)sender).GetNodeAt(pos).BackColor;
                    ((TreeView)sender).GetNodeAt(pos).BackColor = System.Drawing.Color.LightSeaGreen;
                    prevNode = ((TreeView)sender).GetNodeAt(pos);
                }
            }
        }

        /// <summary>
        /// srcLib holds the library opened in the bank-copy branch so the finally block releases it
        /// after early returns and exceptions as well.
        /// </summary>
        public void targetView_DragDrop(object sender, DragEventArgs e)
        {
            LMDataAccess srcLib = null;
            try
            {
                // The highlight is undone before any check, so a refused drop does not leave a
                // coloured node behind.
                if (prevNode != null)
                {
                    prevNode.BackColor = prevNodeColor;
                }
                if (TARGETNODEDATA == null)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                if (TARGETNODEDATA.Locked)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                string bankType;
                // A drag from the tree copies an entire databank; anything else copies components
                // or UNIFAC groups.
                if (sourceType == typeof(TreeView))
                {
                    // Dropping a bank onto the library it came from, compared by path, does
                    // nothing.
                    if (TARGETNODEDATA.Path.Equals(SOURCENODEDATA.Path))
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    // The drag payload carries the source bank's name, type and library location.
                    LibDatabankInfo bankInfo = (LibDatabankInfo)(e.Data.GetData(typeof(LibDatabankInfo)));
                    LMDataAccess ldmCommTerm = null;

                    // OpenLib returns null on any failure. The drop then ends with srcLib still
                    // null, so nothing is released.
                    ldmCommTerm = OpenLib((int)ACCESS_MODE.READONLY, SOURCENODEDATA, bankInfo.strLibLocation);
                    if (ldmCommTerm == null) return;
                    srcLib = ldmCommTerm;

                    TdmUtils tdmUtils = new TdmUtils();
                    // For user libraries the temporary file's changes are committed before the
                    // export. The matching CopyFileFromOrigToTemp call after the import copies the
                    // original back to the temporary file.
                    if (!(SOURCENODEDATA.IsSystemOrCorpLib))
                        tdmUtils.CommitTempLibFileChanges(SOURCENODEDATA, ldmCommTerm);
                
                    // Obtains the access object for the source location in read-only mode and
                    // makes the target node its context, which the import below relies on.
                    ldmCommTerm = LMDataAccess.instance(bankInfo.strLibLocation, (int)ACCESS_MODE.READONLY);
                    srcLib = ldmCommTerm;
                    ldmCommTerm.setContextNode(TARGETNODEDATA);

                    // Only file names are shown, taken after the last backslash: "C:\libs\A.lb1"
                    // becomes "A.lb1". With no backslash, LastIndexOf gives -1 and the whole
                    // string is shown.
                    DialogResult confirmationResult = MessageBox.Show("Are you sure you want to paste the databank " + bankInfo.strDbankName +
                        "\nfrom " + bankInfo.strLibLocation.Substring(bankInfo.strLibLocation.LastIndexOf("\\") + 1) + "  into " +
                        targetDbInfo.strLibLocation.Substring(targetDbInfo.strLibLocation.LastIndexOf("\\") + 1), "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (confirmationResult == DialogResult.No)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    string tmpDirPath = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH;
                    // The bank is staged as <temp folder>\<bank name>.xml; CreateDirectory makes
                    // sure the folder exists first.
                    string filePath = tmpDirPath + "\\" + bankInfo.strDbankName + ".xml";
                    TDMAccess.FileAccess fileAccess = new TDMAccess.FileAccess();
                    fileAccess.CreateDirectory(tmpDirPath);

                    // The type is upper-cased and any type starting with "PURE" becomes "PURECOMP"
                    // before getBankTypeFromClassId maps it. For example, "Pure Comp" becomes
                    // "PURE COMP" and then "PURECOMP".
                    bankType = bankInfo.strDbankType;
                    bankType = bankType.ToUpper();
                    if (bankType.StartsWith("PURE"))
                        bankType = "PURECOMP";
                    bankType = ldmCommTerm.getBankTypeFromClassId(bankType);

                    // The import runs only if the export succeeded, and a tree node is added only
                    // if both succeeded.
                    bool exportEnabled = ldmCommTerm.ExportBankToXML(bankInfo.strDbankName, bankType, filePath, false);
                    if (exportEnabled)
                    {
                        bool importEnabled = ldmCommTerm.ImportBankfromXML(filePath, 
                            targetDbInfo.strLibLocation, bankType, TARGETNODEDATA);
                        if (importEnabled)
                        {
                            // The new bank node uses image index 2 for both states and tag 1. It
                            // is added under the last highlighted node, whose background is then
                            // set to its parent's colour.
                            TreeNode node = new TreeNode(bankInfo.strDbankName, 2, 2);
                            node.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.0F,
                                System.Drawing.FontStyle.Regular);
                            node.Tag = 1;

                            prevNode.Nodes.Add(node);
                            prevNode.BackColor = prevNode.Parent.BackColor;
                        }
                    }
                    // The staged XML file is deleted whether or not the import succeeded.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    if (!(SOURCENODEDATA.IsSystemOrCorpLib))
                    {
                        tdmUtils.CopyFileFromOrigToTemp(SOURCENODEDATA, ldmCommTerm);
                    }
                }
                else
                {
                    String strDbName = "";
                    String strLibLocation = "";
                    String dbType = "";

                    componentInfoCollection compCollection = null;
                    bool isGipComponent = false;
                    UnifacGroupInfoCollection unifacGroupsCollection = new UnifacGroupInfoCollection();
                    // The payload holds either a componentInfoCollection or, failing that, a
                    // UnifacGroupInfoCollection. The second case sets isGipComponent, which
                    // selects group pushing further down.
                    if (e.Data.GetData(typeof(componentInfoCollection)) != null)
                    {
                        compCollection = (componentInfoCollection)(e.Data.GetData(typeof(componentInfoCollection)));
                        strDbName = compCollection.strDbankName;
                        strLibLocation = compCollection.strLibLocation;
                        dbType = compCollection.strDbankType;
                    }
                    else
                    {                        
                        unifacGroupsCollection = (UnifacGroupInfoCollection)(e.Data.GetData(typeof(UnifacGroupInfoCollection)));
                        strDbName = unifacGroupsCollection.strDbankName;
                        strLibLocation = unifacGroupsCollection.strLibLocation;
                        dbType = unifacGroupsCollection.strDbankType;
                        isGipComponent = true;
                    }

                    // Copying components into the bank they came from, meaning same library path
                    // and same bank name, is refused.
                    if (TARGETNODEDATA.Path.Equals(SOURCENODEDATA.Path) &&
                        strDbName.Equals(targetDbInfo.strDbankName))
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    // STRUCT data may only be copied into a bank with the same name as the source
                    // bank.
                    if (dbType.ToUpper() == "STRUCT" && !(strDbName.Equals(targetDbInfo.strDbankName)))
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    LMDataAccess ldmObj = null;
                    // DIPPR sources are not opened here, so ldmObj stays null for them. For other
                    // sources a failed open ends the drop.
                    if (!SOURCENODEDATA.IsDipprFile)
                        ldmObj = OpenLib((int)ACCESS_MODE.READONLY, SOURCENODEDATA, strLibLocation);
                    TdmUtils tdmUtils = new TdmUtils();
                    if (!(SOURCENODEDATA.IsSystemOrCorpLib))
                        tdmUtils.CommitTempLibFileChanges(SOURCENODEDATA, ldmObj);

                    if (ldmObj == null && !SOURCENODEDATA.IsDipprFile)
                        return;
                    bankType = dbType.ToUpper();
                    // Types starting with "PURECOMP" or "PURE COMP" become "PURECOMP". The
                    // class-id mapping is applied only when a library is open.
                    if (bankType.StartsWith("PURECOMP") || bankType.StartsWith("PURE COMP")) bankType = "PURECOMP";
                    if (ldmObj != null)
                        bankType = ldmObj.getBankTypeFromClassId(bankType);

                    // For a DIPPR source, the target library is opened instead so that the bank
                    // type can still be mapped.
                    if (ldmObj == null && SOURCENODEDATA.IsDipprFile)
                    {
                        ldmObj = OpenLib((int)ACCESS_MODE.READONLY, TARGETNODEDATA, 
                            targetDbInfo.strLibLocation);
                        if (ldmObj != null)
                            bankType = ldmObj.getBankTypeFromClassId(bankType);
                    }
                    
                    // The mapped type is written back into the collection because saveData and
                    // savePureCompData read strDbankType from it.
                    if (!isGipComponent)
                        compCollection.strDbankType = bankType;                         

                    // UNIFAC groups are pushed one by one into the target opened for writing. Each
                    // group's key is used as both the source and the target key, and the last
                    // argument is true when both libraries share a name.
                    if (isGipComponent)
                    {
                        LMDataAccess ldmDataAccess = OpenLib((int)ACCESS_MODE.WRITE,
                            TARGETNODEDATA, TARGETNODEDATA.Path);
                        LMDataAccess._instance.setPrimaryLib(this.primaryLibFile);
                        // Without isGipData each group has the single key key1[i]; with it, each
                        // entry is the pair key1[i], key2[i].
                        if (!(unifacGroupsCollection.isGipData))
                        {
                            for (int indx = 0; indx < unifacGroupsCollection.key1.Length;
                                indx++)
                            {

                                ldmDataAccess.pushDataFromSourceIntoTarget(srcNodeData.Path,
                                    srcNodeData.Password, srcNodeData.Type, 0,
                                    new String[] { unifacGroupsCollection.key1[indx] },
                                    new String[] { unifacGroupsCollection.key1[indx] },
                                    unifacGroupsCollection.strDbankName, unifacGroupsCollection.strDbankType,
                                    targetDbInfo.strDbankName, SOURCENODEDATA.LibName.Equals(TARGETNODEDATA.LibName));
                            }
                        }
                        else
                        {
                            for (int indx = 0; indx < unifacGroupsCollection.key1.Length;
                                indx++)
                            {
                                ldmDataAccess.pushDataFromSourceIntoTarget(srcNodeData.Path,
                                    srcNodeData.Password, srcNodeData.Type, 0,
                                    new String[] { unifacGroupsCollection.key1[indx], unifacGroupsCollection.key2[indx] },
                                    new String[] { unifacGroupsCollection.key1[indx], unifacGroupsCollection.key2[indx] },
                                    unifacGroupsCollection.strDbankName, unifacGroupsCollection.strDbankType,
                                    targetDbInfo.strDbankName, SOURCENODEDATA.LibName.Equals(TARGETNODEDATA.LibName));
                            }
                        }
                    }
                    else if (bankType.Equals("PURECOMP"))
                        savePureCompData(compCollection);
                    else
                    {
                        if(!SOURCENODEDATA.IsDipprFile)
                            saveData(compCollection);
                    }

                    // Copies the original back into the temporary file of a user library, matching
                    // the commit made earlier in this branch.
                    if (!SOURCENODEDATA.IsDipprFile)
                    {
                        if (!(SOURCENODEDATA.IsSystemOrCorpLib))
                        {
                            tdmUtils.CopyFileFromOrigToTemp(SOURCENODEDATA, ldmObj);
                        }
                    }

                    if (ldmObj != null)
                        ldmObj.releaseLib();
                }
            }
            catch (Exception exception)
            {
                // Any exception ends the drop with its stack trace shown in a message box; the
                // finally block still releases srcLib.
                MessageBox.Show(exception.StackTrace);
            }
            finally
            {
                if (srcLib != null)
                    srcLib.releaseLib();
            }
        }
        
        /// <summary>
        /// Opens libOpen with the node's password and access level; a null node gives an empty
        /// password and access 0. Any mode other than 0 (read-only) or 1 (write) returns null, as
        /// does any exception thrown while opening. On success it returns what
        /// LMDataAccess.instance() yields.
        /// </summary>
        private LMDataAccess OpenLib(int mode, LibraryNode libraryNode, String libOpen)
        {
            LMDataAccess ldmDataAccess = null;
            if (mode < 0 || mode > 1)
            {
                return null;
            }
            try
            {
                String password = "";
                int access = 0;
                if (libraryNode != null)
                {
                    password = libraryNode.Password;
                    access = libraryNode.UserAccess;
                }
                TDMAccess.LMDataAccess.tryOpenLibFile(libOpen, password, access, mode);
                ldmDataAccess = LMDataAccess.instance();
            }
            catch (Exception)
            {
            }
            return ldmDataAccess;
        }

        /// <summary>
        /// Fills the shared handler with fixed source and target libraries and banks, reads the
        /// source bank's components, and passes the first 55 of them to saveData. The source bank
        /// must hold at least 55 components, or indexing compNames and aliasNames throws.
        /// </summary>
        public static void testMultipleDragDropFeature()
        {
            int count = 55;
            DragDropEventHandler ddHandler = DragDropEventHandler.getInstance();
            LibDatabankInfo targetDbInfo = new LibDatabankInfo();
            targetDbInfo.strLibLocation = @"D:\TDM\Help\TEST3.lb1";
            targetDbInfo.strDbankType = "ALPHA";
            targetDbInfo.strDbankName = "DB1";
            ddHandler.TARGETDATABANKINFO = targetDbInfo;

            LibraryNode srcNodeData = new LibraryNode();
            LibraryNode targetNode = new LibraryNode();
            srcNodeData.Path = @"D:\TDM\Help\Edlib.lb1";
            srcNodeData.Password = "";
            srcNodeData.Type = (int)LibrarySourceTypes.LOCAL_COMPILED_LIB;
            srcNodeData.LibName = "Edlib";
            ddHandler.SOURCENODEDATA = srcNodeData;

            targetNode.Path = targetDbInfo.strLibLocation;
            targetNode.Password = "";
            targetNode.Type = (int)LibrarySourceTypes.LOCAL_BANK_FILE;
            targetNode.LibName = "TEST3";
            ddHandler.TARGETNODEDATA = targetNode;
            ddHandler.PRIMARYLIBFILE = srcNodeData.Path;

            // ListView as the source type matches the component-copy path that saveData serves.
            ddHandler.SOURCEDATATYPE = typeof(ListView);
            componentInfoCollection compInfo = new componentInfoCollection();
            compInfo.strDbankName = "ZALDELIN";
            compInfo.strDbankType = "ALPHA";
            compInfo.strLibLocation = srcNodeData.Path;
            compInfo.compInfo = new componentInfo[count];
            LMDataAccess ldmDataAccess = ddHandler.OpenLib((int)ACCESS_MODE.READONLY,
               ddHandler.SOURCENODEDATA, ddHandler.SOURCENODEDATA.Path);
            ArrayList compNames = null;
            ArrayList aliasNames = null, compId = null, aliasCompId = null, aliasId = null;
            int nRecords;
            compNames = ldmDataAccess.getComponents(ddHandler.SOURCENODEDATA.Path,
                "ZALDELIN", "ALPHA", false,
                srcNodeData.Path, out aliasNames, out compId, out aliasCompId,
                out aliasId, out nRecords);
            for (int i = 0; i < count; i++)
            {
                compInfo.compInfo[i] = new componentInfo();
                compInfo.compInfo[i].aliasName = new String[] { aliasNames[i].ToString() };
                compInfo.compInfo[i].componentName = compNames[i].ToString();
            }
            ddHandler.saveData(compInfo);
        }

        /// <summary>
        /// Copies pure-component records in four steps: export each to XML and read its phase info,
        /// resolve a target ID for each, reopen the target for writing, then import each file with
        /// its chosen ID. DIPPR sources return true without copying anything.
        /// </summary>
        private bool savePureCompData(componentInfoCollection compDataList)
        {
            if (SOURCENODEDATA.IsDipprFile)
            {
                return true;
            }
            int dataLength = compDataList.compInfo.Length;
            bool[] compExistInTarget = new bool[dataLength];
            bool[] isOutOfPredefinedRange = new bool[dataLength];
            long[] compIds = new long[dataLength];
                        String tmpDirPath = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH;
            // The per-component XML files are written to this folder and read back in the import
            // loop.
            if (!Directory.Exists(tmpDirPath))
            {
                Directory.CreateDirectory(tmpDirPath);
            }

            LMDataAccess ldmDataAccess = OpenLib((int)ACCESS_MODE.READONLY,
                SOURCENODEDATA, SOURCENODEDATA.Path);

            // Each component's phase info is read from the source bank and passed to
            // ImportComponentfromXML.
            int[] compPhasesList = new int[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                ldmDataAccess.ExportComponentToXML(compDataList.strDbankName,
                    compDataList.compInfo[i].aliasName[0],
                    tmpDirPath + "\\" + compDataList.compInfo[i].aliasName[0] + ".xml");
                compPhasesList[i] = ldmDataAccess.getCompPhaseInfo(
                    compDataList.strDbankName, "PURECOMP", compDataList.compInfo[i].aliasName[0]);
            }

            LMDataAccess ldmTargetDataAccess = OpenLib((int)ACCESS_MODE.READONLY,
                TARGETNODEDATA, TARGETNODEDATA.Path);
            // If the target library cannot be opened, false is returned and the exported XML files
            // are left in the folder.
            if (ldmTargetDataAccess == null) return false;
            ArrayList aliasNames = null, compId = null, aliasCompId = null, aliasId = null;
            int nRecords;
            ArrayList compNames = ldmTargetDataAccess.getComponents(TARGETNODEDATA.Path,
                TARGETDATABANKINFO.strDbankName, TARGETDATABANKINFO.strDbankType,
                true, primaryLibFile, out aliasNames, out compId,
                out aliasCompId, out aliasId, out nRecords);

            if (ldmTargetDataAccess != null)
            {
                int index;
                for (int i = 0; i < dataLength; i++)
                {
                    // Matching is by component name, and the first match in the target listing
                    // wins. A found component reuses the aliasId at that index as its ID.
                    index = compNames.IndexOf(compDataList.compInfo[i].componentName);
                    if (index > -1)
                    {
                        compExistInTarget[i] = true;
                        compIds[i] = Convert.ToInt32(aliasId[index]);
                    }
                    else
                    {
                        compIds[i] = ldmTargetDataAccess.getCompID(
                            primaryLibFile, compDataList.compInfo[i].aliasName[0]);
                        // A component missing from the target gets getCompID from the primary
                        // library. A result of 0 or less marks it out of range and its ID is set
                        // to 0 until a new one is handed out.
                        isOutOfPredefinedRange[i] = (compIds[i] <= 0);
                        if (isOutOfPredefinedRange[i])
                            compIds[i] = 0;
                    }
                }
            }
            ldmTargetDataAccess = OpenLib((int)ACCESS_MODE.WRITE,
                TARGETNODEDATA, TARGETNODEDATA.Path);

            // Out-of-range components receive IDs counting up from this value. If it is 500 and
            // two such components occur, they get 500 and 501.
            int minId = LMDataAccess.assignCompID();
            long currId = 0;
            ldmTargetDataAccess.releaseLib();
            for (int i = 0; i < dataLength; i++)
            {
                // The result starts as OK, so components that are new to the target are imported
                // without a prompt. Cancel on the replace prompt skips only that component.
                DialogResult confirmationResult = DialogResult.OK;

                XmlDocument xmlDocument = new XmlDocument();
                TDMAccess.FileAccess fileAccess = new TDMAccess.FileAccess();
                // The exported XML is read back so its number attribute can be changed before the
                // import.
                String xmlData = fileAccess.getXmlData(tmpDirPath + "\\" + compDataList.compInfo[i].aliasName[0] + ".xml");

                xmlDocument.LoadXml(xmlData);
                if (compExistInTarget[i])
                {
                    confirmationResult = MessageBox.Show("This bank already contains the component'" +
                        compDataList.compInfo[i].componentName + "'\nWould you like to replace the existing " +
                        "component with this one", "Component Override",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (confirmationResult == DialogResult.OK)
                        currId = compIds[i];
                }
                else if (isOutOfPredefinedRange[i])
                {
                    currId = minId;
                    compIds[i] = minId;
                    minId++;
                }
                else
                {
                    currId = compIds[i];
                }
                if (confirmationResult == DialogResult.OK)
                {
                    XmlNode node = xmlDocument.DocumentElement.FirstChild;
                    string id = node.Attributes["number"].Value;
                    // A number of 21000000 or more is replaced by currId; lower numbers keep their
                    // exported value.
                    if (Convert.ToInt32(id) >= 21000000)
                        xmlDocument.DocumentElement.FirstChild.Attributes["number"].Value = currId.ToString();

                    // The edited XML replaces the staged file, and that file is what
                    // ImportComponentfromXML reads.
                    fileAccess.setXmlData(tmpDirPath + "\\" + compDataList.compInfo[i].aliasName[0] + ".xml", xmlDocument.OuterXml);

                    ldmTargetDataAccess.ImportComponentfromXML(
                        tmpDirPath + "\\" + compDataList.compInfo[i].aliasName[0] + ".xml",
                        targetDbInfo.strLibLocation, targetDbInfo.strDbankName, "PURECOMP",
                        TARGETNODEDATA, currId.ToString(), compPhasesList[i]);
                }
            }
            return true;
        }

        /// <summary>
        /// Copies non-pure-component data for the components in compDataList into the target bank.
        /// It opens the target read-only to resolve names and IDs, reopens it for writing, then
        /// pushes pair-keyed or single-key data and asks before replacing existing entries. It
        /// returns false only when the target cannot be opened.
        /// </summary>
        public bool saveData(componentInfoCollection compDataList)
        {
            int dataLength = compDataList.compInfo.Length;
            bool[] compExistInTarget = new bool[dataLength];
            bool[] isOutOfPredefinedRange = new bool[dataLength];
            long[] compIds = new long[dataLength];
            String[] compNames = new String[dataLength];

            //retrieve information on existing components from the target bank
            LMDataAccess ldmDataAccess = OpenLib((int)ACCESS_MODE.READONLY,
                TARGETNODEDATA, TARGETNODEDATA.Path);
            if (ldmDataAccess == null) return false;
            LMDataAccess._instance.setPrimaryLib(this.primaryLibFile);
            ArrayList aliasNames = null, compId = null, aliasCompId = null, aliasId = null;
            int nRecords;
            ArrayList compNames2 = ldmDataAccess.getComponents(TARGETNODEDATA.Path,
                TARGETDATABANKINFO.strDbankName, compDataList.strDbankType,
                true, primaryLibFile, out aliasNames, out compId,
                out aliasCompId, out aliasId, out nRecords);

            if (ldmDataAccess != null)
            {
                int index;
                for (int i = 0; i < dataLength; i++)
                {
                    // An existing component takes its ID from aliasCompId and its name from the
                    // target's aliasNames. A new one takes getCompID from the primary library and
                    // the source alias, and a non-positive ID marks it out of range.
                    index = compNames2.IndexOf(compDataList.compInfo[i].componentName);
                    if (index > -1)
                    {
                        compExistInTarget[i] = true;
                        compIds[i] = Convert.ToInt32(aliasCompId[index]);
                        compNames[i] = aliasNames[index].ToString();
                    }
                    else
                    {
                        compIds[i] = ldmDataAccess.getCompID(
                            primaryLibFile, compDataList.compInfo[i].aliasName[0]);
                        compNames[i] = compDataList.compInfo[i].aliasName[0];
                        isOutOfPredefinedRange[i] = (compIds[i] <= 0);
                        if (isOutOfPredefinedRange[i])
                            compIds[i] = 0;
                    }
                }
            }

            ldmDataAccess = OpenLib((int)ACCESS_MODE.WRITE,
                TARGETNODEDATA, TARGETNODEDATA.Path);
            LMDataAccess._instance.setPrimaryLib(this.primaryLibFile);
            int minId = -1;

            if (compDataList.strDbankType.Equals("PURECOMP"))
            {
                minId = LMDataAccess.assignCompID();
            }
            // The bank's format and class id select the DataBankInfo whose key length and symmetry
            // drive the copy below.
            short dataBankFormat =
               ldmDataAccess.getDataBankFormat(compDataList.strDbankType, targetDbInfo.strDbankName);
            dbTypeInfo =
                    ldmDataAccess.getDataBankInfo(
                    ldmDataAccess.getClassIdFromBankType(compDataList.strDbankType), dataBankFormat);

            DialogResult confirmationResult;
            // A key length above 1 means data keyed by a pair of components. Each ordered pair of
            // distinct components is visited, and pairs involving an out-of-range component are
            // skipped.
            if (dbTypeInfo.KEYLENGTH[0] > 1)
            {
                Object dataSet = null;
                String[] key = new String[2];
                String[] data = new String[2];

                for (int compIndex2 = 0; compIndex2 < dataLength; compIndex2++)
                {

                    for (int compIndex1 = 0; compIndex1 < dataLength; compIndex1++)
                    {
                        confirmationResult = DialogResult.OK;
                        if (compIndex1 == compIndex2 || isOutOfPredefinedRange[compIndex2] ||
                            isOutOfPredefinedRange[compIndex1])
                        {
                            continue;
                        }

                        // For symmetric or antisymmetric banks the inner loop stops once
                        // compIndex1 passes compIndex2. With three components only (1,0), (2,0)
                        // and (2,1) are handled; otherwise all six ordered pairs are.
                        if (compIndex1 > compIndex2 && (dbTypeInfo.SYMMETRICITYTYPE[0] == (int)DBSymmetricity.SYMMETRIC ||
                            dbTypeInfo.SYMMETRICITYTYPE[0] == (int)DBSymmetricity.ANTISYMMETRIC))
                            break;

                        try
                        {
                            // The target bank is queried by component IDs to see whether this pair
                            // already has data.
                            ldmDataAccess.getBinaryData(targetDbInfo.strDbankName,
                                compDataList.strDbankType, compIds[compIndex2].ToString(),
                                new String[] { compIds[compIndex1].ToString() }, out dataSet);
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine(exception.StackTrace);
                            dataSet = null;
                        }
                        // A failed read leaves dataSet null, and no prompt is shown for that
                        // pair.
                        ArrayList arrayList = (ArrayList)dataSet;
                        if (arrayList != null)
                        {
                            // A non-empty first list means data already exists, so the user is
                            // asked before it is replaced.
                            if (((ArrayList)arrayList[0]).Count != 0)
                            {
                                confirmationResult = MessageBox.Show("This bank already contains the data for the pair'" +
                                    compDataList.compInfo[compIndex2].componentName + "'-'" + compDataList.compInfo[compIndex1].componentName +
                                    "'\nWould you like to replace the binary data for the pair with this one ?", "Component Override",
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            }
                        }
                        if (confirmationResult == DialogResult.OK)
                        {
                            // The two source aliases form the key, which is passed as both the
                            // source and the target key of the push.
                            key[0] = compDataList.compInfo[compIndex2].aliasName[0];
                            key[1] = compDataList.compInfo[compIndex1].aliasName[0];
                            data[0] = compIds[compIndex2].ToString();
                            data[1] = compIds[compIndex1].ToString();

                            ldmDataAccess.pushDataFromSourceIntoTarget(srcNodeData.Path,
                                srcNodeData.Password, srcNodeData.Type, 0,
                                key, key,
                                compDataList.strDbankName, compDataList.strDbankType,
                                targetDbInfo.strDbankName, SOURCENODEDATA.LibName.Equals(TARGETNODEDATA.LibName));
                        }
                    }
                }
            }
            else
            {
                // Single-key data: only components already in the target get a replace prompt, and
                // out-of-range ones are skipped.
                String[] compName = new String[1];
                String[] compID = new String[1];

                for (int index = 0; index < dataLength; index++)
                {
                    confirmationResult = DialogResult.OK;
                    if (isOutOfPredefinedRange[index])
                        continue;
                    if (compExistInTarget[index])
                    {
                        confirmationResult = MessageBox.Show("This bank already contains the component'" +
                            compDataList.compInfo[index].componentName + "'\nWould you like to replace the existing " +
                            "component with this one ?", "Component Override",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    }
                    if (confirmationResult == DialogResult.OK)
                    {
                        compName[0] = compDataList.compInfo[index].aliasName[0];
                        compID[0] = compIds[index].ToString();
                        // The target key pushed is compNames[index]: the target's alias for an
                        // existing component, or the source alias for a new one.
                        compID[0] = compNames[index].ToString();
                        ldmDataAccess.pushDataFromSourceIntoTarget(srcNodeData.Path,
                            srcNodeData.Password, srcNodeData.Type, 0,
                            compName, compID,
                            compDataList.strDbankName, compDataList.strDbankType,
                            targetDbInfo.strDbankName, SOURCENODEDATA.LibName.Equals(TARGETNODEDATA.LibName));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Calls clearTempDepData on the target bank's PURECOMP data with the CORRDEP kind and the
        /// given alias once for each property index from 0 up to NO_OF_PROPERTIES - 1.
        /// </summary>
        private void ClearTempDepData(LMDataAccess dataAc, String aliasName)
        {
            for (int prop = 0; prop < (int)ePROPERTY.NO_OF_PROPERTIES; prop++)
            {
                dataAc.clearTempDepData(TARGETDATABANKINFO.strLibLocation, TARGETDATABANKINFO.strDbankName, "PURECOMP",
                                (int)ePROPERTY.CORRDEP, aliasName, prop);
            }
        }
    }
}
