using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TDMCtlLib
{
    /// <summary>
    /// Helper functions to manage enabling/disabling of the GUI for various scenarios
    /// </summary>
    public class TDMGuiUtil
    {
        public TDMGuiUtil()
        {
        }

        /// <summary>
        /// Rebuilds the component lists so that they hold only the entries
        /// whose names match the checked components.
        /// </summary>
        public static void getAllCheckedComponents(ArrayList chkCompsList,
            ArrayList chkCompsListType,
            ArrayList chkCompsListSysId,
            ref ArrayList cNames,
            ref ArrayList aliases,
            ref ArrayList formulas,
            ref ArrayList componentType,
            ref ArrayList systemCompId)
        {
            // Preserve the passed in list contents.
            ArrayList topCompList = (ArrayList)cNames.Clone();
            // The snapshots are taken before the lists are cleared, because the loop below reads
            // from them by index while refilling the originals; all five lists are assumed to be
            // the same length.
            ArrayList topAliasList = (ArrayList)aliases.Clone();
            ArrayList topFormulaList = (ArrayList)formulas.Clone();

            ArrayList topChkCompsListType = (ArrayList)componentType.Clone();
            ArrayList topChkCompsListSysId = (ArrayList)systemCompId.Clone();

            // The caller's list objects are emptied in place rather than replaced, so other
            // references to them see the new contents.
            cNames.Clear();
            aliases.Clear();
            formulas.Clear();
            componentType.Clear();
            systemCompId.Clear();

            ListViewItem item;
            int index = -1;

            for (int i = 0; i < chkCompsList.Count; i++)
            {
                item = (ListViewItem)chkCompsList[i];
                string strComp = item.SubItems[0].Text;
                // IndexOf with a start index finds every position holding this name, so duplicate
                // names in cNames each keep their own alias, formula, type and id; a name that is
                // not found adds nothing.
                index = topCompList.IndexOf(strComp);

                while (index != -1)
                {
                    // The five output lists stay aligned: each match adds exactly one entry to
                    // every list, in the order of chkCompsList and then the order in the snapshot.
                    cNames.Add(strComp);
                    aliases.Add(topAliasList[index].ToString());
                    formulas.Add(topFormulaList[index].ToString());
                    componentType.Add(topChkCompsListType[index].ToString());
                    systemCompId.Add(topChkCompsListSysId[index].ToString());

                    // Searching from index + 1 moves past the current match; when no later match
                    // exists IndexOf returns -1 and the loop ends.
                    index = topCompList.IndexOf(strComp, index + 1);
                }

            }
        }

        /// <summary>
        /// This method adds checked main groups into the two group lists.
        /// </summary>
        public static void getAllCheckedMainGroups(ref ArrayList groupiList, ref ArrayList groupjList, ListViewItem[] CheckedItems)
        {
            groupiList.Clear();
            groupjList.Clear();

            for (int i = 0; i < CheckedItems.Length; i++)
            {
                ListViewItem item = CheckedItems[i];
                // Column 1 goes to groupiList and column 2 to groupjList, keeping the two lists
                // paired by position; each item must have at least three columns.
                groupiList.Add(item.SubItems[1].Text);
                groupjList.Add(item.SubItems[2].Text);
            }
        }

        /// <summary>
        /// This method adds checked subgroups into the subgroup list.
        /// </summary>
        public static void getAllCheckedSubGroups(ref ArrayList subGroupList, ListViewItem[] checkedItems)
        {
            subGroupList.Clear();

            for (int i = 0; i < checkedItems.Length; i++)
            {
                ListViewItem item = checkedItems[i];
                subGroupList.Add(item.SubItems[1].Text);
            }
        }

        /// <summary>
        /// Clear the local lists associated with checked components
        /// </summary>
        public static void clearCheckedComponents(ref ArrayList chkCompsList,
            ref ArrayList chkCompsListType,
            ref ArrayList chkCompsListSysId,
            ref ArrayList namesOnlyCheckedList)
        {
            chkCompsList.Clear();
            chkCompsListType.Clear();
            chkCompsListSysId.Clear();
            namesOnlyCheckedList.Clear();
        }

        /// <summary>
        /// Returns the list of unique checked component names.
        /// The alias sub items are returned in a second, newly created list.
        /// </summary>
        private static ArrayList getAllCheckedComponentNames(ArrayList chkCompsList, out ArrayList retAliasName, bool localOnlyComps)
        {
            retAliasName = new ArrayList();
            ArrayList checkedCompsList = new ArrayList();
            for (int i = 0; i < chkCompsList.Count; i++)
            {
                ListViewItem item = (ListViewItem)chkCompsList[i];
                // With localOnlyComps set, only items drawn in black are taken; otherwise every
                // item is taken.
                if ((localOnlyComps && item.ForeColor == System.Drawing.Color.Black)
                    || !localOnlyComps)
                    if (!checkedCompsList.Contains(item.SubItems[0].Text))
                    {
                        checkedCompsList.Add(item.SubItems[0].Text);
                        // This adds the ListViewSubItem itself, not its Text.
                        retAliasName.Add(item.SubItems[1]);
                    }
            }

            return checkedCompsList;
        }

        /// <summary>
        /// Gets the first matching checked ListViewItem item found
        /// </summary>
        /// <param name="chkCompsList">The checked component items</param>
        /// <param name="compName">The component name to look for</param>
        /// <returns>The matching item, or null if none matches</returns>
        public static ListViewItem getCheckedLVItemForSelectedComp(ArrayList chkCompsList, string compName)
        {
            for (int i = 0; i < chkCompsList.Count; i++)
            {
                ListViewItem item = (ListViewItem)chkCompsList[i];
                if (item.SubItems[0].Text.Equals(compName))
                {
                    return item;
                }
            }
            // Returns null when the list is empty or no item's first column equals compName; the
            // match is case-sensitive and ordinal.
            return null;
        }

        /// <summary>
        /// Enables or disables every child control of the parent control, except those
        /// listed in ungroupCtls. The active child control is always left enabled.
        /// </summary>
        /// <param name="enable">The enabled state to set</param>
        /// <param name="parentCtl">The control whose children are set</param>
        public static void EnableChildControls(bool enable, Control parentCtl, Control activeChildCtl, Control[] ungroupCtls)
        {
            foreach(Control childable in parentCtl.Controls)
            {
                if (ungroupCtls == null)
                    childable.Enabled = enable;
                else
                {
                    bool isUngroupCtl = false;
                    // Matching uses reference equality, so only the exact control instances in
                    // ungroupCtls keep their current state.
                    foreach (Control disableCtl in ungroupCtls)
                    {
                        if (disableCtl == childable)
                        {
                            isUngroupCtl = true;
                            break;
                        }
                    }
                    if (!isUngroupCtl)
                        if (childable != null)
                            childable.Enabled = enable;
                }
            }
            // This runs after the loop so the active control ends up enabled even when it is also
            // a child of parentCtl and enable is false.
            activeChildCtl.Enabled = true;
        }

        /// <summary>
        /// Fills the contents of a ComboBox from a list of checked components, the unique names only (local only)
        /// </summary>
        /// <param name="checkedComps">The checked component items</param>
        /// <param name="cmbCtl">The ComboBox to fill</param>
        public static void PopulateComboCompList(ArrayList checkedComps, ComboBox cmbCtl)
        {
            PopulateComboCompList(checkedComps,  cmbCtl, true);
        }

        /// <summary>
        /// Fills the contents of a ComboBox from a list of checked components, unique names only
        /// </summary>
        /// <param name="checkedComps">The checked component items</param>
        /// <param name="cmbCtl">ComboBox control</param>
        /// <param name="localOnlyComps">If true, only find unique local components</param>
        public static void PopulateComboCompList(ArrayList checkedComps, ComboBox cmbCtl, bool localOnlyComps) 
        {
            ArrayList retAliasName = null;
            ArrayList lookups = getAllCheckedComponentNames(checkedComps, out retAliasName, localOnlyComps);
            cmbCtl.Items.Clear();
            cmbCtl.Items.AddRange(lookups.ToArray());
        }

        /// <summary>
        /// Set the enabled appearance of a ComboBox, Parent Control, and the Selected Component Control, independent of each other
        /// </summary>
        /// <param name="cmbCtl">The component ComboBox</param>
        /// <param name="parentCtl">The control whose children are set</param>
        /// <param name="currentSel">The current selection LviewItem (non-null if valid checked comp item, else, null)</param>
        public static void HandleGuiEnabling(ComboBox cmbCtl, Control parentCtl, ListViewItem currentSel)
        {
            Control ungroupCtl = null;
            HandleGuiEnabling(cmbCtl, parentCtl, currentSel, ungroupCtl);
        }

        // overloaded public method
        public static void HandleGuiEnabling(ComboBox cmbCtl, Control parentCtl, ListViewItem currentSel, Control ungroupCtl)
        {
            // A null ungroupCtl becomes a one-element array holding null, so the null check in
            // EnableChildControls does not apply; the matching loop simply finds no match.
            Control[] ungroupCtls = { ungroupCtl };
            HandleGuiEnabling(cmbCtl, parentCtl, currentSel, ungroupCtls);
        }

        // overloaded public method
        public static void HandleGuiEnabling(ComboBox cmbCtl, Control parentCtl, ListViewItem currentSel, Control[] ungroupCtls)
        {
            bool enable;
            if (currentSel == null)
            {
                // With no selection, a non-empty combo shows its first item and the panel is
                // enabled; an empty combo is cleared and everything is disabled.
                if (cmbCtl.Items.Count > 0)
                {
                    enable = true;
                    cmbCtl.Text = cmbCtl.Items[0].ToString();
                }
                else
                {
                    enable = false;
                    cmbCtl.Text = "";
                    // The ungrouped controls are skipped by EnableChildControls, so they are
                    // disabled here directly; they are only touched when the combo is empty.
                    if (ungroupCtls != null)
                        foreach (Control disableCtl in ungroupCtls)
                            if (disableCtl != null)
                                disableCtl.Enabled = enable;
                }
            }
            else enable = true;
            EnableChildControls(enable, parentCtl, cmbCtl, ungroupCtls);
        }
    }

    /// <summary>
    /// Helper struct to avoid if-else password compares found in login scenarios.
    /// Password cannot be combination of white space chars.
    /// </summary>
    struct PassWordStringData
    {
        public string password;
        public bool isNonEmpty;

        public PassWordStringData(string pwd)
        {
            password = pwd;
            // Trimming means an input of only white space gives an empty password and isNonEmpty
            // false; a null pwd throws here.
            password = password.Trim();
            isNonEmpty = (password.Length > 0);
        }

        public bool IsPwdSame(PassWordStringData comparePwd)
        {
            // Two empty passwords never compare equal, so a blank entry cannot match a blank
            // stored value.
            return (isNonEmpty && comparePwd.isNonEmpty && password.Equals(comparePwd.password));
        }
        public bool ExceedsMaxLength()
        {
            // The length is measured after trimming, so surrounding white space does not count
            // toward the limit.
            return (password.Length > 101);
        }
    }
}
