/*
 * Event handlers of ScenarioControl show or hide the deviation columns of the statistics grid, set
 * red or blue borders on the required inputs, store the chosen flash spec index, and open the
 * equation image of the current calc option. The two ParamConfigFactory subclasses each clear a
 * regression parameter grid and rebuild it. PropertyParamFactory makes one row per parameter,
 * taken from the scenario's edited parameters or else from the calc option. BinParamFactory makes
 * one block of rows per component pair and locks rows according to the model type. RGDataGridUtil
 * trims component lists and column headers, ScenarioEqnViewer keeps at most one image window open,
 * and SystemDataBankArgs carries databank details in an event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;

using TDMAccess;
using TDMCtlLib;

// Trying to determine scenario parameter grid
// . If user has edited parameter grid but we have not performed calc, then RGScenario class has this information.
// . If user has no edited parameter grid but regressed parameters are to be used to set up a new scenario, then CalcOption class has this information.

namespace RegressCtlLib
{
   public partial class ScenarioControl : System.Windows.Forms.UserControl, IRGCtrlDelegate
	{
        
      /// <summary>
      /// Shows or hides every third column of the statistics grid, then resizes rows and columns to
      /// their defaults.
      /// </summary>
      private void chkBoxDeviation_CheckedChanged(object sender, System.EventArgs e)
		{
         bool flag = chkBoxDeviation.Checked;
                  
         // The columns are toggled only when the grid has more than three rows.
         if (basicStatisticsGrid.Rows.Count > 3)
         {
            // Starting at startIdx_CalcCol_basicGrid + 1 and stepping by three, the toggled column
            // is two past the counter: with a start index of 2, columns 5, 8, 11 and so on are
            // toggled.
            for (int count = startIdx_CalcCol_basicGrid+1; count < basicStatisticsGrid.Cols.Count - 1; count+=3)
               basicStatisticsGrid.Cols[count + 2].Visible = flag;
         }

         TDMCtlLib.C1FlexGridUtil.SetDefaultRowColSize(basicStatisticsGrid);
		}

      private void resetColors()
      {
         // Set the outline colors to show the availability status.
         // The user needs to at least specify the component ordering plus the calop option status to run the calcs
         if (selDS.Items.Count > 0)
            setBorderColor(selDS, System.Drawing.Color.Blue);
         else
            setBorderColor(selDS, System.Drawing.Color.Red);

         // A "[none]" entry counts as no selection, so the list is outlined red just as when
         // nothing is selected.
         if (calcoplist.SelectedItem != null && !calcoplist.SelectedItem.ToString().Equals("[none]"))
            setBorderColor(calcoplist, System.Drawing.Color.Blue);
         else
            setBorderColor(calcoplist, System.Drawing.Color.Red);
      }

      /// <summary>
      /// Saves the position of the chosen flash spec for the current scenario and the first
      /// selected dataset. Nothing is saved while the spec list is empty or no dataset is selected.
      /// </summary>
      private void cbxFlashSpec_SelectedIndexChanged(object sender, System.EventArgs e)
      {
         if (currentFlashSpec.Count > 0 && selDS.SelectedItems.Count > 0)
         {
            // The saved value is the item's position in currentFlashSpec, not the combo box index.
            int currIdx = currentFlashSpec.IndexOf(cbxFlashSpec.SelectedItem);

            string name  = rgScenario.ScenarioNm;
            // The ids are resolved in order: case id from the case name, then dataset id and
            // scenario id within that case.
            int case_Id  = rgServer.getRegressCaseId(rgScenario.CaseNm);
            string name2 = selDS.SelectedItems[0].Text;
            int  ds_Id   = (int)rgServer.getDSId(case_Id, name2);
            int  scen_Id = rgServer.getScenario(case_Id, name);
            rgServer.SetFlashSpecIdx(case_Id, ds_Id, scen_Id, currIdx);
         }
      }

      // For calculation display
      private void btnViewEqn_Click(object sender, System.EventArgs e)
      {
         // Get input for blank calculation 
         TDMAccess.CalcOption calcOption;
         // The equation file path comes from the associated calc option.
         GetAssociatedCalcOpt(out calcOption);
         string filepath = TDMAccess.RGUtil.getInstance().GetCalcOptionEqnFilePath(calcOption);
         // A blank path means there is no equation image, so no window opens.
         if (filepath.Trim().Length > 0)
         {
            // The owner and the path must be set before DisplayEquation, which reads both.
            scenEqnView.PARENTCONTROL = (Control)this;
            scenEqnView.FILEPATH = filepath;
            scenEqnView.DisplayEquation();
         }         
      }

      /// <summary>
      /// Closes the equation window if it is still open. Calling it again, or before any window was
      /// shown, does nothing because the viewer checks IsDisposed.
      /// </summary>
      public void CloseImageControl()
      {
         scenEqnView.DisposeForcibly();
      }
    }

   //---------------------------------------------------------------------------------
   // Factory classes
   public abstract class ParamConfigFactory
   {
      /// <summary>
      /// Each implementation clears regParamGrid and refills its rows, captions and styles from the
      /// scenario and the calc option.
      /// </summary>
      public abstract void BuildParamConfigGrid(TDMAccess.RGScenario rgScenario, TDMAccess.CalcOption calcOption, C1.Win.C1FlexGrid.C1FlexGrid regParamGrid);
   }

   public class PropertyParamFactory : ParamConfigFactory
   {
      /// <summary>
      /// Fills a six-column grid with one row per parameter: name, Fixed? flag, initial estimate,
      /// bounds and final value. Row 0 is the fixed header row.
      /// </summary>
      public override void BuildParamConfigGrid(TDMAccess.RGScenario rgScenario, TDMAccess.CalcOption calcOption, C1.Win.C1FlexGrid.C1FlexGrid regParamGrid)
      {
         regParamGrid.Clear();

         ArrayList parameters = new ArrayList();

         int nminus1;
         int n;
         bool regrTemp;
         Hashtable curves = null;
         Hashtable regs = null;

         // Check if user has any modified parameters from previous run
         if (rgScenario.RegParams != null && rgScenario.RegParams.Count > 0)
         {
            // Yes, user has the last run's parameters (No regression calcs performed Yet)

            // Initialize parameter and values
            foreach (RGScenarioParam param in rgScenario.RegParams)
               parameters.Add(param.ParamNm);
         }
        
         // If still empty, we have to take the values from the calc option's estimated results/input parameters (after file calc performed)
         // (Regression calcs performed)
         if (parameters == null || parameters.Count == 0)
            parameters = calcOption.GetRegParams(out nminus1, out n, out regrTemp, out curves, out regs);      
        
         // When the names come from rgScenario.RegParams, curves and regs stay null, so only the
         // names are filled and the estimate and flag columns stay empty.
         int nParams = parameters.Count;

         // Create rows in model parameter grid
         regParamGrid.Cols.Count = 6;
         // The extra row is the header, so parameter i (zero-based) sits in grid row i + 1.
         regParamGrid.Rows.Count = nParams + 1;
         regParamGrid.Rows.Fixed = 1;
         regParamGrid.Rows[0].Style = regParamGrid.Styles["PropColumnLabel"]; 
               
         // Styles the Fixed? cells of every parameter row.
         CellRange rngParam = regParamGrid.GetCellRange(1, 1, nParams, 1);
         rngParam.Style     = regParamGrid.Styles["FixedParam"];
      
         // Assign the header captions
         regParamGrid.Cols[0].Caption = "Parameters";
         regParamGrid.Cols[1].Caption = "Fixed?";
         regParamGrid.Cols[1].Width = 55;
         regParamGrid.Cols[2].Caption = "Initial Estimate";
         regParamGrid.Cols[3].Caption = "Lower Bound";
         regParamGrid.Cols[4].Caption = "Upper Bound";
         regParamGrid.Cols[5].Caption = "Final Value"; 
         regParamGrid.Cols[5].Width = 110;

         // Assign parameter values to grid's first column
         for (int count = 0; count < nParams; count++)
            regParamGrid[count + 1, 0] = parameters[count];
         
         // For the ALPHA regression class the bound columns are greyed and locked for all
         // parameter rows.
         if (calcOption.RegClass.Equals("ALPHA"))
         {
            // disable edit
            CellRange rng = regParamGrid.GetCellRange(1, 3, regParamGrid.Rows.Count - 1, 4);
            rng.Style = regParamGrid.Styles["NRTLParams"];
            regParamGrid.Cols[3].AllowEditing = false;
            regParamGrid.Cols[4].AllowEditing = false;
         }

         // Each curves key names the grid row that receives its initial estimate. The keys map to
         // rows independently, so Hashtable ordering does not matter.
         if (curves != null)
         {
            int row = -1;

            foreach (object param in curves.Keys)
            {
               // "n-1" and "n" refer to the last two rows. With nParams = 5, "n-1" goes to row 4
               // and sets NMinus1 to 3, and "n" goes to row 5 and sets N to 4, which are the
               // zero-based parameter positions.
               if (param.ToString().Equals("n-1"))
               {
                  row = nParams - 1;
                  rgScenario.NMinus1 = nParams - 2;
               }
               else if (param.ToString().Equals("n"))
               {
                  row = nParams;
                  rgScenario.N = nParams - 1;
               }
               else
               {
                  // Any other key is taken as a row number, so "3" fills row 3. A key that is not
                  // a number leaves row at -1 and is skipped.
                  try
                  {
                     row = int.Parse(param.ToString());
                  }
                  catch(Exception)
                  {}
               }
       
               // A row of zero would be the header, so only positive rows are written.
               if (row > 0)
               {
                  regParamGrid[row, 2] = curves[param].ToString();

                  if (regs != null)
                  {
                     // A key missing from regs leaves the parameter unfixed. A fixed parameter
                     // also gets its bound cells greyed.
                     regParamGrid[row, 1] = regs[param] != null ? Convert.ToBoolean(regs[param]) : false;
                     if (Convert.ToBoolean(regs[param]))
                     {
                        CellRange rng = regParamGrid.GetCellRange(row, 3, row, 4);
                        rng.Style = regParamGrid.Styles["NRTLParams"];
                     }
                  }
                  // Resets row so the next key cannot reuse this row when its parse fails.
                  row = -1;
               }
            }         
         }
      }
   }

   public class BinParamFactory : ParamConfigFactory
   {
      /// <summary>
      /// Fills a seven-column grid with one block of nParams rows for each component pair of the
      /// scenario. The first column holds the pair label and the second holds the parameter names.
      /// </summary>
      public override void BuildParamConfigGrid(TDMAccess.RGScenario rgScenario, TDMAccess.CalcOption calcOption, C1.Win.C1FlexGrid.C1FlexGrid regParamGrid)
      {
         regParamGrid.Clear();

         // Unlike the property factory, the names always come from the calc option and never from
         // the scenario's edited parameters.
         ArrayList parameters = calcOption.GetRegParams();

         int nParams = parameters.Count;
         RGDataAccess rgDat = TDMAccess.RGDataAccess.getInstance();
         string caseNm = rgScenario.CaseNm;
         // The case id and the scenario id are looked up by name to fetch the scenario's component
         // pairs. Each pair is a two-element string array.
         int case_Id = rgDat.getRegressCaseId(caseNm);
         int scen_Id = rgDat.getScenario(case_Id, rgScenario.ScenarioNm);
         ArrayList bLists = rgDat.GetCompPairs(case_Id, scen_Id);
         int nPairs = bLists.Count;

         // Handle exceptional case where we do not have any binaries
         if (nPairs == 0)
            return;

         // Create rows in model parameter grid
         regParamGrid.Rows.Count = nPairs * nParams + 1;
         regParamGrid.Cols.Count = 7;
         regParamGrid.Rows.Fixed = 1;
         regParamGrid.Rows[0].Style = regParamGrid.Styles["PropColumnLabel"];
      
         // Styles the Fixed? column in every data row of every block.
         CellRange rngParam = regParamGrid.GetCellRange(1, 2, regParamGrid.Rows.Count - 1, 2);
         rngParam.Style = regParamGrid.Styles["FixedParam"];
      
         // Assign the header captions
         regParamGrid.Cols[0].Caption = "Component Pairs";
         regParamGrid.Cols[1].Caption = "Parameters";
         regParamGrid.Cols[2].Caption = "Fixed?";
         regParamGrid.Cols[2].Width   = 55;
         regParamGrid.Cols[3].Caption = "Initial Value";
         regParamGrid.Cols[4].Caption = "Lower Bound";
         regParamGrid.Cols[5].Caption = "Upper Bound";
         regParamGrid.Cols[6].Caption = "Final Value";
      
         int row = 1;
         string[] str = null;

         // Assign parameter values to grid's first column
         for (int count = 0; count < nPairs; count++)
         {
            // The pair label goes only on the first row of its block. With 3 parameters and 2
            // pairs, labels sit in rows 1 and 4, and names fill rows 1–3 and 4–6.
            str = (string[])bLists[count];
            regParamGrid[row, 0] = str[0] + " - " + str[1];
            for (int j = 0; j < nParams; j++)
            {
               regParamGrid[j + row, 1] = parameters[j].ToString();
            }
            // Moves to the first row of the next pair's block.
            row += nParams;
         }

         // To determine type of property 
         int[] params_ = null;

         // params_ lists rows of the first block that are greyed and locked for NRTL or TBC
         // models. NRTL8, NRTL14 and any unlisted type leave it null, so nothing is locked.
         if (calcOption.ModelType.Equals("NRTL") || calcOption.ModelType.Equals("TBC"))
         {
            switch(calcOption.NrtlType)
            {
               case TDMAccess.CalcOption.e_nrtltype.NRTL3:
                  params_ = new int[]{1,3,4,6,8};
                  break;
               case TDMAccess.CalcOption.e_nrtltype.NRTL5:
                  params_ = new int[]{3,6,8};
                  break;

               case TDMAccess.CalcOption.e_nrtltype.NRTL6:
                  params_ = new int[]{3,6};
                  break;
               
               case TDMAccess.CalcOption.e_nrtltype.NRTL8:
                  break;

               case TDMAccess.CalcOption.e_nrtltype.NRTL10:
                  params_ = new int[]{3,6,9,12};
                  break;
               
               case TDMAccess.CalcOption.e_nrtltype.NRTL14:
                  break;
            }

            // After each pair every row index is advanced by nParams to reach the same rows in the
            // next block. With nParams = 6 and {3, 6}, rows 3, 6, 9 and 12 are locked for two
            // pairs. The array is built anew on each call, so changing it here is harmless.
            if (params_ != null)
            {
               // Make rows uneditable
               for (int i = 0; i < nPairs; i++)
               {
                  for (int j=0; j < params_.Length; j++)
                  {
                     CellRange rng = regParamGrid.GetCellRange(params_[j], 1, params_[j], 6);
                     rng.Style = regParamGrid.Styles["NRTLParams"];
                     regParamGrid.Rows[params_[j]].AllowEditing = false;
                     params_[j] = params_[j] + nParams;
                  }
               }
            }
         }
         else if (calcOption.ModelType.Equals("WILSON"))
         {
            // For Wilson models, row 3 of each block gets the WILSONUOMS style on its initial
            // value cell, and its Fixed? and bound-to-final cells are greyed. The row itself stays
            // editable.
            params_ = new int[]{3};
            for (int i = 0; i < nPairs; i++)
            {
               for (int j=0; j < params_.Length; j++)
               {
                  CellRange rngUOMS = regParamGrid.GetCellRange(params_[j], 3);
                  rngUOMS.Style = regParamGrid.Styles["WILSONUOMS"];

                  CellRange rng = regParamGrid.GetCellRange(params_[j], 2);
                  rng.Style = regParamGrid.Styles["NRTLParams"];

                  CellRange rng2 = regParamGrid.GetCellRange(params_[j], 4, params_[j], 6);
                  rng2.Style = regParamGrid.Styles["NRTLParams"];

                  params_[j] = params_[j] + nParams;
               }
            }
         }
         // Not reached when there are no component pairs, since the method returns early.
         TDMCtlLib.C1FlexGridUtil.SetDefaultRowColSize(regParamGrid);
      }
   }

   //---------------------------------------------------------------------------------
   // utility classes
   public class RGDataGridUtil
   {
      /// <summary>
      /// Returns the dataset components, without the last one unless allcomponents is true.
      /// </summary>
      public System.Collections.ArrayList GetActiveComponents(bool allcomponents, System.Collections.ArrayList dataSetcomps)
      {
         // A null or empty list is returned as the same reference, not copied.
         if (dataSetcomps == null || dataSetcomps.Count == 0)
            return dataSetcomps;
         else
         {
            // The shallow clone keeps the caller's list intact. For [A, B, C] with allcomponents
            // false, the result is [A, B].
            System.Collections.ArrayList activecomps = (System.Collections.ArrayList)dataSetcomps.Clone();
            if (!allcomponents)              
               activecomps.RemoveAt(activecomps.Count-1);
            return activecomps;
         }
      }

      /// <summary>
      /// Builds the header array for the active columns: one slot for each single-valued variable
      /// and noOfActiveComps slots for each multi-component variable (isNComp == 1).
      /// </summary>
      public TDMAccess.DataTableColInfo[] GetActiveColHeaders(System.Collections.ArrayList dataVarInfo, bool unCert, bool allComps, TDMAccess.DataTableColInfo[] colHeaders, int noOfActiveComps)
      {
         int ColCount = 1;
         int indexsz = 0;
         TDMAccess.DataTableColInfo[] activeColHeaders ;
         TDMAccess.DSVarInfo eachvar;

         // With uncertainty and all components, the input array itself is returned, not a copy.
         if (unCert && allComps)
            activeColHeaders = colHeaders;
         else
         {
            int noColsPerVar = 0;
            int noAdded = 0;
            int noVarComps = 0;
            int noVarCompsAdded = 0;

            // noVarComps is 1 whenever allComps is false. It is the number of extra source headers
            // skipped after each multi-component variable.
            if (unCert && !allComps)
            {
               noColsPerVar = 3;
               noVarComps = 1;
            }
            else if (!unCert && allComps)
               noColsPerVar = 1;
            else if (!unCert && !allComps)
            {
               noColsPerVar = 1;
               noVarComps = 1;
            }
      
            // The first pass sizes the result. For one scalar variable and one multi-component
            // variable with 2 active components, indexsz is 1 + 2 = 3.
            for(int i=0;i<dataVarInfo.Count;i++)
            {
               eachvar = (TDMAccess.DSVarInfo)dataVarInfo[i];
               if (eachvar.isNComp == 1)
               {
                  ColCount = ColCount+ noOfActiveComps * noColsPerVar;
                  indexsz = indexsz+ noOfActiveComps ;
               }
               else
               {
                  ColCount = ColCount+ noColsPerVar;
                  indexsz++;
               }
            }

            activeColHeaders = new TDMAccess.DataTableColInfo[indexsz];
               
            for(int i=0;i<dataVarInfo.Count;i++)
            {
               eachvar = (TDMAccess.DSVarInfo)dataVarInfo[i];
 
               // Each slot of a multi-component variable receives the header at the current source
               // index. The source index then advances by noOfActiveComps + noVarComps, while the
               // result index advances by noOfActiveComps.
               if (eachvar.isNComp == 1)
               {
                  for (int j=noVarCompsAdded ; j< noVarCompsAdded + noOfActiveComps; j++)
                  {
                     activeColHeaders[j] = colHeaders[noAdded];
                  }
                  noAdded = noAdded + noOfActiveComps + noVarComps;
                  noVarCompsAdded = noVarCompsAdded+ noOfActiveComps;
               }
               else
               {
                  // A single-valued variable copies one header and advances both indexes by one.
                  activeColHeaders[noVarCompsAdded] = colHeaders[noAdded];
                  noAdded++;
                  noVarCompsAdded++;
               }
            }
         }
         return activeColHeaders;
      }
   }  
   
   //---------------------------------------------------------------------------------
   // Image pop up related

   // For image display
   internal class ScenarioEqnViewer
   {
      private TDMAccess.CalcOption m_CalcOptionData;
      private System.Windows.Forms.Control m_ParentCtl;
      private string m_Filepath;
      /// <summary>
      /// Starts as a form that was never shown, so DisposeForcibly works before the first
      /// DisplayEquation.
      /// </summary>
      private Form imageViewForm = new Form();
 
      public Control PARENTCONTROL
      {
         set
         {
            m_ParentCtl = value;
         }
      }

      public string FILEPATH
      {
         set
         {
            m_Filepath = value;
         }
      }

      /// <summary>
      /// Closes any earlier window, then opens a new window sized to the image at FILEPATH and
      /// owned by PARENTCONTROL. Only one equation window exists at a time.
      /// </summary>
      public void DisplayEquation()
      {
         // dispose the image form if exists.
         DisposeForcibly();

         imageViewForm = new Form();
         ImageViewer imageCtl = new ImageViewer();
         // Image.FromFile throws if the file is missing or is not a readable image, and then no
         // window is shown.
         imageCtl.Image = Image.FromFile(m_Filepath);
         imageCtl.Location = new Point(0,0);         
         imageViewForm.Controls.Add(imageCtl);
         imageViewForm.Controls[0].Location = new Point(0,0);
         // The client area is sized to the image, and the viewer control fills it from the
         // top-left corner.
         imageViewForm.Controls[0].Size = imageViewForm.ClientSize = imageCtl.Image.Size;         
         imageViewForm.Text = "Image View";
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageViewer));
         // The window icon is taken from ImageViewer's resources.
         imageViewForm.Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
         
         imageViewForm.MaximizeBox = false;
         imageViewForm.MinimizeBox = true;
         imageViewForm.SizeGripStyle = SizeGripStyle.Hide;
         imageViewForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
         
         // Showing it with an owner keeps the window above the owning control's form, and it
         // closes with that form.
         imageViewForm.Show(this.m_ParentCtl);
      }

      /// <summary>
      /// Safe to call repeatedly because an already disposed form is skipped.
      /// </summary>
      public void DisposeForcibly()
      {
         if (!imageViewForm.IsDisposed)
            imageViewForm.Dispose();
      }
   }

   /// <summary>
   /// Summary description for SystemDataBankArgs.
   /// </summary>
   public class SystemDataBankArgs : EventArgs
   {
      /// <summary>
      /// Carries the library path, databank name, databank type and whether the databank is a
      /// system one to event handlers.
      /// </summary>
      public SystemDataBankArgs(string libraryPath, string databank, string dbtype, bool isSystem)
      {         
         m_libraryPath = libraryPath;
         m_databank    = databank;
         m_dbtype      = dbtype;
         m_isSystem    = isSystem;
      }

      /// <summary>
      /// Leaves every string null and isSystem false until the properties are set.
      /// </summary>
      public SystemDataBankArgs()
      {
      }

      private string m_libraryPath;
      private string m_databank;
      private string m_dbtype;
      private bool   m_isSystem;

      public string LibraryPath
      {
         get
         {
            return m_libraryPath;
         }
         set
         {
            m_libraryPath = value;
         }
      }

      public string DataBank
      {
         get
         {
            return m_databank;
         }
         set
         {
            m_databank = value;
         }
      }

      public string DbType
      {
         get
         {
            return m_dbtype;
         }
         set
         {
            m_dbtype = value;
         }
      }
      public bool isSystem
      {
         get
         {
            return m_isSystem;
         }
         set
         {
            m_isSystem = value;
         }
      }
   }
}
