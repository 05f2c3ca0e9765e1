using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LMLibrary;
using static LMLibrary.LibraryStore;

namespace TDMAccess
{
    /// <summary>
    /// Access to one component library at a time, through the LM library. A library is opened
    /// with tryOpenLibFile or instance(path, mode) and stays the current one (_instance) until it
    /// is released or another is opened. Pure-component data is kept per component as the fixed
    /// property array (AllPureCompData.e_fixedPropIndex positions), one array per
    /// temperature-dependent correlation (TempDepCompData.DataOrderIndex layout) and one per
    /// property bank (COSTALD, ALPHA, RACKETT).
    /// </summary>
    public partial class LMDataAccess : ITDM
    {
        public enum OPENMODE { ReadOnly = 0, ReadWrite = 1 }

        /// <summary>Bank type keys of the library registry.</summary>
        public enum e_RegDBKeys { PURECOMP }

        /// <summary>The library opened last; null when none is open.</summary>
        public static LMDataAccess _instance;

        private const double NULL_VALUE = -1.5e+35;
        private const int TEMPDEP_CORR_COUNT = 13;
        private const string LOCAL_COMPONENT = "LOCAL";

        private static string importError = "";

        private LibraryStore store;
        private string password;
        private double[] allPropertyData;

        private LMDataAccess(LibraryStore store, string password)
        {
            this.store = store;
            this.password = password;
        }

        #region Opening and closing

        public static LMDataAccess instance()
        {
            return _instance;
        }

        /// <summary>
        /// The current library when it is this file and open in a fitting mode; otherwise opens
        /// the file without a password (mode: OPENMODE).
        /// </summary>
        public static LMDataAccess instance(string path, int mode)
        {
            if (_instance != null && _instance.store != null
                && string.Equals(Path.GetFullPath(_instance.store.FilePath), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase)
                && (mode == (int)OPENMODE.ReadOnly || _instance.store.IsWritable))
                return _instance;
            tryOpenLibFile(path, "", 0, mode);
            return _instance;
        }

        /// <summary>
        /// Releases the current library and opens this one (mode: OPENMODE). The LM library's
        /// errors, a wrong password among them, pass to the caller; _instance stays null then.
        /// </summary>
        public static bool tryOpenLibFile(string path, string password, int userAccess, int mode)
        {
            if (_instance != null)
                _instance.releaseLib();
            _instance = new LMDataAccess(LibraryStore.Open(path, password, mode == (int)OPENMODE.ReadWrite), password);
            return true;
        }

        /// <summary>Creates an empty library file; returns 0, or 1 when it can't be written.</summary>
        public static int createNewLib(string path)
        {
            try
            {
                LibraryStore.Create(path);
                return 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return 1;
            }
        }

        public void releaseLib()
        {
            store = null;
            if (_instance == this)
                _instance = null;
        }

        /// <summary>The primary (system) library that component ids refer to; "" when none is set.</summary>
        public static string globalPrimaryFile = "";

        public void setPrimaryLib(string path)
        {
            globalPrimaryFile = path;
        }

        /// <summary>
        /// Writes the support files of the library: the component list (CMP file) of each
        /// pure-component bank, beside the library as library.bank.cmp, which the simulation
        /// server reads as the bank library:bank.
        /// </summary>
        public void CreateSupportFiles()
        {
            string root = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Store.FilePath)), Path.GetFileNameWithoutExtension(Store.FilePath));
            foreach (string bank in Store.getDatabanks(e_RegDBKeys.PURECOMP.ToString()))
                Store.CreateSupportFile(e_RegDBKeys.PURECOMP.ToString(), bank, root + "." + bank + ".cmp");
        }

        /// <summary>No primary (master) library is held open beside the current one: nothing to release.</summary>
        public void releaseMasterLib()
        {
        }

        private LibraryStore Store
        {
            get
            {
                if (store == null)
                    throw new LMException("The library has been released.");
                return store;
            }
        }

        public long GetLibraryType()
        {
            return Store.LibraryType;
        }

        /// <summary>Sets the protection level (0 none, 1 modify, 2 read and modify) and password.</summary>
        public bool setPassword(string password, int passType)
        {
            bool set = Store.setPassword(password, passType);
            if (set)
                this.password = password;
            return set;
        }

        /// <summary>The protection level, and the password this library was opened with.</summary>
        public void GetPasswordDtls(out int passType, out string password)
        {
            passType = Store.ProtectionLevel;
            password = this.password;
        }

        /// <summary>The library's id for a bank type.</summary>
        public string GetProgIdbankType(string bankType)
        {
            return bankType.Trim().ToUpper();
        }

        #endregion

        #region Banks and components

        /// <summary>The banks of a type; every caller passes the bank type first.</summary>
        public string[] getDataBanks(string strDbankType, string strLogicalPath, string strFilePath, int AccessMode)
        {
            return (string[])Store.getDatabanks(strDbankType).ToArray(typeof(string));
        }

        public bool AddBank(string bankName, string bankType)
        {
            return Store.AddBank(bankType, bankName, 0);
        }

        public ArrayList getComponents(string strLogicalPath, string strDbName, string strDbankType, bool allAlias, out ArrayList alias, out ArrayList formula)
        {
            ArrayList componentType, systemCompId;
            return ListComponents(strDbName, strDbankType, out alias, out formula, out componentType, out systemCompId);
        }

        public ArrayList getComponents(string strLogicalPath, string strDbName, string strDbankType, bool allAlias, string primaryFile, out ArrayList alias, out ArrayList formula, out ArrayList componentType, out ArrayList systemCompId, out int missingCmps)
        {
            missingCmps = 0;
            return ListComponents(strDbName, strDbankType, out alias, out formula, out componentType, out systemCompId);
        }

        public ArrayList getComponents(string strLogicalPath, string strDbName, bool allAlias, string primaryFile, out ArrayList alias, out ArrayList formula, out ArrayList componentType, out ArrayList systemCompId)
        {
            return ListComponents(strDbName, e_RegDBKeys.PURECOMP.ToString(), out alias, out formula, out componentType, out systemCompId);
        }

        /// <summary>
        /// Full names of a bank's components, with their aliases, formulas, types and ids. The type
        /// is LOCAL: every component the store lists is defined in the library itself.
        /// </summary>
        private ArrayList ListComponents(string strDbName, string dbType, out ArrayList alias, out ArrayList formula, out ArrayList componentType, out ArrayList systemCompId)
        {
            ArrayList names = new ArrayList();
            alias = new ArrayList();
            formula = new ArrayList();
            componentType = new ArrayList();
            systemCompId = new ArrayList();
            foreach (Component comp in Store.getComponents(dbType, strDbName))
            {
                names.Add(comp.Name);
                alias.Add(comp.Alias);
                formula.Add(comp.Formula);
                componentType.Add(LOCAL_COMPONENT);
                systemCompId.Add(comp.Id);
            }
            // A binary bank's components are those its entries are keyed by.
            foreach (string key in Store.getBinaryComponents(dbType, strDbName).Cast<string[]>().SelectMany(k => k).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                names.Add(key);
                alias.Add(key);
                formula.Add("");
                componentType.Add(LOCAL_COMPONENT);
                systemCompId.Add(Math.Max(0, Store.getCompID(key)));
            }
            return names;
        }

        public bool addUserComponent(string libPath, string bankName, string dbType, int id, string fullName, string alias, int casNum, string formula)
        {
            return Store.addUserComponent(bankName, dbType, alias, fullName, casNum, id, formula);
        }

        /// <summary>The id of the component with this alias in the library; 0 when it has none.</summary>
        public long getCompID(string primaryFile, string name)
        {
            return Math.Max(0, Store.getCompID(name));
        }

        #endregion

        #region Pure component data

        private double[] GetFixed(string dbType, string dbankName, string alias)
        {
            double[] fixedData = GetData(dbType, dbankName, alias, FIXED_KEY);
            if (fixedData == null)
                fixedData = Enumerable.Repeat(NULL_VALUE, AllPureCompData.FIXED_PROP_COUNT).ToArray();
            return fixedData;
        }

        /// <summary>The values kept under the key for the component; null when it has none, or when
        /// the bank does not hold it.</summary>
        private double[] GetData(string dbType, string dbankName, string alias, string key)
        {
            return Store.getComponent(dbType, dbankName, alias) == null ? null : Store.GetData(dbType, dbankName, alias, key);
        }

        public int getPureComponentData(string dbankName, string dbType, int propertyType, string compName, out object propertyData)
        {
            return getPureComponentData(dbankName, dbType, propertyType, 0, compName, out propertyData);
        }

        public int getPureComponentData(string dbankName, string dbType, int propertyType, int compId, out object propertyData)
        {
            return getPureComponentData(dbankName, dbType, propertyType, 0, compId, out propertyData);
        }

        public int getPureComponentData(string dbankName, string dbType, int propertyType, int corrIndx, int compId, out object propertyData)
        {
            Component comp = Store.getComponents(dbType, dbankName).FirstOrDefault(c => c.Id == compId);
            propertyData = null;
            return comp == null ? -1 : getPureComponentData(dbankName, dbType, propertyType, corrIndx, comp.Alias, out propertyData);
        }

        /// <summary>
        /// Reads one group of a component's data (propertyType: PureComponentData.PureCompDataType)
        /// into its data class; ALLPURE gives all fixed properties (AllPureCompData) and DIPPR the whole
        /// fixed-property array. Every read
        /// also loads the fixed-property array that GetAllPropertyData returns. Returns 0, or -1
        /// when the component or the group is unknown. A component the bank does not hold reads as
        /// one without data, of id 0: the main form reads every checked component, of whichever
        /// library, from the bank it shows.
        /// </summary>
        public int getPureComponentData(string dbankName, string dbType, int propertyType, int corrIndx, string compName, out object propertyData)
        {
            propertyData = null;
            Component comp = Store.getComponent(dbType, dbankName, compName) ?? new Component { Alias = compName, Name = "", Formula = "" };
            double[] f = GetFixed(dbType, dbankName, compName);
            allPropertyData = f;
            PureComponentData pure = new PureComponentData { CompName = comp.Name, ZaldelinId = comp.Id };
            switch ((PureComponentData.PureCompDataType)propertyType)
            {
                case PureComponentData.PureCompDataType.BASIC:
                    propertyData = new BasicCompData(pure)
                    {
                        zaldelinID = comp.Id, ALIAS = comp.Alias, CASNO = comp.CasNo, MOLFORMULA = comp.Formula,
                        MW = f[(int)BasicCompData.BasicPropIndex.MW], NMP = f[(int)BasicCompData.BasicPropIndex.NMP], NBP = f[(int)BasicCompData.BasicPropIndex.NBP]
                    };
                    break;
                case PureComponentData.PureCompDataType.FIXED:
                    propertyData = new FixedCompData(pure)
                    {
                        MW = f[(int)FixedCompData.FixedPropIndex.MW], NMP = f[(int)FixedCompData.FixedPropIndex.NMP], NBP = f[(int)FixedCompData.FixedPropIndex.NBP],
                        SG60F = f[(int)FixedCompData.FixedPropIndex.SG60F], MVOL25C = f[(int)FixedCompData.FixedPropIndex.MVOL25C]
                    };
                    break;
                case PureComponentData.PureCompDataType.CRITICAL:
                    propertyData = new CriticalCompData(pure)
                    {
                        TC = f[(int)CriticalCompData.CritPropIndex.TC], PC = f[(int)CriticalCompData.CritPropIndex.PC],
                        VC = f[(int)CriticalCompData.CritPropIndex.VC], ZC = f[(int)CriticalCompData.CritPropIndex.ZC]
                    };
                    break;
                case PureComponentData.PureCompDataType.MOLCONST:
                    propertyData = new MolConstCompData(pure)
                    {
                        RADIUS = f[(int)MolConstCompData.MolConstIndex.RADIUS], VDWV = f[(int)MolConstCompData.MolConstIndex.VDWV],
                        VDWA = f[(int)MolConstCompData.MolConstIndex.VDWA], DIELECTRIC = f[(int)MolConstCompData.MolConstIndex.DIELECTRIC]
                    };
                    break;
                case PureComponentData.PureCompDataType.HEATFORMN:
                    propertyData = new HeatFormnCompData(pure)
                    {
                        GFORMATION = f[(int)HeatFormnCompData.HeatFormnIndex.GFORMATION], HFORMATION = f[(int)HeatFormnCompData.HeatFormnIndex.HFORMATION],
                        HCOMBUST = f[(int)HeatFormnCompData.HeatFormnIndex.HCOMBUST], HFUSIONNMP = f[(int)HeatFormnCompData.HeatFormnIndex.HFUSIONNMP],
                        HVAPNBP = f[(int)HeatFormnCompData.HeatFormnIndex.HVAPNBP]
                    };
                    break;
                case PureComponentData.PureCompDataType.OTHERPROP:
                    propertyData = new OtherPropCompData(pure)
                    {
                        ACENTRIC = f[(int)OtherPropCompData.OtherPropIndex.ACENTRIC], DIPOLE = f[(int)OtherPropCompData.OtherPropIndex.DIPOLE],
                        PARACHOR = f[(int)AllPureCompData.e_fixedPropIndex.PARACHOR], SOLUPARA = f[(int)OtherPropCompData.OtherPropIndex.SOLUPARA],
                        AUTOIGNITION = f[(int)OtherPropCompData.OtherPropIndex.AUTOIGNITION], FLASHPOINT = f[(int)OtherPropCompData.OtherPropIndex.FLASHPOINT],
                        LOFLAMM = f[(int)OtherPropCompData.OtherPropIndex.LOFLAMM], HIFLAMM = f[(int)OtherPropCompData.OtherPropIndex.HIFLAMM],
                        TTP = f[(int)OtherPropCompData.OtherPropIndex.TTP], PTP = f[(int)OtherPropCompData.OtherPropIndex.PTP]
                    };
                    break;
                case PureComponentData.PureCompDataType.ALLPURE:
                    propertyData = new AllPureCompData(pure, f);
                    break;
                case PureComponentData.PureCompDataType.DIPPR:
                    propertyData = f;
                    break;
                case PureComponentData.PureCompDataType.TEMPDEP:
                    propertyData = ToTempDep(pure, GetData(dbType, dbankName, compName, TEMPDEP_KEY + corrIndx));
                    break;
                case PureComponentData.PureCompDataType.COSTALD:
                    double[] c = GetData(dbType, dbankName, compName, COSTALD_KEY);
                    if (c != null)
                        propertyData = new CostaldCompData { CompName = comp.Name, ZaldelinId = comp.Id, Tc = c[0], ACENTRIC = c[1], CHARVOL = c[2] };
                    break;
                case PureComponentData.PureCompDataType.RACKETT:
                    double[] r = GetData(dbType, dbankName, compName, RACKETT_KEY);
                    if (r != null)
                        propertyData = new RackettCompData(pure) { ZRA = r[(int)RackettCompData.DataIndex.ZRA] };
                    break;
                case PureComponentData.PureCompDataType.ALPHA:
                    double[] a = GetData(dbType, dbankName, compName, ALPHA_KEY);
                    if (a != null)
                        propertyData = ToAlpha(pure, a);
                    break;
                case PureComponentData.PureCompDataType.STRUCTURE:
                    propertyData = ToUnifac(pure, GetData(dbType, dbankName, compName, UNIFAC_KEY));
                    break;
            }
            return propertyData == null || comp.Id == 0 ? -1 : 0;
        }

        private static TempDepCompData ToTempDep(PureComponentData pure, double[] d)
        {
            TempDepCompData t = new TempDepCompData(pure);
            if (d == null)
                return t;
            t.EQNNUM = (long)d[(int)TempDepCompData.DataOrderIndex.EQNNUM];
            t.TEMPUNIT = (long)d[(int)TempDepCompData.DataOrderIndex.TEMPUNIT];
            t.PROPUNIT = (long)d[(int)TempDepCompData.DataOrderIndex.PROPUNIT];
            t.LOGBASIS = (long)d[(int)TempDepCompData.DataOrderIndex.LOGBASIS];
            t.MOLEWTBASIS = (long)d[(int)TempDepCompData.DataOrderIndex.MOLEWTBASIS];
            t.NUMCOEFFS = (long)d[(int)TempDepCompData.DataOrderIndex.NUMCOEFFS];
            t.MINTEMP = d[(int)TempDepCompData.DataOrderIndex.MINTEMP];
            t.MAXTEMP = d[(int)TempDepCompData.DataOrderIndex.MAXTEMP];
            for (int i = 0; i < t.NUMCOEFFS; i++)
                t[i] = d[(int)TempDepCompData.DataOrderIndex.COEFF + i];
            return t;
        }

        /// <summary>UNIFAC groups are kept as the row width, then one row a group: its number and
        /// its count (as RemoteTDM's setUnifacCompData writes them); none when nothing is kept.</summary>
        private static UnifacCompData ToUnifac(PureComponentData pure, double[] d)
        {
            int width = d == null ? 1 : (int)d[0], n = d == null ? 0 : (d.Length - 1) / width;
            UnifacCompData u = new UnifacCompData(pure) { TOTALGROUPS = n, GROUPNO = new long[n], GROUPCOUNT = new long[n] };
            for (int i = 0; i < n; i++)
            {
                u.GROUPNO[i] = (long)d[1 + i * width];
                u.GROUPCOUNT[i] = (long)d[2 + i * width];
            }
            return u;
        }

        private static double[] FromTempDep(TempDepCompData t)
        {
            List<double> d = new List<double> { t.EQNNUM, t.TEMPUNIT, t.PROPUNIT, t.LOGBASIS, t.MOLEWTBASIS, t.NUMCOEFFS, t.MINTEMP, t.MAXTEMP };
            for (int i = 0; i < t.NUMCOEFFS; i++)
                d.Add(t[i]);
            return d.ToArray();
        }

        /// <summary>Alpha data is kept as n, m, EOS[n], FORM[n], COEFF[n, m] by rows, DEVIATION[n].</summary>
        private static AlphaCompData ToAlpha(PureComponentData pure, double[] a)
        {
            int n = (int)a[0], m = (int)a[1], at = 2;
            AlphaCompData alpha = new AlphaCompData { CompName = pure.CompName, ZaldelinId = pure.ZaldelinId, EOS = new long[n], FORM = new long[n], COEFF = new double[n, m], DEVIATION = new double[n] };
            for (int i = 0; i < n; i++) alpha.EOS[i] = (long)a[at++];
            for (int i = 0; i < n; i++) alpha.FORM[i] = (long)a[at++];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < m; j++) alpha.COEFF[i, j] = a[at++];
            for (int i = 0; i < n; i++) alpha.DEVIATION[i] = a[at++];
            return alpha;
        }

        private static double[] FromAlpha(AlphaCompData alpha)
        {
            List<double> a = new List<double> { alpha.EOS.Length, alpha.COEFF.GetLength(1) };
            a.AddRange(alpha.EOS.Select(e => (double)e));
            a.AddRange(alpha.FORM.Select(e => (double)e));
            a.AddRange(alpha.COEFF.Cast<double>());
            a.AddRange(alpha.DEVIATION);
            return a.ToArray();
        }

        /// <summary>The fixed-property array of the component read last.</summary>
        public double[] GetAllPropertyData()
        {
            return allPropertyData;
        }

        /// <summary>Every temperature-dependent correlation of a component, by correlation index.</summary>
        public ArrayList GetAllTempDepPropertyData(string dbName, string aliasName)
        {
            ArrayList all = new ArrayList();
            Component comp = Store.getComponent(e_RegDBKeys.PURECOMP.ToString(), dbName, aliasName);
            PureComponentData pure = new PureComponentData { CompName = comp.Name, ZaldelinId = comp.Id };
            for (int corr = 0; corr < TEMPDEP_CORR_COUNT; corr++)
                all.Add(ToTempDep(pure, Store.GetData(e_RegDBKeys.PURECOMP.ToString(), dbName, aliasName, TEMPDEP_KEY + corr)));
            return all;
        }

        public int setPureCompData(string strLogicalPath, string dbankName, string strDbankType, int propertyType, string compName, object propertyData)
        {
            return setPureCompData(strLogicalPath, dbankName, strDbankType, propertyType, compName, propertyData, 0);
        }

        /// <summary>
        /// Writes one group of a component's data, given as its data class, or as the whole
        /// fixed-property array. A component missing from a property bank (COSTALD, ALPHA ...)
        /// is added to it first. Returns 0, or -1 when the group or the data is not known.
        /// </summary>
        public int setPureCompData(string strLogicalPath, string dbankName, string strDbankType, int propertyType, string compName, object propertyData, int corrIndex)
        {
            if (Store.getComponent(strDbankType, dbankName, compName) == null)
            {
                if (strDbankType.Equals(e_RegDBKeys.PURECOMP.ToString(), StringComparison.OrdinalIgnoreCase)
                    || !Store.addUserComponent(dbankName, strDbankType, compName, compName, 0, Store.getCompID(compName), ""))
                    return -1;
            }
            double[] f = GetFixed(strDbankType, dbankName, compName);
            string key = FIXED_KEY;
            double[] values = f;
            if (propertyData is double[])
                values = (double[])propertyData;
            else if (propertyData is AllPureCompData)
                values = ((AllPureCompData)propertyData).FixedData();
            else if (propertyData is BasicCompData)
            {
                BasicCompData b = (BasicCompData)propertyData;
                f[(int)BasicCompData.BasicPropIndex.MW] = b.MW;
                f[(int)BasicCompData.BasicPropIndex.NMP] = b.NMP;
                f[(int)BasicCompData.BasicPropIndex.NBP] = b.NBP;
            }
            else if (propertyData is FixedCompData)
            {
                FixedCompData x = (FixedCompData)propertyData;
                f[(int)FixedCompData.FixedPropIndex.MW] = x.MW;
                f[(int)FixedCompData.FixedPropIndex.NMP] = x.NMP;
                f[(int)FixedCompData.FixedPropIndex.NBP] = x.NBP;
                f[(int)FixedCompData.FixedPropIndex.SG60F] = x.SG60F;
                f[(int)FixedCompData.FixedPropIndex.MVOL25C] = x.MVOL25C;
            }
            else if (propertyData is CriticalCompData)
            {
                CriticalCompData x = (CriticalCompData)propertyData;
                f[(int)CriticalCompData.CritPropIndex.TC] = x.TC;
                f[(int)CriticalCompData.CritPropIndex.PC] = x.PC;
                f[(int)CriticalCompData.CritPropIndex.VC] = x.VC;
                f[(int)CriticalCompData.CritPropIndex.ZC] = x.ZC;
            }
            else if (propertyData is MolConstCompData)
            {
                MolConstCompData x = (MolConstCompData)propertyData;
                f[(int)MolConstCompData.MolConstIndex.RADIUS] = x.RADIUS;
                f[(int)MolConstCompData.MolConstIndex.VDWV] = x.VDWV;
                f[(int)MolConstCompData.MolConstIndex.VDWA] = x.VDWA;
                f[(int)MolConstCompData.MolConstIndex.DIELECTRIC] = x.DIELECTRIC;
            }
            else if (propertyData is HeatFormnCompData)
            {
                HeatFormnCompData x = (HeatFormnCompData)propertyData;
                f[(int)HeatFormnCompData.HeatFormnIndex.GFORMATION] = x.GFORMATION;
                f[(int)HeatFormnCompData.HeatFormnIndex.HFORMATION] = x.HFORMATION;
                f[(int)HeatFormnCompData.HeatFormnIndex.HCOMBUST] = x.HCOMBUST;
                f[(int)HeatFormnCompData.HeatFormnIndex.HFUSIONNMP] = x.HFUSIONNMP;
                f[(int)HeatFormnCompData.HeatFormnIndex.HVAPNBP] = x.HVAPNBP;
            }
            else if (propertyData is OtherPropCompData)
            {
                OtherPropCompData x = (OtherPropCompData)propertyData;
                f[(int)OtherPropCompData.OtherPropIndex.ACENTRIC] = x.ACENTRIC;
                f[(int)OtherPropCompData.OtherPropIndex.DIPOLE] = x.DIPOLE;
                f[(int)AllPureCompData.e_fixedPropIndex.PARACHOR] = x.PARACHOR;
                f[(int)OtherPropCompData.OtherPropIndex.SOLUPARA] = x.SOLUPARA;
                f[(int)OtherPropCompData.OtherPropIndex.AUTOIGNITION] = x.AUTOIGNITION;
                f[(int)OtherPropCompData.OtherPropIndex.FLASHPOINT] = x.FLASHPOINT;
                f[(int)OtherPropCompData.OtherPropIndex.LOFLAMM] = x.LOFLAMM;
                f[(int)OtherPropCompData.OtherPropIndex.HIFLAMM] = x.HIFLAMM;
                f[(int)OtherPropCompData.OtherPropIndex.TTP] = x.TTP;
                f[(int)OtherPropCompData.OtherPropIndex.PTP] = x.PTP;
            }
            else if (propertyData is TempDepCompData)
            {
                key = TEMPDEP_KEY + corrIndex;
                values = FromTempDep((TempDepCompData)propertyData);
            }
            else if (propertyData is CostaldCompData)
            {
                CostaldCompData x = (CostaldCompData)propertyData;
                key = COSTALD_KEY;
                values = new double[] { x.Tc, x.ACENTRIC, x.CHARVOL };
            }
            else if (propertyData is RackettCompData)
            {
                key = RACKETT_KEY;
                values = Enumerable.Repeat(NULL_VALUE, (int)RackettCompData.DataIndex.ZRA + 1).ToArray();
                values[(int)RackettCompData.DataIndex.ZRA] = ((RackettCompData)propertyData).ZRA;
            }
            else if (propertyData is AlphaCompData)
            {
                key = ALPHA_KEY;
                values = FromAlpha((AlphaCompData)propertyData);
            }
            else if (propertyData is UnifacCompData)
            {
                UnifacCompData x = (UnifacCompData)propertyData;
                key = UNIFAC_KEY;
                // the row width, then one row a group: its number and its count (as ToUnifac reads them)
                values = new double[] { 2 }.Concat(Enumerable.Range(0, (int)x.TOTALGROUPS).SelectMany(i => new double[] { x.GROUPNO[i], x.GROUPCOUNT[i] })).ToArray();
            }
            else
                return -1;
            Store.SetData(strDbankType, dbankName, compName, key, values);
            return 0;
        }

        /// <summary>Removes one temperature-dependent correlation of a component.</summary>
        public int clearTempDepData(string strLogicalPath, string dbankName, string strDbankType, int propertyType, string compName, int corrIndex)
        {
            Store.SetData(strDbankType, dbankName, compName, TEMPDEP_KEY + corrIndex, null);
            return 0;
        }

        #endregion

        #region Binary data

        /// <summary>
        /// Entries of a binary bank as a list of records: with compRef, one record per component
        /// j of compName, for the entry keyed by compRef and j; without, the one entry keyed by
        /// compName. A record holds one array per attribute of getDataBankInfo, integer attributes
        /// as int[]; a record is empty when the bank has no such entry. Returns 0 when an entry
        /// was found, else -1.
        /// </summary>
        public int getBinaryData(string dbankName, string strDbankType, string compRef, string[] compName, out object propertyData)
        {
            List<string[]> keys = string.IsNullOrEmpty(compRef)
                ? new List<string[]> { compName }
                : compName.Select(j => new[] { compRef, j }).ToList();
            ArrayList records = new ArrayList();
            DataBankInfo info = getDataBankInfo(strDbankType, 0);
            List<string[]> entries = Store.getBinaryComponents(strDbankType, dbankName).Cast<string[]>().ToList();
            bool found = false;
            foreach (string[] key in keys)
            {
                ArrayList record = new ArrayList();
                if (entries.Any(k => k.SequenceEqual(key, StringComparer.OrdinalIgnoreCase)))
                {
                    found = true;
                    for (int i = 0; i < info.ATTRCOUNT; i++)
                    {
                        double[] values = Store.getBinaryData(strDbankType, dbankName, key, info.ATTRNAMES[i])
                            ?? Enumerable.Repeat(NULL_VALUE, info.DATALENGTH[i]).ToArray();
                        if (info.DATATYPE[i] == DataBankInfo.e_dataType.DATATYPE_LONG)
                            record.Add(values.Select(v => (int)v).ToArray());
                        else
                            record.Add(values);
                    }
                }
                records.Add(record);
            }
            propertyData = records;
            return found ? 0 : -1;
        }

        /// <summary>Adds an entry with no data for the two components to a binary bank.</summary>
        public void createEmptyObject(string strLogicalPath, string dbankName, string strDbankType, string compName1, string compName2)
        {
            Store.createEmptyObject(strDbankType, dbankName, new[] { compName1, compName2 });
        }

        public int setBinaryData(string strLogicalPath, string dbankName, string strDbankType, string compName1, string compName2, string propertyName, double data)
        {
            return setBinaryData(strLogicalPath, dbankName, strDbankType, compName1, compName2, propertyName, 0, 1, data);
        }

        public int setBinaryData(string strLogicalPath, string dbankName, string strDbankType, string compName1, string compName2, string propertyName, int pos, int length, double data)
        {
            Store.setBinaryData(strDbankType, dbankName, new[] { compName1, compName2 }, propertyName, (short)BKP_DataType.BKP_DOUBLE, pos, length, data, NULL_VALUE);
            return 0;
        }

        public int setBinaryData(string strLogicalPath, string dbankName, string strDbankType, string compName1, string compName2, string propertyName, int data)
        {
            return setBinaryData(strLogicalPath, dbankName, strDbankType, compName1, compName2, propertyName, 0, 1, data);
        }

        public int setBinaryData(string strLogicalPath, string dbankName, string strDbankType, string compName1, string compName2, string propertyName, int pos, int length, int data)
        {
            Store.setBinaryData(strDbankType, dbankName, new[] { compName1, compName2 }, propertyName, (short)BKP_DataType.BKP_LONG, pos, length, data, NULL_VALUE);
            return 0;
        }

        /// <summary>The attributes the library's banks of a type hold.</summary>
        public DataBankInfo getDataBankInfo(string bankType, short bankFormat)
        {
            short keyCount;
            List<LMLibrary.DataItem> attrs = Store.getBankTypeInfo(bankType, out keyCount);
            int n = attrs.Count;
            short[] lengths = attrs.Select(a => (short)a.Values.Length).ToArray();
            // The store keeps no units for the attributes: each has none ("").
            return new DataBankInfo(n, attrs.Select(a => a.Key).ToArray(), attrs.Select(a => a.Type).ToArray(), lengths,
                Enumerable.Repeat("", n).ToArray(), attrs.Select(a => a.Key).ToArray(), new short[n], new Hashtable(),
                new short[] { keyCount }, new short[] { keyCount }, bankFormat, (short)lengths.Sum(l => l), (short)e_keyType.KEY_COMPONENT);
        }

        /// <summary>The formats the library's banks of a type use.</summary>
        public void getMultipleBankFormatDescription(string dataBankType, out int numBankFormats, out string[] bankFormatDesc)
        {
            bankFormatDesc = Store.getDatabanks(dataBankType).Cast<string>()
                .Select(b => "Format " + Store.getBankFormat(dataBankType, b)).Distinct().ToArray();
            numBankFormats = bankFormatDesc.Length;
        }

        #endregion

        #region XML, CMP files and CAS numbers

        public bool ExportComponentToXML(string dbName, string compName, string outPath)
        {
            return Store.ExportComponentToXML(e_RegDBKeys.PURECOMP.ToString(), dbName, compName, outPath);
        }

        /// <summary>
        /// Opens the target library for writing, with the node's password, and adds the
        /// exported component to the bank; GetImportError tells why an import failed.
        /// </summary>
        public bool ImportComponentfromXML(string xmlPath, string libPath, string bankName, string dbType, LibraryNode node)
        {
            tryOpenLibFile(libPath, node == null ? "" : node.Password, node == null ? 0 : node.UserAccess, (int)OPENMODE.ReadWrite);
            importError = "";
            bool imported = _instance.Store.ImportComponentFromXML(xmlPath, bankName, dbType);
            importError = _instance.Store.GetImportError();
            return imported;
        }

        public string GetImportError()
        {
            return importError;
        }

        /// <summary>Writes the component list of a pure-component bank of a library.</summary>
        public bool CreateCMPFile(string libraryFilePath, string password, bool isPrimaryLibrary, string dbName, string cmpFilePath)
        {
            LibraryStore lib = (store != null && string.Equals(Path.GetFullPath(store.FilePath), Path.GetFullPath(libraryFilePath), StringComparison.OrdinalIgnoreCase))
                ? store : LibraryStore.Open(libraryFilePath, password, false);
            return lib.CreateCMPFile(e_RegDBKeys.PURECOMP.ToString(), dbName, cmpFilePath);
        }

        public string GetAliasNameFromCMP(string cmpFilePath, string filterField, ArrayList filterValueList)
        {
            return LibraryStore.GetAliasNameFromCMP(cmpFilePath, filterField, filterValueList);
        }

        /// <summary>
        /// Finds a component by CAS number. untitled tells that the component found has no full
        /// name of its own.
        /// </summary>
        public bool GetCompIdAliasFromCasn(string casNumber, out int compId, out bool untitled, out string alias)
        {
            ArrayList found = Store.GetCompIdAliasFromCasn(casNumber);
            compId = -1;
            untitled = false;
            alias = null;
            if (found.Count == 0)
                return false;
            object[] first = (object[])found[0];
            compId = (int)first[0];
            alias = (string)first[1];
            int id = compId;
            Component comp = Store.GetLMBankTypeList().Cast<string>()
                .SelectMany(t => Store.getDatabanks(t).Cast<string>().SelectMany(b => Store.getComponents(t, b)))
                .First(c => c.Id == id);
            untitled = string.IsNullOrEmpty(comp.Name);
            return true;
        }

        #endregion
    }
}
