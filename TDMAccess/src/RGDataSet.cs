/*
 * Loads one data set's description, setup, grid values and table-generation slate from
 * RGDataAccess into public fields, keyed by caseId and dataSetId. QueryData fills only the group
 * of fields chosen by the tab page, and ALL runs the setup load, then the table load, then
 * resolves the slate name. The table load builds dataRows as DataRow lists of DataItem cells. Only
 * the members without XmlIgnore take part in XML serialization.
 */
using System.Xml.Serialization;

namespace TDMAccess
{
    public class RGDataSet
    {
        [XmlIgnore] public int caseId;
        [XmlIgnore] public int dataSetId;
        [XmlIgnore] public int scenarioId;
        /// <summary>
        /// Serialized XML uses these element names rather than the field names, so existing XML
        /// depends on these exact spellings.
        /// </summary>
        [XmlElement(ElementName = "Desciption")] public string description;
        [XmlElement(ElementName = "LitReference")] public string litRef;
        [XmlElement(ElementName = "FileReference")] public string fileRef;
        [XmlIgnore] public System.Collections.ArrayList compsSelected;
        [XmlIgnore] public System.Collections.ArrayList dataVariableList;
        /// <summary>
        /// Marks a cell with no value; every placeholder cell's value and uncertainty starts as
        /// this.
        /// </summary>
        [XmlIgnore] public const double DUndef = -1.5E+35;
        [XmlIgnore] public const int LUndef = -2111111111;
        public string dataType;
        [XmlIgnore] public bool exptDataFlag;
        [XmlIgnore] public bool uncertFlag;
        [XmlIgnore] public bool allCompFlag;
        /// <summary>
        /// Set from the setup data: 1 fills isoTData, 2 fills isoPData, 3 fills both, and 0 fills
        /// neither.
        /// </summary>
        [XmlIgnore] public int isoCond;
        [XmlIgnore] public IsoCondInfo isoPData;
        [XmlIgnore] public IsoCondInfo isoTData;
        [XmlIgnore] public double dataSetWeighFactor;
        [XmlIgnore] public DataTableColInfo[] dataColInfo;
        [XmlIgnore] public bool weighingFlag;
        [XmlIgnore] public bool ignoreDataSetFlag;

        public RGDataSet()
        {
            isoPData = new IsoCondInfo();
            isoTData = new IsoCondInfo();
        }

        [XmlIgnore]
        public DataTableColInfo[] DATACOLINFO
        {
            // Each read calls RGUtil.getColInfoArr again and overwrites dataColInfo, so the field
            // holds only whatever the last read returned.
            get
            {
                dataColInfo = RGUtil.getColInfoArr(caseId, dataSetId);
                return dataColInfo;
            }
        }

        /// <summary>
        /// Starts true and changes only on a DATABLE query whose misc flag list has entries.
        /// </summary>
        [XmlIgnore] public bool isMoleBasis = true;
        [XmlIgnore] public System.Collections.ArrayList dataRows = new System.Collections.ArrayList();

        public bool propMoleBasis;
        private string m_TableGenMethSlate;

        public string METHODSLATEFORTABLEGEN
        {
            get { return m_TableGenMethSlate; }
            set { m_TableGenMethSlate = value; }
        }

        /// <summary>
        /// Does nothing unless caseId and dataSetId are both positive.
        /// </summary>
        public void QueryData(RGDataAccess rgAccess, RGUtil rgUtilObj, e_DSTABPAGE eDataPage)
        {
            if ((caseId > 0) && (dataSetId > 0))
            {
                switch (eDataPage)
                {
                    case e_DSTABPAGE.DATASETUP:
                        // Positions 0 to 2 hold the text for description, litRef and fileRef. A
                        // null list leaves all three unchanged.
                        System.Collections.ArrayList descFieldsAL = rgAccess.GetDescFields(caseId, dataSetId);
                        if (descFieldsAL != null)
                        {
                            description = descFieldsAL[0].ToString();
                            litRef = descFieldsAL[1].ToString();
                            fileRef = descFieldsAL[2].ToString();
                        }

                        compsSelected = rgAccess.getDataSetComps(caseId, dataSetId);
                        fetchSelectedDataVariable(rgAccess, rgUtilObj);

                        // Any nonzero result counts as true.
                        propMoleBasis = rgAccess.GetPropIsMoleBasis(caseId, dataSetId) != 0;
                        break;
                    case e_DSTABPAGE.DATABLE:
                        System.Collections.ArrayList miscFlagAL = rgAccess.getMiscFlag(caseId, dataSetId);
                        // Entries 1 to 3 are bool arrays whose first element is taken. isMoleBasis
                        // comes from entry 1 of the GetCompIsMoleBas result.
                        if (miscFlagAL.Count > 0)
                        {
                            isMoleBasis = (bool)rgAccess.GetCompIsMoleBas(caseId, dataSetId)[1];
                            exptDataFlag = ((bool[])miscFlagAL[1])[0];
                            uncertFlag = ((bool[])miscFlagAL[2])[0];
                            allCompFlag = ((bool[])miscFlagAL[3])[0];
                        }

                        fetchDataTableInfo(rgAccess);
                        break;
                    case e_DSTABPAGE.DATAGENERATION:
                        // Nothing is loaded for this page.
                        break;
                    case e_DSTABPAGE.ALL:
                        QueryData(rgAccess, rgUtilObj, e_DSTABPAGE.DATASETUP);
                        QueryData(rgAccess, rgUtilObj, e_DSTABPAGE.DATABLE);
                        // Maps each slate name (key) to its id (value); values are compared after
                        // conversion through their string form.
                        System.Collections.Hashtable slateIds = rgAccess.getmethodslates(caseId, dataSetId);
                        int currGenSlId = rgAccess.GetMethodSlateForTableGen(caseId, dataSetId);

                        // Takes the first matching name: {A: 3, B: 5} with current id 5 gives "B".
                        // With no match, m_TableGenMethSlate keeps its earlier value, and with
                        // duplicate ids the winner depends on Hashtable enumeration order.
                        foreach (object slate in slateIds.Keys)
                        {
                            if (currGenSlId == System.Convert.ToInt32(slateIds[slate].ToString()))
                            {
                                m_TableGenMethSlate = slate.ToString();
                                break;
                            }
                        }

                        break;
                }
            }
        }

        public void QueryData(RGDataAccess rgAccess, RGUtil rgUtilObj)
        {
            QueryData(rgAccess, rgUtilObj, e_DSTABPAGE.ALL);
        }

        private void fetchSelectedDataVariable(RGDataAccess rgAccess, RGUtil rgUtilObj)
        {
            // Setup entries by index: 0 is the data type code, 1 is the isoCond code or null, 2
            // and 3 are the isoPData and isoTData lists, 4 is a count and 5 holds the variable
            // codes. Short arrays are read at element 0.
            System.Collections.ArrayList dataSetupAL = rgAccess.getDataSetUpInfo(caseId, dataSetId);

            dataType = rgUtilObj.getDataType(((short[])dataSetupAL[0])[0]);

            // The variable list is rebuilt only for a positive count; otherwise dataVariableList
            // keeps its previous value.
            if (((short[])dataSetupAL[4])[0] > 0)
            {
                short[] dataVarInt = (short[])dataSetupAL[5];
                dataVariableList =
                    rgUtilObj.getDataVarList(new System.Collections.ArrayList(dataVarInt));
            }

            // Reset first so that a null entry 1 leaves isoCond at 0.
            isoCond = 0;
            if (dataSetupAL[1] != null)
            {
                isoCond = ((short[])dataSetupAL[1])[0];
                if ((isoCond == 3) || (isoCond == 2))
                {
                    // Each condition list holds val, unc, uBas and uom at positions 0 to 3,
                    // converted through their string forms.
                    System.Collections.ArrayList isoPArr = (System.Collections.ArrayList)dataSetupAL[2];
                    isoPData.val = System.Convert.ToDouble(isoPArr[0].ToString());
                    isoPData.unc = System.Convert.ToDouble(isoPArr[1].ToString());
                    isoPData.uBas = System.Convert.ToInt16(isoPArr[2].ToString());
                    isoPData.uom = isoPArr[3].ToString();
                }

                if ((isoCond == 3) || (isoCond == 1))
                {
                    System.Collections.ArrayList isoTArr = (System.Collections.ArrayList)dataSetupAL[3];
                    isoTData.val = System.Convert.ToDouble(isoTArr[0].ToString());
                    isoTData.unc = System.Convert.ToDouble(isoTArr[1].ToString());
                    isoTData.uBas = System.Convert.ToInt16(isoTArr[2].ToString());
                    isoTData.uom = isoTArr[3].ToString();
                }
            }
        }

        /// <summary>
        /// Row count is the first dimension of the unit code array and column count is the
        /// DATACOLINFO length, so the grid arrays need at least that many columns.
        /// </summary>
        private void fetchDataTableInfo(RGDataAccess rgAccess)
        {
            System.Collections.ArrayList dataGridAL = rgAccess.GetDataGridDataArr(caseId, dataSetId);
            // Cleared before the empty check so that an empty grid leaves no rows from an earlier
            // query.
            dataRows.Clear();

            if (dataGridAL.Count == 0)
            {
                return;
            }

            double[,] dDataPts = (double[,])dataGridAL[0];
            double[,] dUncertVals = (double[,])dataGridAL[1];
            int[,] dUncertUom = (int[,])dataGridAL[2];

            dataRows.Capacity = dUncertUom.GetLength(0);

            DataTableColInfo[] dataColInfo = DATACOLINFO;

            // The first pass builds DUndef placeholder cells; the second pass overwrites each one
            // with grid data.
            for (int index = 0; index < dUncertUom.GetLength(0); index++)
            {
                DataRow dataRow = new DataRow();

                for (int colCounter = 0; colCounter < dataColInfo.Length; colCounter++)
                {
                    DataItem dataItem =
                        new DataItem(DUndef, DUndef, "");
                    dataRow.add(dataItem);
                }

                dataRows.Add(dataRow);
            }

            for (int index = 0; index < dataRows.Count; index++)
            {
                System.Collections.ArrayList tempDataRow = ((DataRow)dataRows[index]).data;

                for (int colCounter = 0; colCounter < tempDataRow.Count; colCounter++)
                {
                    DataItem dataPtDesc = (DataItem)tempDataRow[colCounter];

                    dataPtDesc.DataPoint = dDataPts[index, colCounter];
                    dataPtDesc.Uncertainity = dUncertVals[index, colCounter];

                    // Code 0 becomes "D", code 1 becomes "%", and any other code becomes empty, so
                    // codes {1, 7} give "%" and "".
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

                ((DataRow)dataRows[index]).data = tempDataRow;
            }
        }
    }
}
