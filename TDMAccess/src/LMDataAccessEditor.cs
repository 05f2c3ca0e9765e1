using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LMLibrary;
using static LMLibrary.LibraryStore;

namespace TDMAccess
{
    /// <summary>Property codes of LMDataAccess: a temperature-dependent correlation (CORRDEP) and
    /// the number of correlation slots a component has.</summary>
    public enum ePROPERTY { CORRDEP = PureComponentData.PureCompDataType.TEMPDEP, NO_OF_PROPERTIES = 13 }

    /// <summary>Kinds of library source: a compiled library file, or a bank file.</summary>
    public enum LibrarySourceTypes { LOCAL_COMPILED_LIB = LibraryNode.TYPE.LIB_USER, LOCAL_BANK_FILE = LibraryNode.TYPE.LIB_GROUP }

    /// <summary>A library's protection as its node's UserAccess holds it.</summary>
    public enum DataAccessMode { NO_PASSWORD = LibraryNode.USERACCESS.PW_NONE, WRITE_ACCESS = LibraryNode.USERACCESS.PW_WRITE, READ_WRITE_ACCESS = LibraryNode.USERACCESS.PW_ALL }

    /// <summary>Symmetry of a binary bank's parameters (DataBankInfo.SYMMETRICITYTYPE).</summary>
    public enum DBSymmetricity { SYMMETRIC = DataBankInfo.e_symType.SYM_FULL, ANTISYMMETRIC = DataBankInfo.e_symType.SYM_PART }

    /// <summary>
    /// What TDM's editor (TDMCtlLib) asks of the library beyond reading and writing data: closing,
    /// bank formats, copying components and entries between libraries, phases and component
    /// lookups in the primary library.
    /// </summary>
    public partial class LMDataAccess
    {
        private const string NOT_IN_STORE = "The library store does not hold ";

        private LibraryNode contextNode;

        /// <summary>Set by the UNIFAC group fetch around its read; entries are read by their whole key either way.</summary>
        public bool forceSingleKeyConstraint { get; set; }

        /// <summary>Ends the work on the library; its data is written as it changes.</summary>
        public void closeFile()
        {
            releaseLib();
        }

        /// <summary>
        /// A library opened for reading beside the current one (the primary library that
        /// components are looked up in); the current library stays as it is.
        /// </summary>
        public static LMDataAccess masterFileInstance(string path, string password, int userAccess)
        {
            return new LMDataAccess(LibraryStore.Open(path, password, false), password);
        }

        /// <summary>The library node the next bank import or export works for.</summary>
        public void setContextNode(LibraryNode node)
        {
            contextNode = node;
        }

        /// <summary>No system libraries are registered with this store: nothing to set up.</summary>
        public void setregSysLibFiles()
        {
        }

        public short getDataBankFormat(string dbType, string bankName)
        {
            return Store.getBankFormat(dbType, bankName);
        }

        /// <summary>The library's class id of a bank type: the type's own id.</summary>
        public string getClassIdFromBankType(string bankType)
        {
            return GetProgIdbankType(bankType);
        }

        public string getBankTypeFromClassId(string classId)
        {
            return classId.Trim().ToUpper();
        }

        public ArrayList getPureCompDataBanksInPrimaryLib(string libPrim, string dbType)
        {
            return Lookup(libPrim).getDatabanks(dbType);
        }

        /// <summary>The full names, with their banks and ids, of every component of a type in the library.</summary>
        public ArrayList getAllPureCompsInLib(string libPath, bool allAlias, string dbType, out ArrayList dbNames, out ArrayList compIds)
        {
            ArrayList names = new ArrayList();
            dbNames = new ArrayList();
            compIds = new ArrayList();
            LibraryStore lib = Lookup(libPath);
            foreach (string bank in lib.getDatabanks(dbType))
                foreach (Component comp in lib.getComponents(dbType, bank))
                {
                    names.Add(comp.Name);
                    dbNames.Add(bank);
                    compIds.Add(comp.Id);
                }
            return names;
        }

        /// <summary>Like getComponents; the store keeps no cache of its own.</summary>
        public ArrayList getCachedComponents(string strLogicalPath, string strDbName, string strDbankType, bool allAlias, string primaryFile, out ArrayList alias, out ArrayList formula, out ArrayList componentType, out ArrayList systemCompId, out int missingCmps)
        {
            return getComponents(strLogicalPath, strDbName, strDbankType, allAlias, primaryFile, out alias, out formula, out componentType, out systemCompId, out missingCmps);
        }

        /// <summary>
        /// The full name of the component of the library libPrim that has this id (or alias), as
        /// the first element; "" when there is none.
        /// </summary>
        public ArrayList getCompName(string libPrim, string idOrAlias)
        {
            LibraryStore lib = Lookup(libPrim);
            int id;
            bool byId = int.TryParse(idOrAlias, out id);
            Component comp = lib.GetLMBankTypeList().Cast<string>()
                .SelectMany(t => lib.getDatabanks(t).Cast<string>().SelectMany(b => lib.getComponents(t, b)))
                .FirstOrDefault(c => byId ? c.Id == id : c.Alias.Split(',').Any(a => a.Trim().Equals(idOrAlias, StringComparison.OrdinalIgnoreCase)));
            return new ArrayList { comp == null ? "" : (comp.Name ?? "") };
        }

        /// <summary>The next free component id of the current library.</summary>
        public static int assignCompID()
        {
            return _instance == null ? 1 : _instance.Store.NextCompId;
        }

        public int getCompPhaseInfo(string dbName, string dbType, string alias)
        {
            // 0 (no phase) for a component the bank does not hold, which reads as one without data.
            return Store.getComponent(dbType, dbName, alias) == null ? 0 : Store.getCompPhaseInfo(dbName, dbType, alias);
        }

        public bool setCompPhaseInfo(string dbName, string dbType, string alias, int phaseId)
        {
            return Store.setCompPhaseInfo(dbName, dbType, alias, phaseId);
        }

        /// <summary>The store keeps no SMILES strings: a component has none.</summary>
        public void getSmilesData(string dbName, string dbType, string alias, out object smiles)
        {
            Store.getComponent(dbType, dbName, alias);
            smiles = null;
        }

        /// <summary>A formula of element symbols, each with an optional count (H2O, C6H5Cl, CH3.5).</summary>
        public bool IsValidFormula(string formula)
        {
            return Regex.IsMatch(formula ?? "", @"^([A-Z][a-z]?(\d+(\.\d+)?)?)+$");
        }

        public bool Delete(string dbName, string dbType, string compKey)
        {
            return Store.Delete(dbType, dbName, compKey);
        }

        /// <summary>Deletes the entry of a binary bank keyed by the two components.</summary>
        public bool Delete(string dbName, string dbType, string compI, string compJ)
        {
            return Store.DeleteBinary(dbType, dbName, new[] { compI, compJ });
        }

        /// <summary>
        /// Copies a component from the bank dbName of the library at path into the bank bankName
        /// of the library libPath, which becomes the current one.
        /// </summary>
        public bool addComponent(string path, string dbName, string libPath, string bankName, string dbType, string compName)
        {
            string xml = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                if (!Lookup(path).ExportComponentToXML(dbType, dbName, compName, xml))
                    return false;
                return ImportComponentfromXML(xml, libPath, bankName, dbType, contextNode);
            }
            finally
            {
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Adds an exported component to a bank of the library libPath with the given id and
        /// phase; the library becomes the current one.
        /// </summary>
        public bool ImportComponentfromXML(string xmlPath, string libPath, string bankName, string dbType, LibraryNode node, string compId, int phase)
        {
            if (!ImportComponentfromXML(xmlPath, libPath, bankName, dbType, node))
                return false;
            Component comp = _instance.Store.getComponents(dbType, bankName).Last();
            int id;
            if (int.TryParse(compId, out id) && id > 0)
                _instance.Store.setCompId(dbType, bankName, comp.Alias, id);
            _instance.Store.setCompPhaseInfo(bankName, dbType, comp.Alias, phase);
            return true;
        }

        /// <summary>
        /// Copies the entry keyed by srcKey of a bank of the library at srcPath (pure-component
        /// data or a binary entry) into the bank targetDbName of this library under targetKey.
        /// </summary>
        public void pushDataFromSourceIntoTarget(string srcPath, string srcPassword, int srcType, int accessMode, string[] srcKey, string[] targetKey, string srcDbName, string srcDbType, string targetDbName, bool sameLibrary)
        {
            LibraryStore source = sameLibrary ? Store : LibraryStore.Open(srcPath, srcPassword, false);
            Store.CopyEntry(source, srcDbType, srcDbName, srcKey, targetDbName, targetKey);
        }

        /// <summary>Structure-based estimation needs the native thermo engine; it reports failure (-1).</summary>
        public int fillFromStructureCompData(string libPath, string dbName, string dbType, string alias)
        {
            return -1;
        }

        /// <summary>The unit set data are read in; the store keeps every value in internal units.</summary>
        public void setUom(string unitSet)
        {
        }

        public string GetStructBankLink(string type, string gipBankName)
        {
            throw new NotSupportedException(NOT_IN_STORE + "structure bank links.");
        }

        public void getUnifSubGroupDetails(string dbType, string dbName, out ArrayList subGroups)
        {
            throw new NotSupportedException(NOT_IN_STORE + "UNIFAC group tables.");
        }

        public void getUnifGIPGroupijDetails(string dbType, string dbName, out ArrayList groupI, out ArrayList groupJ)
        {
            throw new NotSupportedException(NOT_IN_STORE + "UNIFAC group tables.");
        }

        public bool ExportBankToXML(string dbName, string dbType, string path, bool withSupport)
        {
            throw new NotSupportedException(NOT_IN_STORE + "bank XML exports.");
        }

        public bool ImportBankfromXML(string path, string libPath, string dbType, LibraryNode node)
        {
            throw new NotSupportedException(NOT_IN_STORE + "bank XML imports.");
        }

        /// <summary>The current library when it is the file at path, else that file opened for reading.</summary>
        private LibraryStore Lookup(string path)
        {
            if (string.IsNullOrEmpty(path) || (store != null && string.Equals(Path.GetFullPath(store.FilePath), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase)))
                return Store;
            return LibraryStore.Open(path, "", false);
        }
    }
}
