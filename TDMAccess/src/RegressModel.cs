using System;
using System.Collections;
using System.IO;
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

        [XmlIgnore]
        public string UOM { get { return uom; } set { uom = value; } }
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

        /// <summary>The fitted value as text.</summary>
        [XmlIgnore]
        public string FinalValue { get { return ParamValue.ToString("R"); } }
    }

    /// <summary>The parameters of one component pair of a scenario.</summary>
    public class RGScenarioBinParams
    {
        public string CompiNm;
        public string CompjNm;
        [XmlArrayItem(typeof(RGScenarioParam))]
        public ArrayList Params;
    }

    /// <summary>
    /// A calculation scenario: its calculation option, data sets, description and parameters
    /// (RGScenarioParam for pure components, one RGScenarioBinParams per pair otherwise), the
    /// flash specification of each data set, the parameter count in use, the positions of the
    /// parameters named n and n-1 and the sums of squares of its last run.
    /// </summary>
    public class RGScenario
    {
        public string CaseNm;
        public string ScenarioNm;
        public string CalcOptNm;
        public ArrayList DataSets;
        public string Desc;
        public ArrayList RegParams = new ArrayList();
        public Hashtable FlashSpec = new Hashtable();
        public int ActiveParams;
        public int N;
        public int NMinus1;
        public double InitSSQ;
        public double FinalSSQ;

        public void SetRGParams(ArrayList rgParams)
        {
            RegParams = rgParams;
        }

        /// <summary>Sets the parameters of a pair, in place of those it had.</summary>
        public void SetBinParams(RGScenarioBinParams pair)
        {
            for (int i = 0; i < RegParams.Count; i++)
            {
                RGScenarioBinParams p = RegParams[i] as RGScenarioBinParams;
                if (p != null && p.CompiNm == pair.CompiNm && p.CompjNm == pair.CompjNm)
                {
                    RegParams[i] = pair;
                    return;
                }
            }
            RegParams.Add(pair);
        }

        /// <summary>
        /// Drops the parameters (after the calculation option changed, they no longer fit it);
        /// isPropNfeDependent tells whether they depend on the pairs of the data (binary
        /// classes) rather than on a pure component.
        /// </summary>
        public void ResetRGParams(bool isPropNfeDependent)
        {
            RegParams = new ArrayList();
            ActiveParams = 0;
            N = NMinus1 = 0;
        }

        /// <summary>Clears the initial estimates of the parameters named n and n-1.</summary>
        public void ResetPrevInitEst()
        {
            foreach (int i in new[] { N, NMinus1 })
            {
                RGScenarioParam p = i >= 0 && i < RegParams.Count ? RegParams[i] as RGScenarioParam : null;
                if (p != null)
                    p.InitialValue = RGDataSet.DUndef;
            }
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
        [XmlArrayItem(typeof(RGScenarioParam)), XmlArrayItem(typeof(RGScenarioBinParams))]
        public ArrayList RGParams;
        public double InitSSQ;
        public double FinalSSQ;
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
            RGParams = scenario.RegParams;
            InitSSQ = scenario.InitSSQ;
            FinalSSQ = scenario.FinalSSQ;
        }

        /// <summary>The scenario these fields describe.</summary>
        public RGScenario ToRGScenario()
        {
            return new RGScenario
            {
                CaseNm = CaseName, ScenarioNm = ScenarioName, CalcOptNm = CalcOptName, Desc = Description,
                DataSets = new ArrayList(DataSets ?? new string[0]), RegParams = RGParams ?? new ArrayList(),
                InitSSQ = InitSSQ, FinalSSQ = FinalSSQ
            };
        }

        /// <summary>
        /// The file a scenario's last committed state is kept in, in the user's folder, until it
        /// is rolled back to.
        /// </summary>
        public static string XmlPath(string scenarioName)
        {
            return TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\" + "RGScenario_" + scenarioName + ".xml";
        }

        /// <summary>Keeps the scenario in its file (XmlPath).</summary>
        public void PersistToXml()
        {
            using (StreamWriter w = new StreamWriter(XmlPath(ScenarioName)))
                new XmlSerializer(typeof(RGScenarioXml)).Serialize(w, this);
        }

        /// <summary>Reads a scenario kept with PersistToXml into these fields and writes it into its case.</summary>
        public bool PersistToServer(string xmlPath)
        {
            RGScenarioXml saved;
            using (StreamReader r = new StreamReader(xmlPath))
                saved = (RGScenarioXml)new XmlSerializer(typeof(RGScenarioXml)).Deserialize(r);
            CaseName = saved.CaseName;
            ScenarioName = saved.ScenarioName;
            CalcOptName = saved.CalcOptName;
            Description = saved.Description;
            DataSets = saved.DataSets ?? new string[0];
            RGParams = saved.RGParams;
            InitSSQ = saved.InitSSQ;
            FinalSSQ = saved.FinalSSQ;
            return PersistToServer(this);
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

        [XmlIgnore]
        public string DATASETNAME { get { return dataSetName; } set { dataSetName = value; } }

        // The rest of the data set, as a regression case file (RegressCaseXML) holds it.

        [XmlArrayItem("Component")]
        public string[] COMPONENTS
        {
            get { return compsSelected == null ? null : compsSelected.Cast<object>().Select(c => c.ToString()).ToArray(); }
            set { compsSelected = value == null ? null : new ArrayList(value); }
        }

        [XmlArrayItem("Variable")]
        public string[] VARIABLES
        {
            get { return dataVariableList == null ? null : dataVariableList.Cast<object>().Select(v => v.ToString()).ToArray(); }
            set { dataVariableList = value == null ? null : new ArrayList(value); }
        }

        public int ISOCOND { get { return isoCond; } set { isoCond = value; } }

        public IsoCondInfo ISOPDATA { get { return isoPData; } set { isoPData = value; } }

        public bool MOLEBASIS { get { return isMoleBasis; } set { isMoleBasis = value; } }
        public bool EXPTDATA { get { return exptDataFlag; } set { exptDataFlag = value; } }
        public bool UNCERTDATA { get { return uncertFlag; } set { uncertFlag = value; } }
        public bool ALLCOMPS { get { return allCompFlag; } set { allCompFlag = value; } }

        /// <summary>The unit of each column of the table.</summary>
        [XmlArrayItem("Uom")]
        public string[] UOMS
        {
            get { return dataColInfo == null ? null : dataColInfo.Select(c => c.uom).ToArray(); }
            set { dataColInfo = value == null ? null : value.Select(u => new DataTableColInfo { uom = u }).ToArray(); }
        }

        /// <summary>The table's rows: each column's value, uncertainty and its basis (% or D).</summary>
        [XmlArrayItem("Row")]
        public DataRowXml[] ROWS
        {
            get
            {
                return dataRows.Cast<DataRow>().Select(r => new DataRowXml
                {
                    Values = r.data.Cast<DataItem>().Select(i => i.DataPoint).ToArray(),
                    Uncertainties = r.data.Cast<DataItem>().Select(i => i.Uncertainity).ToArray(),
                    Bases = r.data.Cast<DataItem>().Select(i => i.Indicator).ToArray()
                }).ToArray();
            }
            set
            {
                dataRows = new ArrayList();
                foreach (DataRowXml x in value ?? new DataRowXml[0])
                {
                    DataRow row = new DataRow();
                    for (int c = 0; c < x.Values.Length; c++)
                        row.add(new DataItem(x.Values[c], x.Uncertainties[c], x.Bases[c] ?? ""));
                    dataRows.Add(row);
                }
            }
        }

        /// <summary>Writes the data set into the case of that name, as a new data set.</summary>
        public bool persistToServer(RGDataSetXML dataSet, string caseName)
        {
            return persistToServer(dataSet, caseName, false, false);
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

    /// <summary>One row of a data set's table in a regression case file.</summary>
    public class DataRowXml
    {
        public double[] Values;
        public double[] Uncertainties;
        public string[] Bases;
    }

    /// <summary>
    /// A whole regression case as a file (.rgx): its header, components, data sets,
    /// calculation options and scenarios. CasetoXML writes a case of the open case library to
    /// a file; CasetoServer adds the case of a file to the library, under its own name or,
    /// when that is taken, under the first free name with a number after it.
    /// </summary>
    [XmlRoot("RegressCase")]
    public class RegressCaseXML
    {
        public RegressCase Case;
        [XmlArrayItem("Component")] public string[] Components;
        [XmlArrayItem("DataSet")] public RGDataSetXML[] DataSets;
        [XmlArrayItem("CalcOption")] public CalcOption[] CalcOptions;
        [XmlArrayItem("Scenario")] public RGScenarioXml[] Scenarios;

        /// <summary>The id of the case CasetoServer added; -1 before.</summary>
        [XmlIgnore] public int CaseId = -1;

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(RegressCaseXML));

        public void CasetoXML(string xmlFile, string caseName)
        {
            RGDataAccess rg = RGDataAccess.getInstance();
            RGUtil util = RGUtil.getInstance();
            int caseId = rg.getRegressCaseId(caseName);
            if (caseId <= 0)
                throw new ArgumentException("There is no regression case " + caseName + ".");
            Case = rg.getCase(caseId);
            Components = rg.getComponents(caseId).Cast<object>().Select(c => c.ToString()).ToArray();
            DataSets = rg.getAllDataSets(caseId).Keys.Cast<object>().Select(k => k.ToString()).OrderBy(n => (int)rg.getDSId(caseId, n))
                .Select(name =>
                {
                    RGDataSetXML ds = new RGDataSetXML { caseId = caseId, dataSetId = (int)rg.getDSId(caseId, name), dataSetName = name };
                    ds.QueryData(rg, util);
                    return ds;
                }).ToArray();
            CalcOptions = rg.getAllCalcOpts(caseId).Keys.Cast<object>().Select(k => k.ToString()).OrderBy(n => rg.getCalcOption(caseId, n))
                .Select(name => CalcOption.ReadServerData(caseId, rg.getCalcOption(caseId, name))).ToArray();
            Scenarios = rg.getAllCalcScenarios(caseId).Keys.Cast<object>().Select(k => k.ToString()).OrderBy(n => rg.getScenID(caseId, n))
                .Select(name =>
                {
                    int id = rg.getScenID(caseId, name);
                    RGScenario scenario = rg.getScenario(caseId, id);
                    scenario.CaseNm = caseName;
                    scenario.CalcOptNm = rg.GetScenCalcOptions(caseId, name);
                    scenario.SetRGParams(rg.GetParamsAttrs(caseId, id));
                    return new RGScenarioXml(scenario);
                }).ToArray();
            using (StreamWriter w = new StreamWriter(xmlFile))
                serializer.Serialize(w, this);
        }

        /// <summary>Adds the case of the file to the case library; returns its name, or null when the file can't be read.</summary>
        public string CasetoServer(string xmlFile)
        {
            RegressCaseXML file;
            try
            {
                using (StreamReader r = new StreamReader(xmlFile))
                    file = (RegressCaseXML)serializer.Deserialize(r);
            }
            catch (Exception e)
            {
                Console.WriteLine("Regression case file " + xmlFile + " can't be read: " + e.Message);
                return null;
            }
            RGDataAccess rg = RGDataAccess.getInstance();
            RegressCase header = file.Case ?? new RegressCase { CaseName = Path.GetFileNameWithoutExtension(xmlFile) };
            string name = header.CaseName;
            for (int n = 1; rg.getRegressCaseId(name) > 0; n++)
                name = header.CaseName + n;
            CaseId = rg.addNewCase(name);
            if (CaseId <= 0)
                return null;
            rg.saveCase(CaseId, name, header.ProjName ?? "", header.Problem ?? "", header.User ?? "", header.Description ?? "");
            if (file.Components != null && file.Components.Length > 0)
                rg.addComponents(CaseId, new ArrayList(file.Components));
            foreach (RGDataSetXML ds in file.DataSets ?? new RGDataSetXML[0])
                ds.persistToServer(ds, name);
            foreach (CalcOption option in file.CalcOptions ?? new CalcOption[0])
            {
                if (rg.addCalcOption(CaseId, option.CalcOptName) <= 0)
                    continue;
                option.CaseName = name;
                option.WriteBackData();
            }
            foreach (RGScenarioXml scenario in file.Scenarios ?? new RGScenarioXml[0])
            {
                if (rg.addNewCalcScen(CaseId, scenario.ScenarioName) <= 0)
                    continue;
                scenario.CaseName = name;
                scenario.PersistToServer(scenario);
            }
            return name;
        }
    }
}
