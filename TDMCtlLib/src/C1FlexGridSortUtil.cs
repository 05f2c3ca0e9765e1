/*
 * Sorts a FlexGrid's rows below its two top rows by one column, working on a temporary copy and
 * carrying each cell's tag data along through C1FlexGridCellStyle. For ALPHA or PENELOUX bank
 * types or a SUMMARY tab, column 0 holds a name shown only on the first row of each group. In that
 * case the copy fills in the blank names, sorts either by name or within each name group, and
 * writes the rows back with repeated names blanked again. Other grids are sorted as a whole.
 * GridElementComparer decides every comparison.
 */
using System;
using System.Collections;
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	public class C1FlexGridSortUtil
	{		
		#region static
		/// <summary>
		/// Grid rows 0 and 1 are never touched; temp row i maps to grid row i+2. A null bank type
		/// or tab name is treated as empty, so the other one alone can select grouped mode.
		/// </summary>
		public static void handleSort(int sortCol,  C1.Win.C1FlexGrid.SortFlags sortOrder, C1.Win.C1FlexGrid.C1FlexGrid grid, string strBankType, string strTabName)
		{
			if (strBankType == null ) strBankType = "";
			if (strTabName == null ) strTabName = "";

			C1.Win.C1FlexGrid.C1FlexGrid tempgrd = new C1.Win.C1FlexGrid.C1FlexGrid();
			// Two fewer rows because the top two grid rows are not copied; a 12-row grid gives 10
			// temp rows.
			tempgrd.Rows.Count = grid.Rows.Count - 2;
			tempgrd.Cols.Count = grid.Cols.Count;

			C1FlexGridCellStyle orgGridStyle = new C1FlexGridCellStyle(grid);
			C1FlexGridCellStyle newGridStyle = new C1FlexGridCellStyle(tempgrd);
			
			string lastCompName = "";
			string thisCompName = null;
			C1FlexGridCellStyle newGridStyle2 = null;
			GridElementComparer comp = null;

			//
			//    *** This section was added to fix a problem where only the first compound is sorted 
			//        for a Pseudo bank. The easy fix is to expand the grid so duplicates exist and then
			//        sort the duplicated grid. Then, remove the duplicate values
			//
			for(int i=0; i < tempgrd.Rows.Count; ++i)
			{
				for(int j=0; j < tempgrd.Cols.Count; ++j)
				{					
					// Grouped-mode test, matched case-insensitively as substrings; the same test
					// appears three times and all three must stay identical for copy, sort and
					// write-back to agree.
					if (
						(strBankType.ToUpper().IndexOf("ALPHA") != -1 || strBankType.ToUpper().IndexOf("PENELOUX") != -1) ||
						(strTabName.ToUpper().IndexOf("SUMMARY") != -1)
						)
					{
						if (j == 0)
						{
							thisCompName = (grid[i + 2,j] != null)? grid[i + 2,j].ToString() : "";
							
							// A blank name takes the last non-blank name above it, so column 0
							// values A, blank, blank, B become A, A, A, B and every row keeps its
							// group through the sort; blanks before the first name stay empty.
							if (thisCompName == "")
							{
								tempgrd[i,j] = lastCompName;
								newGridStyle.setTagData(i, j, orgGridStyle.getTagData(i + 2, j));

							}
							else
							{
								tempgrd[i,j] = thisCompName;
								newGridStyle.setTagData(i, j, orgGridStyle.getTagData(i + 2, j));

								lastCompName = thisCompName;
							}
						}
						else
						{
							tempgrd[i,j] = grid[i + 2,j];
							newGridStyle.setTagData(i, j, orgGridStyle.getTagData(i + 2, j));

						}
					}
					else
					{
						tempgrd[i,j] = grid[i + 2,j];
						newGridStyle.setTagData(i, j, orgGridStyle.getTagData(i + 2, j));

					}					
				}
			}
			// No fixed rows, so the sort covers every copied row.
			tempgrd.Rows.Fixed = 0;

			newGridStyle2 = null;
			comp = null;

			if (
				(strBankType.ToUpper().IndexOf("ALPHA") != -1 || strBankType.ToUpper().IndexOf("PENELOUX") != -1) ||
				(strTabName.ToUpper().IndexOf("SUMMARY") != -1)
				)
			{
				// Ties keep their index order, so sorting by the name column keeps each group
				// together in its original internal order.
				if(sortCol == 0)
				{
					comp = new GridElementComparer(tempgrd, sortCol, sortOrder);
					tempgrd.Sort(comp);
				}
				else
				{							
					C1FlexGrid newGridF = null;
					// Counts the rows in each run of equal names; a name that reappears after a
					// different name makes Hashtable.Add throw, so each name must form a single
					// run.
					System.Collections.Hashtable itemCount = new System.Collections.Hashtable();

					int currentCount = 0;
					int j = 0;
					int shift = 0;
					int shiftGap = 0; //new shift to deal with the saftes grid

					string lastVal = "";
					foreach (Row r in tempgrd.Rows)
					{
						if (r[0] != null || !r[0].ToString().Equals(""))
						{
							if (lastVal != r[0].ToString())
							{
								lastVal = r[0].ToString();
								currentCount = 1;
								itemCount.Add(lastVal, currentCount);
							}
							else
							{
								currentCount ++;
								itemCount[lastVal] = currentCount;
							}
						}
					}

					lastVal = "";
					for(int i=0; i < tempgrd.Rows.Count;++i)
					{
						// At each name change the previous group's sub-grid is sorted and written
						// back from row i minus its size; with groups A of 3 rows and B of 2, the
						// change at i = 3 writes A to rows 0 to 2.
						if(!tempgrd[i,0].ToString().Equals(lastVal))
						{
							lastVal = tempgrd[i,0].ToString();

							if (newGridF != null)
							{
								comp = new GridElementComparer(newGridF, sortCol, sortOrder);
								newGridF.Sort(comp);

								shiftGap = i - currentCount;
								
								for (j=0; j < newGridF.Rows.Count; ++j)
								{
									for(int k=0; k < newGridF.Cols.Count;++k)
									{
										tempgrd[shiftGap,k] = 	newGridF[j,k];
										newGridStyle.setTagData(shiftGap, k, newGridStyle2.getTagData(j, k));

									}
									++shiftGap;
								}
								newGridF.Dispose();
							}

							// Size of the group that starts here, used for its sub-grid and for
							// its later write-back offset.
							currentCount = (int)itemCount[(string)tempgrd[i,0].ToString()];

							newGridF = new C1FlexGrid();			

							newGridF.Rows.Count = currentCount;
							newGridF.Cols.Count = tempgrd.Cols.Count;
				
							newGridF.Rows.Fixed = 0;
				
							newGridF.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.MultiColumn;

							newGridStyle2 = new C1FlexGridCellStyle(newGridF);							
							shift = 0;
						}

						for(int k=0; k < tempgrd.Cols.Count; ++k)
						{
							newGridF[shift,k] = 	tempgrd[i,k];
							newGridStyle2.setTagData(shift, k, newGridStyle.getTagData(i, k));

						}
						++shift;
					}
				
					//
					//within final of above if statement need repeat
					//
					if (newGridF != null)
					{
						// Compare reads only the two rows, its column and its order, so a comparer
						// built for an earlier sub-grid still works; one is created here only when
						// there was a single group.
						if (comp == null)
						{
							comp = new GridElementComparer(newGridF, sortCol, sortOrder);
						}

						newGridF.Sort(comp);
				
						shiftGap = tempgrd.Rows.Count - currentCount;
						
						for (j=0; j < newGridF.Rows.Count; ++j)
						{
							for(int k=0; k < newGridF.Cols.Count;++k)
							{
								tempgrd[shiftGap,k] = 	newGridF[j,k];
								newGridStyle.setTagData(shiftGap, k, newGridStyle2.getTagData(j, k));

							}
							++shiftGap;
						}
					}
					if (newGridF != null) newGridF.Dispose();
				}
			}
			else
			{
				comp = new GridElementComparer(tempgrd, sortCol, sortOrder);
				tempgrd.Sort(comp);
			}

			// Write-back restores the layout with blank names below the first row: column 0 keeps
			// a name only where it differs from the row above, so A, A, B becomes A, blank, B.
			lastCompName = "";
			for(int i=0; i < tempgrd.Rows.Count; ++i)
			{
				for(int j=0; j < tempgrd.Cols.Count; ++j)
				{	
					if (
						(strBankType.ToUpper().IndexOf("ALPHA") != -1 || strBankType.ToUpper().IndexOf("PENELOUX") != -1) ||
						(strTabName.ToUpper().IndexOf("SUMMARY") != -1)
						)
					{
						if (j == 0)
						{
							thisCompName = (tempgrd[i,j] != null)? tempgrd[i,j].ToString() : "";
							if (thisCompName != lastCompName)
							{
								grid[i+2,j] = thisCompName;
								orgGridStyle.setTagData(i + 2, j, newGridStyle.getTagData(i, j));

								lastCompName = thisCompName;
							}
							else
							{
								grid[i+2,j] = "";
								orgGridStyle.setTagData(i + 2, j, newGridStyle.getTagData(i, j));

							}
						}
						else
						{
							grid[i+2,j] = tempgrd[i,j];
							orgGridStyle.setTagData(i + 2, j, newGridStyle.getTagData(i, j));


						}
					}
					else
					{
						grid[i + 2,j] = tempgrd[i,j];
						orgGridStyle.setTagData(i + 2, j, newGridStyle.getTagData(i, j));
					}					
				}
			}
			if (tempgrd != null) tempgrd.Dispose();
		}	
		#endregion
	}
}
