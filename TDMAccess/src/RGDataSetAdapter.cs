/*
 * Reads a data set's calculated grid from RGDataAccess into DataRow lists and writes edited rows
 * back through SetDataGridCalcArr. GetDataRows sets noOfRows, which sizes the arrays built by
 * SetDataRows, so it must run first; otherwise zero rows are written. SetDataRows sends
 * uncertainties, unit codes, weighings and ignore flags, but not DataPoint values.
 */
using System.Collections;

namespace TDMAccess
{
    public class RGDataSetAdapter
    {
        private ArrayList dataRows = new ArrayList();
        private RGDataSet rgDataSet;
        /// <summary>
        /// Set only by GetDataRows; SetDataRows reads exactly this many rows.
        /// </summary>
        private int noOfRows;
        private DataTableColInfo[] dataTableColInfo;

        public RGDataSetAdapter(RGDataSet rgDataSet, DataTableColInfo[] dataTableColInfo)
        {
            this.rgDataSet = rgDataSet;
            this.dataTableColInfo = dataTableColInfo;
        }

        /// <summary>
        /// With no stored grid data the result is 0 rows. With stored data but an empty calculation
        /// result it is 12 placeholder rows. Otherwise there is one filled row per first-dimension
        /// entry of the uncertainty array.
        /// </summary>
        public ArrayList GetDataRows(out int noOfRows)
        {
            dataRows.Clear();

            ArrayList dataArr = new ArrayList();
            RGDataAccess rgDataAccess = RGDataAccess.getInstance();

            // The grid data only decides whether the calculation arrays are fetched.
            if (rgDataAccess.GetDataGridDataArr(rgDataSet.caseId, rgDataSet.dataSetId).Count > 0)
            {
                dataArr = rgDataAccess.GetDataGridCalcArr(rgDataSet.caseId,
                    rgDataSet.scenarioId, rgDataSet.dataSetId);
            }
            else
            {
                // The early returns hand back the internal list itself, not a copy.
                this.noOfRows = 0;
                dataRows.Capacity = 0;
                InitializeDataRows();
                noOfRows = this.noOfRows;
                return dataRows;
            }

            if (dataArr.Count == 0)
            {
                // Capacity starts at 10 and grows as InitializeDataRows adds all 12 rows.
                this.noOfRows = 12;
                dataRows.Capacity = this.noOfRows - 2;
                InitializeDataRows();
                noOfRows = this.noOfRows;
                return dataRows;
            }

            // Calculation arrays by index: values, uncertainties, unit codes, per-row weighings
            // and per-row ignore flags.
            double[,] dDataPts = (double[,])dataArr[0];
            double[,] dUncertVals = (double[,])dataArr[1];
            int[,] dUncertUom = (int[,])dataArr[2];
            double[] dWeighing = (double[])dataArr[3];
            int[] iIgnoreFlag = (int[])dataArr[4];

            dataRows.Capacity = dUncertVals.GetLength(0);
            this.noOfRows = dUncertVals.GetLength(0);
            noOfRows = this.noOfRows;

            InitializeDataRows();

            // Columns follow dataTableColInfo, so the 2-D arrays need at least that many columns.
            for (int index = 0; index < dataRows.Count; index++)
            {
                ArrayList tempDataRow = ((DataRow)dataRows[index]).data;

                for (int colCounter = 0; colCounter < tempDataRow.Count; colCounter++)
                {
                    DataItem dataPtDesc = (DataItem)tempDataRow[colCounter];

                    dataPtDesc.DataPoint = dDataPts[index, colCounter];
                    dataPtDesc.Uncertainity = dUncertVals[index, colCounter];

                    // Same code mapping as RGDataSet. Afterwards, only an ignore flag of exactly 1
                    // marks the row as ignored.
                    if (dUncertUom[index, colCounter] == 0)
                    {
                        dataPtDesc.Indicator = "D";
                    }
                    else if (dUncertUom[index, colCounter] == 1)
                    {
                        dataPtDesc.Indicator = "%";
                    }
                    else
                    {
                        dataPtDesc.Indicator = "";
                    }

                    tempDataRow[colCounter] = dataPtDesc;
                }

                ((DataRow)dataRows[index]).weighing = dWeighing[index];
                ((DataRow)dataRows[index]).ignore = (iIgnoreFlag[index] == 1) ? true : false;
                ((DataRow)dataRows[index]).data = tempDataRow;
            }

            // ArrayList.Clone is shallow, so the caller gets a new list holding the same DataRow
            // objects the adapter keeps.
            return (ArrayList)dataRows.Clone();
        }

        public int GetNoOfColumns()
        {
            // Returns -1 when no column info was given.
            if (dataTableColInfo != null)
                return dataTableColInfo.Length;
            else
                return -1;
        }

        /// <summary>
        /// Reads the first noOfRows rows across all columns, so the list must be at least that long
        /// and that wide. The out parameter returns this adapter's data set.
        /// </summary>
        public void SetDataRows(ArrayList dataRows, out RGDataSet rgDataSet)
        {
            ArrayList incoming = new ArrayList(dataRows);
            this.dataRows.Clear();
            this.dataRows.AddRange(incoming);
            dataRows = incoming;

            int noOfCols = dataTableColInfo.Length;
            DataRow dataRow;
            DataItem dataPtDesc;
            double[,] dUncertVals = new double[noOfRows, noOfCols];
            int[,] dUncertUom = new int[noOfRows, noOfCols];
            double[] dweighings = new double[noOfRows];
            int[] dignoreFlags = new int[noOfRows];

            for (int rowCounter = 0; rowCounter < noOfRows; rowCounter++)
            {
                dataRow = (DataRow)dataRows[rowCounter];

                for (int colCounter = 0; colCounter < noOfCols; colCounter++)
                {
                    dataPtDesc = (DataItem)(dataRow.data[colCounter]);

                    dUncertVals[rowCounter, colCounter] = dataPtDesc.Uncertainity;

                    // "D" gives 0 and "%" gives 1; null, empty or other text gives LUndef. A code
                    // of 7 read as "" is therefore written back as LUndef.
                    if (dataPtDesc.Indicator != null && !dataPtDesc.Indicator.Equals(""))
                    {
                        if (dataPtDesc.Indicator.Equals("D"))
                            dUncertUom[rowCounter, colCounter] = 0;
                        else if (dataPtDesc.Indicator.Equals("%"))
                            dUncertUom[rowCounter, colCounter] = 1;
                        else
                            dUncertUom[rowCounter, colCounter] = RGDataSet.LUndef;
                    }
                    else
                        dUncertUom[rowCounter, colCounter] = RGDataSet.LUndef;
                }

                dweighings[rowCounter] = dataRow.weighing;
                dignoreFlags[rowCounter] = dataRow.ignore ? 1 : 0;
            }

            RGDataAccess rgDataAccess = RGDataAccess.getInstance();
            rgDataAccess.SetDataGridCalcArr(this.rgDataSet.caseId, this.rgDataSet.scenarioId,
                this.rgDataSet.dataSetId, dUncertVals, dUncertUom, dweighings, dignoreFlags);
            rgDataSet = this.rgDataSet;
        }

        /// <summary>
        /// Appends placeholder rows without clearing, so callers clear dataRows first.
        /// </summary>
        private void InitializeDataRows()
        {
            for (int i = 0; i < noOfRows; i++)
            {
                DataRow row = new DataRow();
                for (int j = 0; j < dataTableColInfo.Length; j++)
                {
                    DataItem dataItem =
                        new DataItem(RGDataSet.DUndef, RGDataSet.DUndef, "");
                    row.add(dataItem);
                }

                dataRows.Add(row);
            }
        }
    }
}
