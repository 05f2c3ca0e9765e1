/*
 * Routes copy, cut, delete, paste and drag input on C1FlexGrid controls into one write path, which
 * validates a block of cell strings and writes it only when every checked cell passes. The context
 * menu and the keyboard both end in _flex_keyDown. Delete, paste and drag-over each build or
 * receive an object[] of {row count, column count, string[,] data} and pass it to saveData at the
 * grid's cursor cell. saveData reads the shared fields WRITEACCESSTAG, strCurrentTab, strDbType
 * and overrideColMin, which must be set first, and raises roColEventHandler for each written cell.
 */
using System;
using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using TDMAccess;

namespace TDMCtlLib 
{
	public class C1FlexGridEventsUtil
	{
		/// <summary>
		/// Tab name; it picks the first writable row and column in saveData, and any tab starting
		/// with "Summary" blocks all writes.
		/// </summary>
		public string strCurrentTab;
		/// <summary>
		/// Must parse as an integer; null, empty or 0 makes saveData skip writing and return true.
		/// </summary>
		public string WRITEACCESSTAG;
		public static C1FlexGridEventsUtil _instance;
		/// <summary>
		/// Database type passed to validation; on the Basic tab it also chooses the first writable
		/// column.
		/// </summary>
		public String strDbType = null;
		/// <summary>
		/// Invoked on the grid with (grid, RowColEventArgs) once for each cell saveData writes.
		/// </summary>
		public RowColEventHandler roColEventHandler;
		/// <summary>
		/// Result of the last saveData call; false once any cell in the block fails validation.
		/// </summary>
		public Boolean isPasteOpValid = true;
		/// <summary>
		/// First writable column on the "Table Input" tab; the default -1 lets every column through
		/// the column check.
		/// </summary>
		public int overrideColMin = -1;
		public static C1FlexGridEventsUtil instance() 
		{
			// Created on the first call and returned unchanged afterwards.
			if (_instance == null) 
			{
				_instance = new C1FlexGridEventsUtil();
			}
			return _instance;
		}

		///////////////////////////////////////////////////////////////////////////////////
		public void ctxMenu_OnClick(Object sender, EventArgs e) 
		{
			//responding to the Grid copy and paste events on this control
			C1FlexGrid _flex = (C1FlexGrid)((ContextMenu)((MenuItem)sender).Parent).SourceControl;
			Object obSender = (Object)_flex;
			// The menu text selects the simulated key: "Copy" becomes C, "Paste" becomes Ctrl+V,
			// and any other item falls back to C, a copy.
			KeyEventArgs ke = new KeyEventArgs(Keys.C);
			if (((MenuItem)sender).Text.ToString().Equals("Copy")) 
			{
                ke = new KeyEventArgs(Keys.C);
			}
			else if (((MenuItem)sender).Text.ToString().Equals("Paste")) 
			{
                ke = new KeyEventArgs(Keys.V | Keys.Control);
			}
            
            // KeyCode drops the Ctrl modifier, so the paste item reaches the V branch below.
            this._flex_keyDown(
                obSender, 
                ke);
		}

		////////////////////////////////////////////////////////////////
		public void _flex_keyDown(object sender, System.Windows.Forms.KeyEventArgs e) 
		{
            C1FlexGrid _flex =(C1FlexGrid)sender;
            C1FlexGridCellStyle argCellStyle = new C1FlexGridCellStyle(_flex);

            // Raised for the duration of this handler and cleared at its end.
            IsKeyDownEvent = true;

			// Modifiers are not checked, so C or Insert alone copies the selection's Clip text to
			// the clipboard.
			if (e.KeyCode == Keys.Insert || e.KeyCode == Keys.C) 
			{
				Clipboard.SetDataObject(_flex.Clip);
			}
			else if (e.KeyCode == Keys.X) 
			{
				Clipboard.SetDataObject(_flex.Clip);
				// Cut clears the selection directly, without the access check and validation that
				// paste and delete go through.
				CellRange cr = _flex.Selection;
				cr.Data = null;
			}
			else if (e.KeyCode == Keys.Delete) 
			{
				// Delete is handled as a paste of empty strings sized like the selection. For
				// example, a 2x3 selection gives a 2x3 block of "", so it goes through the same
				// access check and validation. The cursor is first moved to the top-left cell of
				// the selection, so the block is written over the selection.
				object[] rArry = new object[3];
				CellRange sel = _flex.Selection;

				int rows = _flex.Selection.r2 - _flex.Selection.r1+1;
				int cols = _flex.Selection.c2 - _flex.Selection.c1+1;
				rArry[0] = rows;
				rArry[1] = cols;
				string[,] cData = new string[rows,cols];
				for(int i = 0; i < rows; i++)
				{
					for(int j = 0; j < cols; j++)
						cData[i,j] = "";
				}
				rArry[2] = cData;
				_flex.Row = sel.r1;
				_flex.Col = sel.c1;
				saveData(rArry, _flex);
			}
			else if (e.KeyCode == Keys.V) 
			{
				System.Windows.Forms.IDataObject iData = Clipboard.GetDataObject();              
				if(iData != null)             
				{                
					object[] rArry = null;                 
					// Comma-separated data is parsed as EXCEL input and plain text as TDM input;
					// the parser returns null for rows of unequal length or a read failure, and
					// nothing is written then.
					if (iData.GetDataPresent(DataFormats.CommaSeparatedValue))              
					{                     
						rArry = C1FlexGridUtil.getSelectedData(_flex, e_ApplicationType.EXCEL);             
					}                 
					else if (iData.GetDataPresent(typeof(System.String)))              
					{                    
						rArry = C1FlexGridUtil.getSelectedData(_flex, e_ApplicationType.TDM);               
					}                    
					if (rArry != null)
					{
                        this.saveData(rArry, _flex);   
                    }
				}   
			}
            IsKeyDownEvent = false;
		}
         
		////////////////////////////////////////////////////////////////////////
		public void _flex_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) 
		{	
			// Only an object[] payload, the {rows, cols, string[,]} shape saveData expects, is
			// accepted.
			if (e.Data.GetDataPresent(typeof(object[])))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		////////////////////////////////////////////////////////////////////////
		public void _flex_DragOver(object sender, System.Windows.Forms.DragEventArgs e)	
		{
           Object[] returnArr = (Object[])e.Data.GetData(typeof(object[]));
		   C1FlexGrid _flex = (C1FlexGrid)sender;

		   // Each DragOver moves the cursor to the cell under the mouse and writes the payload
		   // there, so the block's top-left cell lands at the mouse; the effect is then set to
		   // None.
		   _flex.Row = _flex.MouseRow;
		   _flex.Col = _flex.MouseCol;                  
               this.saveData(returnArr, _flex);
                e.Effect = DragDropEffects.None;
		}

		////////////////////////////////////////////////////////////////////////
        public bool IsKeyDownEvent = false;
		private bool saveData(Object[] obArr, C1FlexGrid _flex) 
		{   

            C1FlexGridCellStyle argCellStyle = new C1FlexGridCellStyle(_flex);  
            // Reset first so a skipped write, with no write access or on a Summary tab, reports
            // success.
            isPasteOpValid = true;
#region Filter out the read only option, depends on BULK, MASTER AND LOCKED values			

            // Writes happen only with a non-zero access tag outside Summary tabs; otherwise the
            // grid is left unchanged.
            if(WRITEACCESSTAG != null && WRITEACCESSTAG != "" && Convert.ToInt32(WRITEACCESSTAG) != 0 && !(strCurrentTab.StartsWith("Summary")))
            {
            #region update the validation codes
                        
            #region variables
             string[,] cData = null;
             bool[,] isErrorInCurrent = null;
             int rows = 0;
             int cols =0;
             rows = (int)obArr[0];
             cols = (int)obArr[1];
             cData = (string[,]) obArr[2];
             isErrorInCurrent = new bool[rows, cols];
             // By default, rows 0 and 1 and column 0 are never written.
             int minRow = 2;
             int minCol = 1;
            #endregion
            
            #region determine the Min values of row/col
            switch (strCurrentTab)
            {
                case "Basic":
                {
                    // On the Basic tab the db type sets the first writable column: PURECOMP or an
                    // unlisted type start at column 4, ALPHA and PENELOUX at 3, and COSTALD keeps
                    // 1.
                    switch (strDbType.ToUpper())
                    {
                        case "PURECOMP":
                            minRow = 2;  minCol = 4; break;
                        case "ALPHA":
                            minRow = 2;  minCol = 3; break;
                        case "COSTALD":
                            break;
                        case "PENELOUX":
                            minRow = 2;  minCol = 3; break;
                        default:
                            minRow = 2;  minCol = 4; break;
                    }
                    break;
                }
                case "Fixed":
                    break;
                case "Other":
                    break;
                case "Unifac":
                    break;
                case "Data":
                    break;
                case "Summary":
                    break;
                case "Table Input":
                    minCol = overrideColMin;
                    break;
            }
            #endregion
                       
            TDMDataValidation ftDataVal = new TDMDataValidation();
            // Example: with the cursor at row 1, column 2, a 3x3 block on Basic/ALPHA covers rows
            // 1-3 and columns 2-4, but only rows 2-3 of columns 3-4 are checked; cells past the
            // grid's last row or column are dropped as well.
            for (int i = _flex.Col; i < _flex.Col + cols; i++)
            {
                for (int j = _flex.Row; j < _flex.Row + rows; j++)
                {
                    if (j >= minRow && i >= minCol &&                    
                        j < _flex.Rows.Count && i < _flex.Cols.Count)
                    {
                        int errorLevel = 0;
                        string strErrorMessage;
                        // Each cell is validated with its column's row-0 header text and the
                        // pasted string; the result is stored at the block-relative position.
                        isErrorInCurrent[j - _flex.Row, i - _flex.Col] =
                                    ftDataVal.isErrorDataInGrid(strDbType,
                                                            _flex[0, i].ToString(),
                                                            cData[j - _flex.Row, i - _flex.Col].ToString(),
                                                            out errorLevel,
                                                            out strErrorMessage,
                                                            i,
                                                            argCellStyle);
                        // Once a cell fails, the flag stays false, but the loop still validates
                        // the remaining cells.
                        if (isPasteOpValid)
                            isPasteOpValid = !isErrorInCurrent[j - _flex.Row, i - _flex.Col];
                    }
                }
            }
            
            // All-or-nothing: the block is written only when no checked cell failed.
            if (isPasteOpValid)
            {
                RowColEventArgs rowColEvent = new RowColEventArgs(0, 0);
                for (int i = _flex.Col; i < _flex.Col + cols; i++)
                {
                    for (int j = _flex.Row; j < _flex.Row + rows; j++)
                    {
                        if (j >= minRow && i >= minCol &&
                            j < _flex.Rows.Count && i < _flex.Cols.Count)
                        {
                            // The same filter as the validation pass applies, so exactly the
                            // validated cells are written, column by column.
                            _flex.SetData(j, i, cData[j - _flex.Row, i - _flex.Col].ToString());
                            rowColEvent = new RowColEventArgs(j, i);
                            Object[] parameterArr = { _flex, rowColEvent };
                            // Control.Invoke runs the handler on the grid's UI thread and waits
                            // for it, once per written cell.
                            _flex.Invoke(roColEventHandler, parameterArr);
                        }
                    }
                }
            }      
          
            
         #endregion                
            }
#endregion
            // False means nothing was written; true also covers a skipped write.
            return isPasteOpValid;
		}
        
        ////////////////////////////////////////////////////////////////////////
	}
}
