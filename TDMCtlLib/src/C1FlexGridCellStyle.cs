/*
 * Keeps colour-coded cell styles and per-cell user data for the C1FlexGrid passed in at
 * construction. setCellStyle picks a named style from the grid's Styles collection, adding it on
 * first use. It sets the style's back colour from GetBackColor, which reads whether the current
 * library node is locked. Cells that share a name key and colour index share one style object, so
 * a later call made under a different lock state recolours all of them. The user data methods read
 * and write CellRange.UserData, and setCellStyle reads row 0's user data to build the keys for
 * combo cells.
 */
using System;
using System.Drawing;
using C1.Win.C1FlexGrid;
using TDMAccess;

namespace TDMCtlLib 
{
    public class C1FlexGridCellStyle
    {
        public C1FlexGrid _grd; 
        /// <summary>
        /// EDITABLE maps to white and READONLY to the system control colour in
        /// GetBackColor(CellStyleType, out Color).
        /// </summary>
        public enum CellStyleType { EDITABLE = 0, READONLY = 1}
        public C1FlexGridCellStyle(C1FlexGrid _grd) 
        {
             this._grd = _grd; 
        }
        ///////////////////////////////////////////////////////////////////////////////////////
        //function to set the cell's user data
        // this is used to store the units of 
        // the cell - may cause invalid results over a paste operation
        public void setTagData(int row,int col,object[] ob)
        {
            // The value is stored on a one-cell range; for row 0, setCellStyle expects an object[]
            // whose first element is the combo style key for that column.
            CellRange cr = _grd.GetCellRange(row,col);
            cr.UserData = ob;
        }

        ///////////////////////////////////////////////////////////////////////////////////////
        //function to get the cell's user data
        public object getTagData(int row,int col)
        {
             // Returns whatever the setTagData overloads stored, as a plain object; callers cast
             // it back, as setCellStyle does for row 0.
             object cr =  null;
             cr = _grd.GetCellRange(row,col).UserData;
             return cr;
        }

        ///////////////////////////////////////////////////////////////////////////////////////
        //function to set the cell's user data
        public void setTagData(int row,int col,object ob)
        {
            // Same storage as the object[] overload; C# picks that overload for array arguments,
            // and both write the same UserData slot.
            CellRange cr = _grd.GetCellRange(row,col);
            cr.UserData = ob;
        }


        ///////////////////////////////////////////////////////////////////////////////////////
        //function to set the cell style based on cell color index
        public void setCellStyle(int row,int col,int colorIndex, Color borderColor)
        {

            //avoid null style for a new group insert - see the setting of dataset value
            CellStyle cs =  _grd.GetCellStyle(row, col);
            Color backColor;
            // GetBackColor returns false only when there is no current library node, since both
            // enum values are handled; the fallback then gives the editable white.
            if (!this.GetBackColor(out backColor, out _))
                this.GetBackColor(CellStyleType.EDITABLE, out backColor);
            
            // The style name selects the branch: BASIS-prefixed styles first, then any style with
            // a non-blank combo list, else the plain colour index. A cell with no style or an
            // unnamed style goes straight to the plain branch.
            if (cs!= null && cs.Name != null)
            {
                string basis = "BASIS";
                
                // custom setting for the prop1 and prop2 input type is a combo and name is reset
                if(cs.Name.StartsWith(basis))
                {
                    // The key is the prefix plus the index, e.g. colour index 3 gives "BASIS3";
                    // the mole|weight combo and the border colour are set only when that style is
                    // first added, so a later border colour is not applied to an existing key.
                    if(_grd.Styles.Contains(basis + colorIndex.ToString()))
                    {
                        cs =_grd.Styles[basis+colorIndex.ToString()];
                    }
                    else
                    {
                        cs = _grd.Styles.Add(basis+colorIndex.ToString());
                        cs.ComboList = "mole|weight";
                        cs.Border.Color = borderColor;
                    }
                    // The back colour is reassigned on every call on the shared style, so each
                    // cell already on this style follows the current lock state.
                    cs.BackColor = backColor;
                    _grd.SetCellStyle(row,col,cs);
                    return;
                } 
                else if (cs.ComboList != null && cs.ComboList.Trim().Length > 0)            	
                { 
                    
                    // Combo styles are keyed by the first element of the column's row-0 user data
                    // plus the colour index, e.g. key "K" and index 2 give "K2".
                    string comboKey = ((object[])getTagData(0,col) )[0].ToString();
                    // A blank key falls through to the plain colour-index style, which carries no
                    // combo list.
                    if(comboKey != null && comboKey.Trim().Length > 0)  
                    {
                        if(_grd.Styles.Contains(comboKey + colorIndex.ToString()))
                        {
                            cs =_grd.Styles[comboKey+colorIndex.ToString()];
                        }
                        else
                        {
                            // The combo list is copied from the cell's current style, so the new
                            // coloured style keeps the same drop-down choices.
                            string combo = cs.ComboList;
                            cs = _grd.Styles.Add(comboKey+colorIndex.ToString());
                            cs.ComboList = combo;
                            cs.Border.Color = borderColor;
                        }

                        cs.BackColor = backColor;
                        _grd.SetCellStyle(row,col,cs);
                        return;
                    }
                }
            }

            // The plain style is named only by the colour index, e.g. "5", and is shared by every
            // non-combo cell given that index.
            if(_grd.Styles.Contains(colorIndex.ToString()))
            {
                cs =_grd.Styles[colorIndex.ToString()];
            }
            else
            {
                cs = _grd.Styles.Add(colorIndex.ToString());
                cs.Border.Color = borderColor;
            }
            cs.BackColor = backColor;
            _grd.SetCellStyle(row,col,cs);
        }

        ///////////////////////////////////////////////////////////////////////////////////////
        public bool GetBackColor(out Color backColor, out CellStyleType csType)
        {
            backColor = Color.Empty;
            csType = CellStyleType.EDITABLE;

            // With no current library node there is no lock state to read; the outputs stay
            // Color.Empty and EDITABLE, and the method returns false.
            if (TDMAccess.LibraryNode.CurrentLibNode == null)
                return false;

            // A locked node makes the cell read-only, giving the control colour; an unlocked node
            // keeps the EDITABLE default.
            if(TDMAccess.LibraryNode.CurrentLibNode.Locked)
            {
               csType = CellStyleType.READONLY;
            }
            return this.GetBackColor(csType, out backColor);
        }
        ///////////////////////////////////////////////////////////////////////////////////////
        public bool GetBackColor(CellStyleType csType, out Color backColor)
        {
            // Returns false only for a value outside the two enum members, leaving Color.Empty.
            bool bRtn = true;
            backColor = Color.Empty;
            switch(csType)
            {
                case CellStyleType.READONLY :
                    backColor = SystemColors.Control;
                    break;
                case CellStyleType.EDITABLE :
                    backColor = Color.White;
                    break;
                default :
                    bRtn = false;
                    break;
            }
            return bRtn;
        }
    }
}
