using System;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;

namespace TDMAccess
{
    /// <summary>The fixed value of an isothermal or isobaric data set, with its uncertainty.</summary>
    public class IsoCondInfo
    {
        public double val;
        public double unc;
        public short uBas;
        public string uom;
    }

    /// <summary>One column of a data set's table, as written to XML.</summary>
    public class DataTableInfo
    {
        public string name;
        public string dim;
        public string uom;
    }

    /// <summary>The header of a regression case.</summary>
    public class RegressCase
    {
        public int CaseId;
        public string CaseName;
        public string Problem;
        public string ProjName;
        public string Description;
        public string User;
        public string caseUOMSlate;
        public string[] caseSearchOrder;
    }

    /// <summary>One regression parameter of a scenario.</summary>
    public class RGScenarioParam
    {
        public string ParamNm;
        public double InitialValue;
        public double ParamValue;
        public double LoBound;
        public double UpBound;
        public bool FixedParam;
    }

    /// <summary>The parameters of one component pair of a scenario.</summary>
    public class RGScenarioBinParams
    {
        public string CompiNm;
        public string CompjNm;
        public ArrayList Params;
    }

    /// <summary>A calculation scenario: its calculation option, data sets, description and parameters.</summary>
    public class RGScenario
    {
        public string CaseNm;
        public string ScenarioNm;
        public string CalcOptNm;
        public ArrayList DataSets;
        public string Desc;
        [XmlIgnore] public ArrayList RGParams = new ArrayList();

        public void SetRGParams(ArrayList rgParams)
        {
            RGParams = rgParams;
        }
    }

    /// <summary>A scenario in the form that is written to XML and written back into a case.</summary>
    public class RGScenarioXml
    {
        public string CaseName;
        public string ScenarioName;
        public string CalcOptName;
        public string Description;
        public string[] DataSets;
        [XmlIgnore] public ArrayList RGParams;
        /// <summary>The calculation grid of each data set, by data set name.</summary>
        [XmlIgnore] public Hashtable DataGridCalcs = new Hashtable();

        public RGScenarioXml() { }

        public RGScenarioXml(RGScenario scenario)
        {
            CaseName = scenario.CaseNm;
            ScenarioName = scenario.ScenarioNm;
            CalcOptName = scenario.CalcOptNm;
            Description = scenario.Desc;
            DataSets = (scenario.DataSets ?? new ArrayList()).Cast<object>().Select(d => d.ToString()).ToArray();
            RGParams = scenario.RGParams;
        }

        /// <summary>
        /// Reads the calculation grids of the scenario's data sets from the scenario of this name
        /// in the case, when the case holds one.
        /// </summary>
        public void setDataGridCalcs()
        {
            RGDataAccess rg = RGDataAccess.getInstance();
            int caseId = rg.getRegressCaseId(CaseName);
            int scenarioId = caseId > 0 ? rg.getScenario(caseId, ScenarioName) : -1;
            DataGridCalcs.Clear();
            if (scenarioId <= 0)
                return;
            foreach (string dataSet in DataSets)
            {
                int dataSetId = (int)rg.getDSId(caseId, dataSet);
                if (dataSetId > 0)
                    DataGridCalcs[dataSet] = rg.GetDataGridCalcArr(caseId, scenarioId, dataSetId);
            }
        }

        /// <summary>
        /// Writes the scenario into the scenario of its name in its case: calculation option,
        /// data sets, description, parameters and calculation grids. The case must hold the
        /// scenario, the calculation option and the data sets already.
        /// </summary>
        public bool PersistToServer(RGScenarioXml scenario)
        {
            RGDataAccess rg = RGDataAccess.getInstance();
            int caseId = rg.getRegressCaseId(scenario.CaseName);
            int scenarioId = caseId > 0 ? rg.getScenario(caseId, scenario.ScenarioName) : -1;
            if (scenarioId <= 0)
                return false;
            int calcOptId = rg.getCalcOption(caseId, scenario.CalcOptName ?? "");
            if (calcOptId > 0)
                rg.SetCalcOptions(caseId, scenario.ScenarioName, calcOptId);
            foreach (string dataSet in scenario.DataSets)
            {
                int dataSetId = (int)rg.getDSId(caseId, dataSet);
                if (dataSetId <= 0)
                    continue;
                rg.addDataSetScen(caseId, scenario.ScenarioName, dataSetId);
                ArrayList grid = (ArrayList)scenario.DataGridCalcs[dataSet];
                if (grid != null && grid.Count == 4)
                    rg.SetDataGridCalcArr(caseId, scenarioId, dataSetId, (double[,])grid[0], (int[,])grid[1], (double[])grid[2], (int[])grid[3]);
            }
            rg.setScenarioDescription(caseId, scenarioId, scenario.Description ?? "");
            if (scenario.RGParams != null)
                rg.SetParamsAttrs(caseId, scenarioId, scenario.RGParams);
            return true;
        }
    }

    /// <summary>A data set in the form that is read from files and written into a case.</summary>
    public class RGDataSetXML : RGDataSet
    {
        private DataTableInfo[] dataTableInfo;

        public string dataSetName;

        /// <summary>The table's columns; setting them sizes the column information to match.</summary>
        public DataTableInfo[] DATATABLEINFO
        {
            get { return dataTableInfo; }
            set
            {
                dataTableInfo = value;
                dataColInfo = new DataTableColInfo[value == null ? 0 : value.Length];
            }
        }

        public IsoCondInfo ISOTDATA
        {
            get { return isoTData; }
            set { isoTData = value; }
        }

        /// <summary>
        /// Writes the data set into the case of that name: a new data set unless replaceExisting
        /// lets an existing one of the same name take it; its components, setup, flags and, unless
        /// setupOnly, its rows. Returns false when the case is unknown or the data set can't be
        /// made.
        /// </summary>
        public bool persistToServer(RGDataSetXML dataSet, string caseName, bool replaceExisting, bool setupOnly)
        {
            RGDataAccess rg = RGDataAccess.getInstance();
            RGUtil util = RGUtil.getInstance();
            int newCaseId = rg.getRegressCaseId(caseName);
            if (newCaseId <= 0)
                return false;
            int id = (int)rg.getDSId(newCaseId, dataSet.dataSetName);
            if (id > 0 && !replaceExisting)
                return false;
            if (id <= 0)
                id = rg.AddNewDataSet(newCaseId, dataSet.dataSetName);
            if (id <= 0)
                return false;
            dataSet.caseId = newCaseId;
            dataSet.dataSetId = id;
            rg.addDataSetComponents(newCaseId, id, dataSet.compsSelected ?? new ArrayList());
            short[] vars = util.getDataVarInfo(dataSet.dataVariableList ?? new ArrayList()).Cast<DSVarInfo>().Select(v => (short)v._enum).ToArray();
            rg.setDataSetUpInfo(newCaseId, id, util.getDataTypeEnum(dataSet.dataType), dataSet.isoCond, dataSet.isoPData, dataSet.isoTData, vars);
            int cols = dataSet.dataColInfo == null ? 0 : dataSet.dataColInfo.Length;
            if (!setupOnly && dataSet.dataRows.Count > 0 && cols > 0)
            {
                int rows = dataSet.dataRows.Count;
                double[,] meas = new double[rows, cols], uncert = new double[rows, cols];
                int[,] basis = new int[rows, cols];
                for (int r = 0; r < rows; r++)
                {
                    DataItem[] items = ((DataRow)dataSet.dataRows[r]).data.Cast<DataItem>().ToArray();
                    for (int c = 0; c < cols; c++)
                    {
                        meas[r, c] = c < items.Length ? items[c].DataPoint : DUndef;
                        uncert[r, c] = c < items.Length ? items[c].Uncertainity : DUndef;
                        basis[r, c] = c < items.Length && items[c].Indicator == "%" ? 1 : (c < items.Length && items[c].Indicator == "D" ? 0 : LUndef);
                    }
                }
                rg.SetDataGridDataArr(newCaseId, id, rows, meas, uncert, basis, dataSet.dataColInfo.Select(col => col.uom).ToArray(),
                    Enumerable.Repeat(DUndef, cols).ToArray(), Enumerable.Repeat(LUndef, cols).ToArray());
            }
            rg.setMiscFlag(newCaseId, id, dataSet.isMoleBasis ? 0 : 1, dataSet.exptDataFlag, dataSet.uncertFlag, dataSet.allCompFlag, dataSet.propMoleBasis);
            return true;
        }
    }
}
