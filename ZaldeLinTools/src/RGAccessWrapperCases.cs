/*
 * Keeps the state of regression cases in a case library: each case has its own field table plus
 * named items of four kinds (data sets, calculation options, scenarios and method slates), each
 * item with its own Hashtable of fields. The public members turn the wrapper's calls into reads
 * and writes of those tables through a few private helpers. Every write made through Set saves the
 * whole library at once. Items point to each other by name, not id: a scenario lists its data sets
 * and its calculation option by name. Per-data-set values inside a scenario are kept under a key
 * prefix joined to the data set id. Members that would need the regression engine throw
 * NotSupportedException, return -1, empty collections or null, or record a failed run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Regress;

/// <summary>
/// The regression members of the wrapper. Cases, data sets, calculation options, scenarios and
/// method slates are kept in the engine's case library under the RG_ keys above; fits,
/// verification, data generation, correlation evaluation and the engine's catalogs need the
/// regression engine and report that it is not available.
/// </summary>
public partial class RGAccessWrapper
{
    /// <summary>
    /// RG_COMPONENTS and RG_DS_COMPS hold the same string, so the Components helper also reads a
    /// data set's list written by addDataSetComps. The RG_SCEN_ keys that end in a colon are
    /// prefixes with the data set id appended: "WtFactor:" for data set 7 becomes "WtFactor:7",
    /// which gives one value per data set inside a scenario.
    /// </summary>
    private const string RG_BANK_LIST = "BankList", RG_COMPONENTS = "Components", RG_CASE_LIB = "CaseLib",
        RG_DS_COMPS = "Components", RG_DS_SETUP = "SetupInfo", RG_DS_GRID = "GridData", RG_DS_COLGEN = "ColGen",
        RG_DS_DESC = "DescFields", RG_DS_USEDFOR = "UsedFor", RG_DS_MISC = "MiscFlags", RG_DS_TABLEGEN_MS = "TableGenSlate",
        RG_CALC_BASIC = "Basic", RG_CALC_BASIC2 = "Basic2", RG_CALC_BASIC3 = "Basic3", RG_CALC_SYSTEM = "System",
        RG_CALC_ALPHA = "AlphaForm", RG_CALC_HMIX = "HmixType", RG_CALC_LACT = "Lact", RG_CALC_CORR = "Correlation",
        RG_CALC_SLATE = "MethodSlate", RG_CALC_SCENS = "Scenarios", RG_SCEN_CALCGRID = "CalcGrid:", RG_SCEN_WT = "WtFactor:",
        RG_SCEN_IGNORE = "Ignore:", RG_SCEN_FLASH = "FlashSpec:", RG_SCEN_LASTRC = "LastRc";

    /// <summary>
    /// Every member reads and writes through CaseLibrary.Instance; the wrapper holds no copy of
    /// case data of its own.
    /// </summary>
    private readonly CaseLibrary cases = CaseLibrary.Instance;
    /// <summary>
    /// The path handed to SetLocalLibrary, kept as passed.
    /// </summary>
    private string localLibrary;

    #region Store helpers

    /// <summary>
    /// Returns the live table of the case, not a copy, so any change made to it goes into the
    /// library and is saved by the next Set.
    /// </summary>
    private Hashtable CaseFields(int caseId)
    {
        return cases.GetCase(caseId).Fields;
    }

    /// <summary>
    /// Returns the live table of one item of a kind (CaseLibrary.DATASET, CALCOPT, SCENARIO or
    /// METHODSLATE), found by id.
    /// </summary>
    private Hashtable Fields(int caseId, string kind, int id)
    {
        return cases.GetItem(caseId, kind, id).Fields;
    }

    /// <summary>
    /// A missing key gives the fallback. A present key is cast to T, so the stored value must have
    /// exactly that runtime type: a short stored by SetSystem reads back as short, but unboxing it
    /// as int would throw InvalidCastException. Reference values come back as the stored object
    /// itself.
    /// </summary>
    private T Get<T>(Hashtable fields, string key, T missing)
    {
        return fields.ContainsKey(key) ? (T)fields[key] : missing;
    }

    /// <summary>
    /// Each call saves the whole library. Members that fill several keys therefore assign the
    /// others directly and call Set last, so only one save happens. A value assigned after the last
    /// Set waits for the next save. Always returns 0, and many public setters pass this on as their
    /// status.
    /// </summary>
    private int Set(Hashtable fields, string key, object value)
    {
        fields[key] = value;
        cases.Save();
        return 0;
    }

    /// <summary>
    /// Maps item name to id for one kind. When two items share a name, the later one in Items order
    /// wins.
    /// </summary>
    private Hashtable Names(int caseId, string kind)
    {
        Hashtable names = new Hashtable();
        foreach (CaseItem item in cases.Items(caseId, kind))
            names[item.Name] = item.Id;
        return names;
    }

    /// <summary>
    /// Returns -1 when no item of that kind has the name.
    /// </summary>
    private int Find(int caseId, string kind, string name)
    {
        CaseItem item = cases.FindItem(caseId, kind, name);
        return item == null ? -1 : item.Id;
    }

    /// <summary>
    /// Names reads item.Name while field readers see the copy under nameKey, so both are updated;
    /// the Set call saves them together.
    /// </summary>
    private void Rename(int caseId, string kind, int id, string nameKey, string name)
    {
        CaseItem item = cases.GetItem(caseId, kind, id);
        item.Name = name;
        Set(item.Fields, nameKey, name);
    }

    /// <summary>
    /// Keeps the first min(size, length) elements: size 5 on three values keeps all three, size 2
    /// keeps the first two, and a size of zero or below gives an empty array.
    /// </summary>
    private static T[] Take<T>(T[] values, int size)
    {
        return values.Take(Math.Min(size, values.Length)).ToArray();
    }

    /// <summary>
    /// The message is Engine.NOT_AVAILABLE, the same text that RunRegress returns and AlphaDataGen
    /// reports.
    /// </summary>
    private static NotSupportedException NotAvailable()
    {
        return new NotSupportedException(Engine.NOT_AVAILABLE);
    }

    #endregion

    #region Cases

    public void OpenLibrary(string LibNm, string FileNm)
    {
        cases.Open(LibNm, FileNm);
    }

    public int addNewCase(string strCaseName)
    {
        // AddCase returns the new id. Only an id above zero counts as success, and only then is
        // the name also stored under RG_CASE_NAME, where getCase shows it.
        int caseId = cases.AddCase(strCaseName);
        if (caseId > 0)
            Set(CaseFields(caseId), RG_CASE_NAME, strCaseName);
        return caseId;
    }

    /// <summary>Adds the case saved in slbPath under a new name.</summary>
    public int addNewCase(string strCaseName, string slbPath)
    {
        // Uses the same success test and name write as the first overload, after ImportCase has
        // read slbPath.
        int caseId = cases.ImportCase(strCaseName, slbPath);
        if (caseId > 0)
            Set(CaseFields(caseId), RG_CASE_NAME, strCaseName);
        return caseId;
    }

    public void ExportMTCase(int caseId, string slbPath)
    {
        cases.ExportCase(caseId, slbPath);
    }

    public Hashtable getCase(int caseId)
    {
        // Hashtable.Clone is shallow: the table is new, but the arrays and lists inside it are the
        // stored ones, so changing them changes the case without any save.
        return (Hashtable)CaseFields(caseId).Clone();
    }

    public bool saveCase(int caseId, string caseName, string projName, string probDesc, string userName, string desc)
    {
        // renameCase saves once with the new name. The three direct assignments below are saved by
        // the final Set. The method returns true whatever was stored.
        renameCase(caseId, caseName);
        Hashtable fields = CaseFields(caseId);
        fields[RG_CASE_PROJ_NM] = projName;
        fields[RG_CASE_PROB_DESC] = probDesc;
        fields[RG_CASE_USER_NM] = userName;
        Set(fields, RG_CASE_DESC, desc);
        return true;
    }

    public void delCase(int caseId)
    {
        cases.DeleteCase(caseId);
    }

    public void renameCase(int caseId, string caseName)
    {
        // Both the case's Name and its RG_CASE_NAME field are updated. getAllCaseIdName and
        // getCalcOption read the Name.
        cases.GetCase(caseId).Name = caseName;
        Set(CaseFields(caseId), RG_CASE_NAME, caseName);
    }

    /// <summary>The ids (int[]) and names (string[]) of all cases; empty when there are none.</summary>
    public ArrayList getAllCaseIdName()
    {
        ArrayList idNames = new ArrayList();
        // With no cases the list stays empty instead of holding two empty arrays, so callers must
        // check Count before indexing 0 and 1.
        if (cases.Cases.Any())
        {
            // The two arrays come from two passes over cases.Cases. Entry i of each describes the
            // same case when both passes see the cases in the same order.
            idNames.Add(cases.Cases.Select(c => c.Id).ToArray());
            idNames.Add(cases.Cases.Select(c => c.Name).ToArray());
        }
        return idNames;
    }

    public Hashtable getUOMPreferences(int caseId)
    {
        Hashtable fields = CaseFields(caseId), uom = new Hashtable();
        // Copies only the keys that were set, so a case never given preferences returns an empty
        // table.
        foreach (string key in new[] { RG_CASE_UOM_SYSTEM, RG_CASE_UOM_PREF, RG_CASE_UOM_CREATE_DT, RG_CASE_UOM_MODIFY_DT })
            if (fields.ContainsKey(key))
                uom[key] = fields[key];
        return uom;
    }

    public int setUOMPreferences(int caseId, string[] uomPrefArr, int uomPrefArrSize, string uomSystem)
    {
        Hashtable fields = CaseFields(caseId);
        // Dates are stored as DateTime.Now.Ticks in text. The create date is written only on the
        // first call; the modify date is written on every call.
        string now = DateTime.Now.Ticks.ToString();
        if (!fields.ContainsKey(RG_CASE_UOM_CREATE_DT))
            fields[RG_CASE_UOM_CREATE_DT] = now;
        fields[RG_CASE_UOM_MODIFY_DT] = now;
        // uomPrefArrSize trims the array through Take; a size larger than the array keeps all of
        // it.
        fields[RG_CASE_UOM_PREF] = Take(uomPrefArr, uomPrefArrSize);
        return Set(fields, RG_CASE_UOM_SYSTEM, uomSystem);
    }

    public void SetBankList(int caseId, int size, string[] Librarylist)
    {
        // The list is trimmed to size before it is stored as string[].
        Set(CaseFields(caseId), RG_BANK_LIST, Take(Librarylist, size));
    }

    public ArrayList GetBankList(int caseId)
    {
        // The stored value must be string[], which is what SetBankList writes. When nothing was
        // set the result is an empty list.
        return new ArrayList(Get(CaseFields(caseId), RG_BANK_LIST, new string[0]));
    }

    public int getBankListcount(int caseId)
    {
        return GetBankList(caseId).Count;
    }

    public void addcaselib(int caseId, string libname)
    {
        Set(CaseFields(caseId), RG_CASE_LIB, libname);
    }

    /// <summary>The case's library is read through the thermo engine, which is not here to open it.</summary>
    public void OpenCaseLib(int caseId)
    {
        // The lookup of the case is the only effect; nothing is opened.
        cases.GetCase(caseId);
    }

    public void CloseCaseLib(int caseId)
    {
        // As in OpenCaseLib, the lookup of the case is the only effect.
        cases.GetCase(caseId);
    }

    public int SetLocalLibrary(string localLibraryPath)
    {
        // The path is kept as given, and the method always returns 0.
        localLibrary = localLibraryPath;
        return 0;
    }

    #endregion

    #region Components

    private List<string> Components(Hashtable fields)
    {
        // Builds a new list on each call, so changing it leaves the stored array alone. Through
        // the shared key string it serves both the case's list and a data set's.
        return new List<string>(Get(fields, RG_COMPONENTS, new string[0]));
    }

    public bool addComponents(int caseId, ArrayList components)
    {
        List<string> comps = Components(CaseFields(caseId));
        // Appends names that are not yet in the list, each once, in the order given: existing [A,
        // B] plus [B, C, C] gives [A, B, C]. Entries are stored by ToString, so a non-string entry
        // becomes its text.
        comps.AddRange(components.Cast<object>().Select(c => c.ToString()).Where(c => !comps.Contains(c)).Distinct());
        // Writes a new array instead of changing the old one; the method always returns true.
        Set(CaseFields(caseId), RG_COMPONENTS, comps.ToArray());
        return true;
    }

    public ArrayList getComponents(int caseId)
    {
        return new ArrayList(Components(CaseFields(caseId)));
    }

    public bool LookupComponent(int caseId, string component)
    {
        return Components(CaseFields(caseId)).Contains(component);
    }

    public long getComponentsSize(int caseId)
    {
        return Components(CaseFields(caseId)).Count;
    }

    /// <summary>Puts the case's components in the given order; -1 unless it names the same components.</summary>
    public int reorderComponents(int caseId, ArrayList components)
    {
        List<string> comps = Components(CaseFields(caseId));
        string[] order = components.Cast<object>().Select(c => c.ToString()).ToArray();
        // The new order is accepted only when the counts match and every name given is already a
        // component. For [A, B, C], [C, A, B] is stored, while [C, A] or [C, A, D] returns -1.
        if (order.Length != comps.Count || order.Except(comps).Any())
            return -1;
        // On success the status is the 0 from Set.
        return Set(CaseFields(caseId), RG_COMPONENTS, order);
    }

    public void SetCompBankList(int caseId, string component, int size, string[] Librarylist)
    {
        // Each component's list sits beside the case's list under "BankList:" plus the component
        // name, so component A uses "BankList:A". GetBankList does not read these keys.
        Set(CaseFields(caseId), RG_BANK_LIST + ":" + component, Take(Librarylist, size));
    }

    /// <summary>Component data comes from the thermo engine; without it there is none.</summary>
    public Hashtable GetCompData(int caseId, string strCompName)
    {
        // Only the case lookup happens; the result is always an empty table.
        cases.GetCase(caseId);
        return new Hashtable();
    }

    public void ViewBasicCompDetails(int caseId, string compName)
    {
        throw NotAvailable();
    }

    public int CallMTGUI(int caseId)
    {
        return -1;
    }

    #endregion

    #region Data sets

    public int AddNewDataSet(int caseID, string DataSetName)
    {
        // Returns the id from AddItem. Unlike addCalcOption and addNewCalcScen, no fields are
        // filled, so readers get their fallbacks until the setters run.
        return cases.AddItem(caseID, CaseLibrary.DATASET, DataSetName);
    }

    public Hashtable getAllDataSets(int caseId)
    {
        // Maps name to id for every data set of the case.
        return Names(caseId, CaseLibrary.DATASET);
    }

    public int getDSId(int CaseId, string DSName)
    {
        return Find(CaseId, CaseLibrary.DATASET, DSName);
    }

    public void delDataSet(int caseId, int datasetId)
    {
        cases.DeleteItem(caseId, CaseLibrary.DATASET, datasetId);
    }

    public void renameDataSet(int caseId, int datasetId, string dataSetName)
    {
        // The name is also written under RG_CASE_NAME in the data set's fields. Scenario data set
        // lists hold names, and this method does not change them.
        Rename(caseId, CaseLibrary.DATASET, datasetId, RG_CASE_NAME, dataSetName);
    }

    public bool addDataSetComps(int CaseId, int DSId, ArrayList components)
    {
        // Replaces the whole list with the text of each element. Duplicates are kept, unlike in
        // addComponents. Always returns true.
        Set(Fields(CaseId, CaseLibrary.DATASET, DSId), RG_DS_COMPS, components.Cast<object>().Select(c => c.ToString()).ToArray());
        return true;
    }

    public ArrayList getDataSetComps(int caseId, int DSId)
    {
        // Reads through the shared "Components" key string, so it returns what addDataSetComps
        // wrote.
        return new ArrayList(Components(Fields(caseId, CaseLibrary.DATASET, DSId)));
    }

    public bool SetDataSetupInfo(int caseId, int DSId, int dataType, int eIsoCondition, ArrayList isobarSpec, ArrayList isoThermSpec, short[] selectVarsEnum)
    {
        // Stored as an object[] in this order: data type, isocondition, isobar spec, isotherm
        // spec, variables. A null variable list becomes an empty one, so GetDataSetUpInfo can
        // always take its Length.
        Set(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_SETUP, new object[] { dataType, eIsoCondition, isobarSpec, isoThermSpec, selectVarsEnum ?? new short[0] });
        return true;
    }

    /// <summary>
    /// Data type, isocondition, isobar and isotherm specs, the number of selected variables and
    /// the variables; each number as a one-element short array.
    /// </summary>
    public ArrayList GetDataSetUpInfo(int caseId, int DSId)
    {
        // Before any setup is stored, the fallback is data type -1, isocondition 0, no specs and
        // no variables.
        object[] setup = Get(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_SETUP, new object[] { -1, 0, null, null, new short[0] });
        short[] vars = (short[])setup[4];
        // The two ints come back as one-element short arrays; they are unboxed as int first
        // because they were stored as int. Element 4 is the variable count: variables 5 and 7 give
        // {dataType}, {iso}, isobar, isotherm, {2}, {5, 7}.
        return new ArrayList { new[] { (short)(int)setup[0] }, new[] { (short)(int)setup[1] }, setup[2], setup[3], new[] { (short)vars.Length }, vars };
    }

    public void SetDataGridDataArr(int caseId, int dataSetId, int rowSize, double[,] measData, double[,] uncertData, int[,] uncertBasis,
        string[] colUom, double[] defUncertData, int[] defUncertBasis)
    {
        // rowSize is not stored. The six arrays keep this order: getColInfoArr reads colUom as
        // entry 3, and ReorderRows reorders entries 0 to 2.
        Set(Fields(caseId, CaseLibrary.DATASET, dataSetId), RG_DS_GRID, new ArrayList { measData, uncertData, uncertBasis, colUom, defUncertData, defUncertBasis });
    }

    /// <summary>Measured data, uncertainties, uncertainty bases, column units and defaults; empty when none was set.</summary>
    public ArrayList GetDataGridDataArr(int caseId, int dataSetId)
    {
        // Returns a new list, but its arrays are the stored ones.
        return new ArrayList(Get(Fields(caseId, CaseLibrary.DATASET, dataSetId), RG_DS_GRID, new ArrayList()));
    }

    public int UpdateDataGridColInfoArr(int caseId, int dataSetId, string[] tblGenVarType, bool[] tblGenVary, double[] tblGenBeg,
        double[] tblGenEnd, bool[] tblGenDoIncr, double[] tblGenIncr, int[] tblGenPoints, string[] tblGenUom)
    {
        // Stores eight arrays in parameter order and returns the 0 from Set.
        return Set(Fields(caseId, CaseLibrary.DATASET, dataSetId), RG_DS_COLGEN,
            new object[] { tblGenVarType, tblGenVary, tblGenBeg, tblGenEnd, tblGenDoIncr, tblGenIncr, tblGenPoints, tblGenUom });
    }

    /// <summary>
    /// One entry per column of the data grid: one per selected variable, and for a variable
    /// taken per component (the catalog's IsNComp) one per component of the data set, as
    /// object[] { id, name, dimension, unit, description, component 1, component 2 }, with the
    /// name, dimension and description of the engine's catalog.
    /// </summary>
    public ArrayList getColInfoArr(int caseId, int DSId)
    {
        ArrayList setup = GetDataSetUpInfo(caseId, DSId);
        ArrayList grid = GetDataGridDataArr(caseId, DSId);
        // Units come from entry 3 of the data grid when a grid was set; otherwise every unit is
        // "".
        string[] uoms = grid.Count > 3 ? (string[])grid[3] : new string[0];
        short[] vars = (short[])setup[5];
        ArrayList comps = getDataSetComps(caseId, DSId);
        ArrayList cols = new ArrayList();
        foreach (short id in vars)
        {
            // A variable id missing from Catalog.Variables still gets its columns, with an empty
            // name, dimension and description.
            VarInfo info = Catalog.Variables.FirstOrDefault(v => v.Id == id) ?? new VarInfo { Id = id, Name = "", Dim = "", Desc = "" };
            // Take variables [T, x], where x is per component, and data set components [A, B].
            // They give three columns: T with component "", then x with A, then x with B. Each
            // column takes uoms at its running column index (0, 1, 2).
            foreach (object comp in info.IsNComp == 1 ? comps.Cast<object>() : new object[] { "" })
            {
                int col = cols.Count;
                // The seventh entry is always "".
                cols.Add(new object[] { (int)id, info.Name, info.Dim, col < uoms.Length ? uoms[col] : "", info.Desc, comp.ToString(), "" });
            }
        }
        return cols;
    }

    /// <summary>Data types and variables of the engine's catalog (Regress.DataTypeInfo, Regress.VarInfo).</summary>
    public ArrayList getDataSetMasterData()
    {
        // Builds two lists, from Catalog.DataTypes and Catalog.Variables.
        return new ArrayList { new ArrayList(Catalog.DataTypes), new ArrayList(Catalog.Variables) };
    }

    public ArrayList GenerateData(int caseId, int DSId, bool xtraFlag)
    {
        throw NotAvailable();
    }

    public int SetDescFields(int caseId, int DSId, string desc, string litRef, string fileDb)
    {
        // Stored as a three-element list: description, literature reference, file.
        return Set(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_DESC, new ArrayList { desc, litRef, fileDb });
    }

    public ArrayList GetDescFields(int caseId, int DSId)
    {
        // Returns three empty strings when no description fields were set.
        return new ArrayList(Get(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_DESC, new ArrayList { "", "", "" }));
    }

    public int SetUsedForFlag(int caseId, int DSId, int UsedFlag)
    {
        return Set(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_USEDFOR, UsedFlag);
    }

    public int GetUsedForFlag(int caseId, int DSId)
    {
        // Returns 0 before any SetUsedForFlag call.
        return Get(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_USEDFOR, 0);
    }

    private object[] MiscFlags(int caseId, int DSId)
    {
        // The defaults are composition basis 0, show measured true, show uncertainty false, show
        // all components false and property mole basis true. The fallback array is new on each
        // call and is stored only once a setter writes it.
        return Get(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_MISC, new object[] { 0, true, false, false, true });
    }

    private int SetMiscFlag(int caseId, int DSId, int index, object value)
    {
        // Starts from the stored flags, or from the defaults, and changes one slot, so the other
        // four keep their values. Index 0 is the composition basis and index 4 the property mole
        // basis.
        object[] flags = MiscFlags(caseId, DSId);
        flags[index] = value;
        return Set(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_MISC, flags);
    }

    public int setMiscFlag(int caseId, int DSId, int compBasisFlag, bool showMeas, bool showUncert, bool showAllComp, bool propMoleBas)
    {
        // Replaces all five flags at once, unlike SetMiscFlag.
        return Set(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_MISC, new object[] { compBasisFlag, showMeas, showUncert, showAllComp, propMoleBas });
    }

    /// <summary>Composition basis, show measured, show uncertainty, show all components, property mole basis; each a one-element array.</summary>
    public ArrayList getMiscFlag(int caseId, int DSId)
    {
        object[] flags = MiscFlags(caseId, DSId);
        // These casts need the stored slots to hold an int and bools, which is what both setters
        // write.
        return new ArrayList { new[] { (int)flags[0] }, new[] { (bool)flags[1] }, new[] { (bool)flags[2] }, new[] { (bool)flags[3] }, new[] { (bool)flags[4] } };
    }

    public int GetCompBasisFlag(int caseId, int DSId)
    {
        return (int)MiscFlags(caseId, DSId)[0];
    }

    public int SetCompBasisFlag(int caseId, int DSId, int basisFlag)
    {
        return SetMiscFlag(caseId, DSId, 0, basisFlag);
    }

    public int SetCompBasisFlag(int caseId, int DSId, int basisFlag, bool fileOpenFlag)
    {
        // fileOpenFlag does not change the result; both overloads write slot 0.
        return SetMiscFlag(caseId, DSId, 0, basisFlag);
    }

    public int GetPropIsMoleBasis(int caseId, int DSId)
    {
        // Returns 1 for a mole basis and 0 otherwise.
        return (bool)MiscFlags(caseId, DSId)[4] ? 1 : 0;
    }

    public int SetPropIsMoleBasis(int caseId, int DSId, bool basisFlag)
    {
        return SetMiscFlag(caseId, DSId, 4, basisFlag);
    }

    /// <summary>Status and the flag now set.</summary>
    public ArrayList SetPropIsMoleBas(int caseId, int DSId, bool basisFlag)
    {
        // The status is the 0 from Set; the second entry echoes the flag passed in.
        return new ArrayList { SetPropIsMoleBasis(caseId, DSId, basisFlag), basisFlag };
    }

    /// <summary>Status and whether compositions are on a mole basis (composition basis 0).</summary>
    public ArrayList GetCompIsMoleBas(int caseId, int dataSetId)
    {
        // The status is always 0. Composition basis 0 reads as mole basis, any other value as not.
        return new ArrayList { 0, GetCompBasisFlag(caseId, dataSetId) == 0 };
    }

    public ArrayList SetCompIsMoleBas(int caseId, int dataSetId, bool basisFlag)
    {
        // true writes basis 0 and false writes basis 1.
        return new ArrayList { SetCompBasisFlag(caseId, dataSetId, basisFlag ? 0 : 1), basisFlag };
    }

    /// <summary>
    /// Whether a data set has components (statusId 1) or selected variables (statusId 0):
    /// short[] { 0 yes, 1 no } and a message when not.
    /// </summary>
    public ArrayList GetStatus(int caseId, int DSId, int statusId)
    {
        // statusId 1 checks the data set's components. Any other value checks the selected
        // variable count in entry 4 of GetDataSetUpInfo.
        bool ok = statusId == 1 ? getDataSetComps(caseId, DSId).Count > 0 : ((short[])GetDataSetUpInfo(caseId, DSId)[4])[0] > 0;
        string msg = ok ? "" : (statusId == 1 ? "The data set has no components." : "The data set has no selected variables.");
        // Returns {0} with an empty message when the check passes, and {1} with the message when
        // it fails.
        return new ArrayList { new[] { (short)(ok ? 0 : 1) }, msg };
    }

    public Hashtable GetMethodSlates(int caseId, int DSId)
    {
        // DSId does not narrow the result: every method slate of the case is returned, name to id.
        return Names(caseId, CaseLibrary.METHODSLATE);
    }

    public int SetMethodSlateForTableGen(int caseId, int DSId, int msTID)
    {
        return Set(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_TABLEGEN_MS, msTID);
    }

    public int getMethodSlateForTableGen(int caseId, int DSId)
    {
        // Returns -1 when no slate was chosen for table generation.
        return Get(Fields(caseId, CaseLibrary.DATASET, DSId), RG_DS_TABLEGEN_MS, -1);
    }

    #endregion

    #region Calculation options and method slates

    public int addCalcOption(int caseId, string calcOptionName)
    {
        // Fields are filled only for an id above zero: the case's current name, an empty
        // description and the option name. The direct assignments are saved by the final Set.
        int id = cases.AddItem(caseId, CaseLibrary.CALCOPT, calcOptionName);
        if (id > 0)
        {
            Hashtable fields = Fields(caseId, CaseLibrary.CALCOPT, id);
            fields[RG_CASE_NAME] = cases.GetCase(caseId).Name;
            fields[RG_CALC_DESCKEY] = "";
            Set(fields, RG_CALC_NAME, calcOptionName);
        }
        return id;
    }

    public int getCalcOption(int caseId, string calcOptionName)
    {
        return Find(caseId, CaseLibrary.CALCOPT, calcOptionName);
    }

    public Hashtable getCalcOption(int caseId, int calcOptId)
    {
        // A shallow copy with RG_CASE_NAME refreshed from the case's Name. The stored field keeps
        // the name from creation time, because renameCase updates only the case's own fields.
        Hashtable fields = (Hashtable)Fields(caseId, CaseLibrary.CALCOPT, calcOptId).Clone();
        fields[RG_CASE_NAME] = cases.GetCase(caseId).Name;
        return fields;
    }

    public Hashtable getAllCalcOpts(int caseId)
    {
        return Names(caseId, CaseLibrary.CALCOPT);
    }

    public void delCalcOption(int caseId, int calcOptionId)
    {
        cases.DeleteItem(caseId, CaseLibrary.CALCOPT, calcOptionId);
    }

    public void renameCalcOption(int caseId, int calcOptId, string calcOptName)
    {
        // The name is also kept under RG_CALC_NAME in the option's fields.
        Rename(caseId, CaseLibrary.CALCOPT, calcOptId, RG_CALC_NAME, calcOptName);
    }

    public int SetCalcOptDescFields(int caseId, int calcOptId, string description)
    {
        return Set(Fields(caseId, CaseLibrary.CALCOPT, calcOptId), RG_CALC_DESCKEY, description);
    }

    public string GetCalcOptDescFields(int caseId, int calcOptId)
    {
        // Returns "" when no description was set.
        return Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptId), RG_CALC_DESCKEY, "");
    }

    private int SetCalc(int caseId, int calcOptId, string key, object value)
    {
        return Set(Fields(caseId, CaseLibrary.CALCOPT, calcOptId), key, value);
    }

    private ArrayList GetCalcList(int caseId, int calcOptId, string key)
    {
        // Each getter returns a new list over the stored one, empty when nothing was set. Elements
        // keep the types the setter boxed, for example short for sys.
        return new ArrayList(Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptId), key, new ArrayList()));
    }

    public int SetBasicDetails(int caseId, int calcOptId, short sys, int objFuncNo, int noOfIters, int accu, double tolerance)
    {
        // The two SetBasicDetails overloads, chosen by parameter list, write different keys. This
        // one writes RG_CALC_BASIC and the other writes RG_CALC_BASIC2, read by GetBasicDetails
        // and GetBasicDetails2.
        return SetCalc(caseId, calcOptId, RG_CALC_BASIC, new ArrayList { sys, objFuncNo, noOfIters, accu, tolerance });
    }

    public int SetBasicDetails(int caseId, int calcOptId, short objFuncType, bool useKval, bool aggrResid)
    {
        return SetCalc(caseId, calcOptId, RG_CALC_BASIC2, new ArrayList { objFuncType, useKval, aggrResid });
    }

    public int SetBasicDetails3(int caseId, int calcOptId, short solverId, bool centralDiff, bool checkDeriv, int prn1, int prn2, int prn3, int fortIO)
    {
        // Stores seven values under RG_CALC_BASIC3, read back by GetBasicDetails3.
        return SetCalc(caseId, calcOptId, RG_CALC_BASIC3, new ArrayList { solverId, centralDiff, checkDeriv, prn1, prn2, prn3, fortIO });
    }

    public ArrayList GetBasicDetails(int caseId, int calcOptionId)
    {
        return GetCalcList(caseId, calcOptionId, RG_CALC_BASIC);
    }

    public ArrayList GetBasicDetails2(int caseId, int calcOptionId)
    {
        return GetCalcList(caseId, calcOptionId, RG_CALC_BASIC2);
    }

    public ArrayList GetBasicDetails3(int caseId, int calcOptionId)
    {
        return GetCalcList(caseId, calcOptionId, RG_CALC_BASIC3);
    }

    public int SetSystem(int caseId, int calcOptionId, short system)
    {
        return SetCalc(caseId, calcOptionId, RG_CALC_SYSTEM, system);
    }

    public short GetSystem(int caseId, int calcOptionId)
    {
        // Returns a short -1 when unset. The setters store a short, which is what the cast in Get
        // needs; GetAlphaForm and GetHmixType work the same way.
        return Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptionId), RG_CALC_SYSTEM, (short)-1);
    }

    public int SetAlphaForm(int caseId, int calcOptionId, short form)
    {
        return SetCalc(caseId, calcOptionId, RG_CALC_ALPHA, form);
    }

    public short GetAlphaForm(int caseId, int calcOptionId)
    {
        return Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptionId), RG_CALC_ALPHA, (short)-1);
    }

    public int SetHmixType(int caseId, int calcOptionId, short hmixType)
    {
        return SetCalc(caseId, calcOptionId, RG_CALC_HMIX, hmixType);
    }

    public short GetHmixType(int caseId, int calcOptionId)
    {
        return Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptionId), RG_CALC_HMIX, (short)-1);
    }

    public int SetLactData(int caseId, int calcOptId, short vapfug, short nrtltype)
    {
        // Two shorts, in the order vapfug, nrtltype.
        return SetCalc(caseId, calcOptId, RG_CALC_LACT, new ArrayList { vapfug, nrtltype });
    }

    public ArrayList GetLactData(int caseId, int calcOptId)
    {
        return GetCalcList(caseId, calcOptId, RG_CALC_LACT);
    }

    public int SetCorrelation(int caseId, int calcOptId, short propIndex, int corrNum, int logbasis, string corrUomT, string corrUomP)
    {
        // Five values in parameter order: propIndex, corrNum, logbasis and the two unit names.
        return SetCalc(caseId, calcOptId, RG_CALC_CORR, new ArrayList { propIndex, corrNum, logbasis, corrUomT, corrUomP });
    }

    public ArrayList GetCorrelation(int caseId, int calcOptId)
    {
        return GetCalcList(caseId, calcOptId, RG_CALC_CORR);
    }

    public int NewMethodSlate(int caseId, string slateName)
    {
        // Returns the id from AddItem; no fields are set.
        return cases.AddItem(caseId, CaseLibrary.METHODSLATE, slateName);
    }

    public ArrayList GetMethodSlatesNames(int caseId, int calcOptId)
    {
        // calcOptId is not used: the names of every method slate of the case are returned.
        return new ArrayList(cases.Items(caseId, CaseLibrary.METHODSLATE).Select(s => s.Name).ToArray());
    }

    public Hashtable GetMethodSlatesForCalcOptions(int caseId, int calcOptionId)
    {
        // As with GetMethodSlates, calcOptionId does not narrow the name-to-id table.
        return Names(caseId, CaseLibrary.METHODSLATE);
    }

    public int SetMethodSlateForCalcOpt(int caseId, int calcOptionId, int msTid)
    {
        return SetCalc(caseId, calcOptionId, RG_CALC_SLATE, msTid);
    }

    public int GetMethodSlateForCalcOpt(int caseId, int calcOptionId)
    {
        // Returns -1 when no slate was chosen for the option.
        return Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptionId), RG_CALC_SLATE, -1);
    }

    public void RegisterCalcScenarioForCalcOpt(int caseId, int calcOptId, int calcScenarioId)
    {
        // Adds the id only once, so registering twice leaves one entry. The array is saved in
        // either case.
        List<int> scens = new List<int>(Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptId), RG_CALC_SCENS, new int[0]));
        if (!scens.Contains(calcScenarioId))
            scens.Add(calcScenarioId);
        SetCalc(caseId, calcOptId, RG_CALC_SCENS, scens.ToArray());
    }

    public void UnregisterCalcScenarioForCalcOpt(int caseId, int calcOptId, int calcScenarioId)
    {
        // Removes every entry equal to the id. An id that is not present leaves the array as it
        // was, but it is still saved.
        SetCalc(caseId, calcOptId, RG_CALC_SCENS, Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptId), RG_CALC_SCENS, new int[0]).Where(s => s != calcScenarioId).ToArray());
    }

    public ArrayList GetRegisteredCalcScenariosForCalcOpt(int caseId, int calcOptId)
    {
        // Returns a new list; it is empty when no scenario was registered.
        return new ArrayList(Get(Fields(caseId, CaseLibrary.CALCOPT, calcOptId), RG_CALC_SCENS, new int[0]));
    }

    /// <summary>Correlation forms and units valid for a property come from the engine's catalog: none here.</summary>
    public ArrayList GetValidPropCorUom(short propIndex)
    {
        // Always returns an empty list, as do the catalog lookups below.
        return new ArrayList();
    }

    public ArrayList GetThermoSystemCategoryList(string strCategoryName, string strSubCategoryName)
    {
        return new ArrayList();
    }

    public Hashtable GetObjFcnInfoArr()
    {
        return new Hashtable();
    }

    public ArrayList GetEosLactList(string regClass)
    {
        return new ArrayList();
    }

    public ArrayList GetEosLactListNames(string regClass)
    {
        return new ArrayList();
    }

    #endregion

    #region Scenarios

    public int addNewCalcScen(int caseId, string ScenNm)
    {
        // A new scenario starts with an empty data set list, an empty calculation option name and
        // an empty description. getScenario, GetRegisteredCalcScenarios and ScenarioComps cast the
        // data set list without checking for null.
        int id = cases.AddItem(caseId, CaseLibrary.SCENARIO, ScenNm);
        if (id > 0)
        {
            Hashtable fields = Fields(caseId, CaseLibrary.SCENARIO, id);
            fields[RG_SCEN_DATASETS] = new ArrayList();
            fields[RG_SCEN_CALCOPT] = "";
            fields[RG_SCEN_DESCKEY] = "";
            Set(fields, RG_SCEN_NAME, ScenNm);
        }
        return id;
    }

    public int getScenario(int caseId, string scenarioName)
    {
        // getScenario and getScenID by name give the same id, or -1 when the name is missing.
        return Find(caseId, CaseLibrary.SCENARIO, scenarioName);
    }

    public int getScenID(int caseId, string ScenarioName)
    {
        return Find(caseId, CaseLibrary.SCENARIO, ScenarioName);
    }

    public Hashtable getScenario(int caseId, int scenarioId)
    {
        Hashtable fields = (Hashtable)Fields(caseId, CaseLibrary.SCENARIO, scenarioId).Clone();
        // On top of the shallow clone, the data set list is copied, so changes to the returned
        // list do not reach the scenario.
        fields[RG_SCEN_DATASETS] = new ArrayList((ArrayList)fields[RG_SCEN_DATASETS]);
        return fields;
    }

    public Hashtable getAllCalcScenarios(int caseId)
    {
        return Names(caseId, CaseLibrary.SCENARIO);
    }

    public void delScenario(int caseId, int scenarioId)
    {
        cases.DeleteItem(caseId, CaseLibrary.SCENARIO, scenarioId);
    }

    public void renameScenario(int caseId, int scenarioId, string scenarioName)
    {
        // The name is also kept under RG_SCEN_NAME.
        Rename(caseId, CaseLibrary.SCENARIO, scenarioId, RG_SCEN_NAME, scenarioName);
    }

    public int SetScenarioDescFields(int caseId, int scenarioId, string description)
    {
        return Set(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_DESCKEY, description);
    }

    public string GetScenarioDescFields(int caseId, int scenarioId)
    {
        return Get(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_DESCKEY, "");
    }

    private Hashtable ScenarioFields(int caseId, string scenarioName)
    {
        CaseItem scen = cases.FindItem(caseId, CaseLibrary.SCENARIO, scenarioName);
        // Unlike Fields, this lookup goes by name and throws ArgumentException, naming the case
        // and scenario, when no scenario has that name.
        if (scen == null)
            throw new ArgumentException("Case " + caseId + " has no scenario " + scenarioName + ".");
        return scen.Fields;
    }

    /// <summary>Adds a data set to a scenario by name; -1 when there is no such data set.</summary>
    public int addDataSetScen(int caseId, string ScenarioName, int DSId)
    {
        // The scenario records the data set's name, not its id, and adding the same data set twice
        // leaves one entry. The list is changed in place, so cases.Save is called directly. Every
        // path that gets through the lookups returns 0.
        string dsName = cases.GetItem(caseId, CaseLibrary.DATASET, DSId).Name;
        ArrayList dataSets = (ArrayList)ScenarioFields(caseId, ScenarioName)[RG_SCEN_DATASETS];
        if (!dataSets.Contains(dsName))
            dataSets.Add(dsName);
        cases.Save();
        return 0;
    }

    public void RemDataSetScen(int caseId, string ScenarioName, int DSId)
    {
        ((ArrayList)ScenarioFields(caseId, ScenarioName)[RG_SCEN_DATASETS]).Remove(cases.GetItem(caseId, CaseLibrary.DATASET, DSId).Name);
        // ArrayList.Remove drops the first entry with that name. Since addDataSetScen never adds a
        // duplicate, that entry is the only one.
        cases.Save();
    }

    public ArrayList GetDataSetList(int caseId, string ScenarioName)
    {
        // Returns a copy, so changing it leaves the scenario alone. ScenDSlen counts the same
        // list.
        return new ArrayList((ArrayList)ScenarioFields(caseId, ScenarioName)[RG_SCEN_DATASETS]);
    }

    public int ScenDSlen(int caseId, string ScenNm)
    {
        return GetDataSetList(caseId, ScenNm).Count;
    }

    public void SetCalcOptions(int caseId, string ScenarioName, int calcOptId)
    {
        // Stores the calculation option's name, so a later renameCalcOption does not change what
        // the scenario holds.
        Set(ScenarioFields(caseId, ScenarioName), RG_SCEN_CALCOPT, cases.GetItem(caseId, CaseLibrary.CALCOPT, calcOptId).Name);
    }

    public string GetCalcOptions(int caseId, string ScenarioName)
    {
        // Returns "" for a scenario made by addNewCalcScen that was never given an option.
        return (string)ScenarioFields(caseId, ScenarioName)[RG_SCEN_CALCOPT];
    }

    /// <summary>The scenarios a data set is in.</summary>
    public ArrayList GetRegisteredCalcScenarios(int caseId, int dataSetId)
    {
        string dsName = cases.GetItem(caseId, CaseLibrary.DATASET, dataSetId).Name;
        // Scans every scenario of the case and returns the ids of those whose list holds the data
        // set's current name.
        return new ArrayList(cases.Items(caseId, CaseLibrary.SCENARIO).Where(s => ((ArrayList)s.Fields[RG_SCEN_DATASETS]).Contains(dsName)).Select(s => s.Id).ToArray());
    }

    /// <summary>The distinct components of a scenario's data sets.</summary>
    private List<string> ScenarioComps(int caseId, int scenarioId)
    {
        ArrayList dataSets = (ArrayList)Fields(caseId, CaseLibrary.SCENARIO, scenarioId)[RG_SCEN_DATASETS];
        // Names that no longer match a data set are skipped. Components are joined in data set
        // order with duplicates dropped, so data sets with [A, B] and [B, C] give [A, B, C].
        return dataSets.Cast<string>().Select(ds => cases.FindItem(caseId, CaseLibrary.DATASET, ds)).Where(ds => ds != null)
            .SelectMany(ds => Components(ds.Fields)).Distinct().ToList();
    }

    /// <summary>A scenario regresses pure-component data when its data sets hold one component, pair data otherwise.</summary>
    public ArrayList GetComponents(int caseId, int scenarioId)
    {
        List<string> comps = ScenarioComps(caseId, scenarioId);
        // Exactly one distinct component gives a one-element list; none or several give an empty
        // list.
        return comps.Count == 1 ? new ArrayList(comps) : new ArrayList();
    }

    /// <summary>Every pair of the scenario's components, as string[2].</summary>
    public ArrayList GetComponentPairs(int caseId, int scenarioId)
    {
        List<string> comps = ScenarioComps(caseId, scenarioId);
        ArrayList pairs = new ArrayList();
        // n components give n(n-1)/2 pairs, each in list order: [A, B, C] gives [A, B], [A, C],
        // [B, C].
        for (int i = 0; i < comps.Count; i++)
            for (int j = i + 1; j < comps.Count; j++)
                pairs.Add(new[] { comps[i], comps[j] });
        return pairs;
    }

    public void SetParamsAttrs(int caseId, int scenarioId, int paramSize, string[] regParams, double[,] initVals, double[,] finalVals,
        double[,] loBounds, double[,] upBounds, bool[,] fixedFlags)
    {
        Hashtable fields = Fields(caseId, CaseLibrary.SCENARIO, scenarioId);
        // Only the names are trimmed to paramSize; the five two-dimensional arrays are stored as
        // given. The Set call saves everything together.
        fields[RG_SCEN_PARAMS] = Take(regParams, paramSize);
        fields[RG_SCEN_INIT_VALUES] = initVals;
        fields[RG_SCEN_FINAL_VALUES] = finalVals;
        fields[RG_SCEN_LO_BOUND] = loBounds;
        fields[RG_SCEN_UP_BOUND] = upBounds;
        Set(fields, RG_SCEN_FIXED_FLAGS, fixedFlags);
    }

    public Hashtable GetParamsAttrs(int caseId, int scenarioId)
    {
        Hashtable fields = Fields(caseId, CaseLibrary.SCENARIO, scenarioId), attrs = new Hashtable();
        foreach (string key in new[] { RG_SCEN_PARAMS, RG_SCEN_INIT_VALUES, RG_SCEN_FINAL_VALUES, RG_SCEN_LO_BOUND, RG_SCEN_UP_BOUND, RG_SCEN_FIXED_FLAGS })
            if (fields.ContainsKey(key))
                attrs[key] = fields[key];
        return attrs;
    }

    public int GetParamsListSize(int caseId, int scenarioId)
    {
        return Get(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_PARAMS, new string[0]).Length;
    }

    public void SetDataGridCalcArr(int caseId, int scenarioId, int dataSetId, double[,] uncertArrPtrs, int[,] uncertBasisArrPtrs,
        double[] weightArr, int[] ignoreObsArr)
    {
        // Each data set has one grid inside the scenario, under "CalcGrid:" plus the data set id.
        // ResizeDataGridCalcRows and ReorderRows change its four arrays together.
        Set(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_CALCGRID + dataSetId, new ArrayList { uncertArrPtrs, uncertBasisArrPtrs, weightArr, ignoreObsArr });
    }

    /// <summary>Uncertainties, their bases, weights and ignore flags of a data set's rows in a scenario; empty when none were set.</summary>
    public ArrayList GetDataGridCalcArr(int caseId, int scenarioId, int dataSetId)
    {
        return new ArrayList(Get(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_CALCGRID + dataSetId, new ArrayList()));
    }

    /// <summary>Inserts an empty row before, or removes, row index of a data set's calculation grid.</summary>
    public void ResizeDataGridCalcRows(int caseId, int scenarioId, int dataSetId, bool insert, int index)
    {
        ArrayList grid = GetDataGridCalcArr(caseId, scenarioId, dataSetId);
        // Nothing happens when no grid was set for the data set.
        if (grid.Count == 0)
            return;
        // Every stored array, whether one- or two-dimensional, gets the same row change, so the
        // rows stay aligned.
        for (int i = 0; i < grid.Count; i++)
            grid[i] = ResizeRows((Array)grid[i], insert, index);
        Set(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_CALCGRID + dataSetId, grid);
    }

    private static Array ResizeRows(Array rows, bool insert, int index)
    {
        // Handles arrays of rank 1 and 2. The new array has one row more or one fewer, with the
        // same element type, so removing from an array with no rows fails in CreateInstance.
        int n = rows.GetLength(0), cols = rows.Rank == 2 ? rows.GetLength(1) : 1;
        Type type = rows.GetType().GetElementType();
        Array resized = rows.Rank == 2 ? Array.CreateInstance(type, n + (insert ? 1 : -1), cols) : Array.CreateInstance(type, n + (insert ? 1 : -1));
        // to is the target row, and rows are copied in order.
        for (int r = 0, to = 0; r < n; r++)
        {
            // On insert, reaching index skips one target row, which keeps its default value (0,
            // false or null), and later rows move down one. Inserting at 1 into [a, b, c] gives
            // [a, default, b, c]. An index at or beyond the row count leaves the new row at the
            // end.
            if (insert && r == index)
                to++;
            // On remove, row index is not copied, so removing 1 from [a, b, c] gives [a, c]. A
            // remove index outside the rows leaves one row too many to copy, and SetValue throws.
            if (!insert && r == index)
                continue;
            for (int c = 0; c < cols; c++)
                if (rows.Rank == 2)
                    resized.SetValue(rows.GetValue(r, c), to, c);
                else
                    resized.SetValue(rows.GetValue(r), to);
            to++;
        }
        return resized;
    }

    /// <summary>Puts the rows of a data set's measured data, and of its calculation grid in the scenario, in the given order.</summary>
    public int ReorderRows(int caseId, int dataSetId, int calcScenarioId, int[] indexes, int size)
    {
        ArrayList data = GetDataGridDataArr(caseId, dataSetId);
        for (int i = 0; i < Math.Min(3, data.Count); i++)
            data[i] = Reorder((Array)data[i], indexes, size);
        // Only entries 0 to 2 of the data grid (measured data, uncertainties and their bases) are
        // reordered; the units and defaults stay as they are. The grid is saved only when one had
        // been set.
        if (data.Count > 0)
            Set(Fields(caseId, CaseLibrary.DATASET, dataSetId), RG_DS_GRID, data);
        // All four calculation arrays are reordered, but only for the scenario given; grids of the
        // same data set in other scenarios keep their old row order.
        ArrayList calc = GetDataGridCalcArr(caseId, calcScenarioId, dataSetId);
        for (int i = 0; i < calc.Count; i++)
            calc[i] = Reorder((Array)calc[i], indexes, size);
        if (calc.Count > 0)
            Set(Fields(caseId, CaseLibrary.SCENARIO, calcScenarioId), RG_SCEN_CALCGRID + dataSetId, calc);
        // Always returns 0.
        return 0;
    }

    private static Array Reorder(Array rows, int[] indexes, int size)
    {
        // New row r takes old row indexes[r]. Rows are read from the untouched source, so a
        // rotation does not overwrite rows still to be read: [a, b, c] with indexes [2, 0, 1]
        // gives [c, a, b].
        Array reordered = (Array)rows.Clone();
        int cols = rows.Rank == 2 ? rows.GetLength(1) : 1;
        // Rows past min(size, indexes.Length) keep their old place. An index outside the rows
        // throws.
        for (int r = 0; r < Math.Min(size, indexes.Length); r++)
            for (int c = 0; c < cols; c++)
                if (rows.Rank == 2)
                    reordered.SetValue(rows.GetValue(indexes[r], c), r, c);
                else
                    reordered.SetValue(rows.GetValue(indexes[r]), r);
        return reordered;
    }

    public double GetDataSetWtFactor(int caseId, int dataSetId, int calcScenarioId)
    {
        // Each data set weighs 1.0 until a factor is set. IsIgnoreDataSet defaults to false and
        // GetFlashSpecIdx to 0.
        return Get(Fields(caseId, CaseLibrary.SCENARIO, calcScenarioId), RG_SCEN_WT + dataSetId, 1.0);
    }

    public void SetDataSetWtFactor(int caseId, int dataSetId, int calcScenarioId, double weighFactor)
    {
        Set(Fields(caseId, CaseLibrary.SCENARIO, calcScenarioId), RG_SCEN_WT + dataSetId, weighFactor);
    }

    public bool IsIgnoreDataSet(int caseId, int dataSetId, int calcScenarioId)
    {
        return Get(Fields(caseId, CaseLibrary.SCENARIO, calcScenarioId), RG_SCEN_IGNORE + dataSetId, false);
    }

    public void IgnoreDataSet(int caseId, int dataSetId, int calcScenarioId, bool ignoreDataSet)
    {
        Set(Fields(caseId, CaseLibrary.SCENARIO, calcScenarioId), RG_SCEN_IGNORE + dataSetId, ignoreDataSet);
    }

    public void SetFlashSpecIdx(int caseId, int dataSetId, int calcScenarioId, int index)
    {
        Set(Fields(caseId, CaseLibrary.SCENARIO, calcScenarioId), RG_SCEN_FLASH + dataSetId, index);
    }

    public int GetFlashSpecIdx(int caseId, int dataSetId, int calcScenarioId)
    {
        return Get(Fields(caseId, CaseLibrary.SCENARIO, calcScenarioId), RG_SCEN_FLASH + dataSetId, 0);
    }

    /// <summary>Which data set and calculation option combinations the engine can run: it is not here, so none.</summary>
    public ArrayList MatchValidComb(int caseId, int dataSetId, int calcScenarioId)
    {
        // Always returns an empty list.
        return new ArrayList();
    }

    /// <summary>The variables selected in the scenario's data sets.</summary>
    public int[] ScenGivenDataVariables(int caseId, int scenId)
    {
        ArrayList dataSets = (ArrayList)Fields(caseId, CaseLibrary.SCENARIO, scenId)[RG_SCEN_DATASETS];
        // Data set names are turned back into ids. A name with no data set gives -1 and is dropped
        // by the id > 0 test. Variables are merged in order, as ints, without duplicates.
        return dataSets.Cast<string>().Select(ds => getDSId(caseId, ds)).Where(id => id > 0)
            .SelectMany(id => (short[])GetDataSetUpInfo(caseId, id)[5]).Select(v => (int)v).Distinct().ToArray();
    }

    /// <summary>The engine computes no variables here.</summary>
    public int[] ScenCalculatedDataVariables(int caseId, int scenId)
    {
        // Always returns an empty array.
        return new int[0];
    }

    #endregion

    #region Engine runs

    public string RunRegress(int caseId, int scenarioId)
    {
        // Marks the scenario's last run as failed with -1, which GetLastRc then reports, and
        // returns the not-available text as the result.
        Set(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_LASTRC, -1);
        return Engine.NOT_AVAILABLE;
    }

    public int RunRegress(int caseId, int scenarioId, ref string errorMsg)
    {
        // The message goes into errorMsg, and the status is always -1.
        errorMsg = RunRegress(caseId, scenarioId);
        return -1;
    }

    public string RunVerify(int caseId, int scenarioId)
    {
        // Verification goes through RunRegress, so it also sets the last return code to -1.
        return RunRegress(caseId, scenarioId);
    }

    public int RunVerify(int caseId, int scenarioId, ref string errorMsg)
    {
        return RunRegress(caseId, scenarioId, ref errorMsg);
    }

    /// <summary>The return code of the scenario's last run; -2 when it never ran.</summary>
    public int GetLastRc(int caseId, int scenarioId)
    {
        return Get(Fields(caseId, CaseLibrary.SCENARIO, scenarioId), RG_SCEN_LASTRC, -2);
    }

    public ArrayList GetSumOfSquares(int caseId, int scenarioId)
    {
        // The scenario lookup is the only effect; the list is always empty.
        cases.GetItem(caseId, CaseLibrary.SCENARIO, scenarioId);
        return new ArrayList();
    }

    public bool RGCalcIdentify(int caseId, int scenId)
    {
        return false;
    }

    public double[] RGCalcValues(int caseId, int scenId)
    {
        throw NotAvailable();
    }

    public ArrayList RGEquilCalcValues(int caseId, int scenId)
    {
        throw NotAvailable();
    }

    public ArrayList GetTransientData(int caseId, int scenId)
    {
        throw NotAvailable();
    }

    public int InitTransient(int caseId, int scenId)
    {
        return -1;
    }

    public int AlphaDataGen(string caseName, List<string> bankNames, string comp, double Tmin, double Tmax, double steps, string TUom, bool ttptc,
        string Eos, int AForm, string AFormName, List<double> IV, List<double> Fix, int maxIter, int accu, ref string errMessage)
    {
        // errMessage receives the not-available text, and none of the other inputs are read.
        errMessage = Engine.NOT_AVAILABLE;
        return -1;
    }

    /// <summary>The correlation m_ICORR with the first NN coefficients of X at the temperatures m_Tcor.</summary>
    public double[] GetCalcTDepCorrelation(string bankType, int m_ICORR, double m_TMAXcor, double m_TMINcor, int NN, double[] X, double m_TC,
        double m_PC, double m_TB, int m_LOGBAS, int m_IVARUN, double[] m_Tcor, int propunit, int corrprop)
    {
        // Only the correlation number, the first NN coefficients, TC, TB, the log basis and the
        // temperatures reach Correlations.Evaluate. The bank type, temperature limits, PC, IVARUN
        // and the unit and property indexes are not used. An NN above the coefficient count keeps
        // all of them; zero or below passes none.
        return Correlations.Evaluate(m_ICORR, X.Take(NN).ToArray(), m_TC, m_TB, m_LOGBAS, m_Tcor);
    }

    /// <summary>As above; the component's other data is not needed by the forms evaluated.</summary>
    public double[] GetCalcTDepCorrelation(string bankType, int m_ICORR, double m_TMAXcor, double m_TMINcor, int NN, double[] X, double m_TC,
        double m_PC, double m_TB, int m_LOGBAS, int m_IVARUN, double[] m_Tcor, double[] fixedProps, ArrayList tdepPropData, int propunit, int corrprop)
    {
        // fixedProps and tdepPropData are dropped before the call goes to the shorter overload.
        return GetCalcTDepCorrelation(bankType, m_ICORR, m_TMAXcor, m_TMINcor, NN, X, m_TC, m_PC, m_TB, m_LOGBAS, m_IVARUN, m_Tcor, propunit, corrprop);
    }

    public double getDepartureEnthalpyData(string regLibName, string strCompName, string dbName, double[] reqFixedPropData)
    {
        throw NotAvailable();
    }

    /// <summary>Reading a component's correlation from a thermo data file needs the engine: no data.</summary>
    public ArrayList ImportCompDataForTDepPlot(string compDataFilePath, string strCompName, int compTid, int corPropID)
    {
        // Returns null rather than an empty list, so callers must check for null.
        return null;
    }

    /// <summary>There is no engine connection to drop or make again.</summary>
    public void ReconnectLib()
    {
    }

    /// <summary>
    /// Does nothing, as ReleaseResources below does.
    /// </summary>
    public void DisconnectLib()
    {
    }

    public void ReleaseResources()
    {
    }

    #endregion
}
