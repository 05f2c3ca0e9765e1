/*
 * Builds SQL query strings for constant and temperature-dependent property data, and gathers CAS
 * numbers with primary names from the databanks of a pure-component library. The query builders
 * reflect over DipprPropNames and DipprTempDepPropNames to build quoted PropertyID IN lists, so
 * those classes decide which properties are fetched. GetTDMCasnAliasList fills casnList and alias
 * in parallel, databank by databank, and records where each databank's entries start.
 * GetMasterDBName maps an index back to its databank through those start positions, and
 * writeTDMCasnListToFile writes the pairs to a text file. The two lists must stay aligned index
 * for index across these calls.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Reflection;

namespace TDMAccess
{
    /// <summary>
    /// Summary description for DipprUtil.
    /// </summary>
    public class DipprUtil
    {
        public DipprUtil() { }

        /// <summary>
        /// Returns the query and, through colHeader, the name of the value column it selects, which
        /// differs between the new and old table layouts.
        /// </summary>
        public static string GetPropDataQuery(int chemId, bool isNewFormat, out string colHeader)
        {
            StringBuilder querySB = new StringBuilder();

            //Get all property names
            PropertyInfo[] pinfos;
            object obj = new DipprPropNames();
            Type t = typeof(DipprPropNames);
            pinfos = t.GetProperties();

            //Now generate query
            colHeader = null;

            foreach (PropertyInfo p in pinfos)
            {
                querySB.Append("'");
                // Invokes each getter on a fresh instance, so the default codes are used; a null
                // value would throw NullReferenceException at ToString.
                object o = p.GetGetMethod().Invoke(obj, null);
                querySB.Append(o.ToString());
                querySB.Append("',");
            }
            int len = querySB.Length;
            // Drops the trailing comma left by the loop; for example 'GFOR','HCOM', becomes
            // 'GFOR','HCOM'.
            querySB.Remove(len - 1, 1);
            // The new layout reads Const_Value and keeps rows whose source is accepted in Sources;
            // the old layout reads Value and filters on an Acceptance column of Const_Values
            // itself.
            if (true == isNewFormat)
            {
                colHeader = "Const_Value";
                querySB.Insert(0, "Select PropertyID,Const_Value from Const_Values where PropertyID in (");
                querySB.Append(") ");
                querySB.Append("and ChemId=" + chemId.ToString());
                querySB.Append(" and SourceID in (Select SourceID from Sources where Acceptance in('A'))");
            }
            else
            {
                colHeader = "Value";
                querySB.Insert(0, "Select PropertyID,Value from Const_Values where PropertyID in (");
                querySB.Append(") ");
                querySB.Append("and Acceptance in ('A') and ChemId=" + chemId.ToString());

            }
            return querySB.ToString();
        }

        /// <summary>
        /// The result has the form Select PropertyID,Error,EqnID,Num_Coeffs,A,B,C,D,E,Min_T,Max_T
        /// from Tdep_Coefficients where ...; the head is inserted at position 0 after the rest is
        /// built.
        /// </summary>
        public static string GetTDepPropDataQuery(int chemId, string[] coeffColName)
        {
            StringBuilder querySB = new StringBuilder();

            //Get all property names
            PropertyInfo[] pinfos;
            object obj = new DipprTempDepPropNames();
            Type t = typeof(DipprTempDepPropNames);
            pinfos = t.GetProperties();

            //Now generate query
            for (int i = 0; i < coeffColName.Length; i++)
            {
                // Coefficient names go in unquoted, as column names, each followed by a comma that
                // the Min_T,Max_T part then follows.
                querySB.Append(coeffColName[i]);
                querySB.Append(",");
            }

            querySB.Append("Min_T,Max_T from Tdep_Coefficients where ChemID=" + chemId.ToString());

            querySB.Append(" and Coef_Set_ID in ('A')");

            querySB.Append(" and PropertyID in (");

            foreach (PropertyInfo p in pinfos)
            {
                querySB.Append("'");
                object o = p.GetGetMethod().Invoke(obj, null);
                querySB.Append(o.ToString());
                querySB.Append("',");
            }
            int len = querySB.Length;
            // Removes the comma after the last quoted code before the IN list is closed.
            querySB.Remove(len - 1, 1);
            querySB.Insert(0, "Select PropertyID,Error,EqnID,Num_Coeffs,");
            querySB.Append(")");
            return querySB.ToString();
        }
        //*
        //*
        //* Write list of casn numeber exists in global database to text file.
        //*
        public static void writeTDMCasnListToFile(string fileName, ArrayList casnList, ArrayList alias)
        {
            // Writes to HELPDIRPATH\<fileName>_CASN.txt, overwriting any existing file.
            StreamWriter sw = File.CreateText(TDMInstallInfo.GetInstance().HELPDIRPATH + @"\" + fileName + "_CASN.txt");
            try
            {
                // alias must hold at least as many items as casnList, because alias[i] is read at
                // the same index.
                int paraToReadCount = casnList.Count;
                string casnToCompare;
                for (int i = 0; i < paraToReadCount; i++)
                {
                    casnToCompare = casnList[i].ToString();
                    // Entries equal to any of these three strings are left out; the others are
                    // written as CAS number, tab, alias.
                    if (!casnToCompare.ToUpper().Equals("INVALID NUMBER") &&
                        !casnToCompare.ToUpper().Equals("0") &&
                        !casnToCompare.ToUpper().Equals("-2111111111"))
                    {
                        sw.WriteLine(casnToCompare + "\t" + alias[i].ToString());
                    }
                }
                // After an exception the message only goes to the console; the writer is closed
                // in finally.
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                sw.Close();
            }
        }

        public static void GetTDMCasnAliasList(out ArrayList casnList,
            out ArrayList alias, out string[] masterDBName, out int[] idx_start_MasterDbCompPos)
        {
            int masterDbCount;
            string localCmpFile, tmpFolderPath;
            LibraryInfo libInfo = LibraryInfo.GetInstance();
            var libraries = libInfo.GetAllLibraries();
            LibraryNode ln = null;
            LibraryNode vlln = null;
            var lmDataAccess = default(LMDataAccess);
            int numOfLib = libraries.Length;
            var fileAccess = new FileAccess();
            var cmp = new CMPServ();
            ArrayList dipprIndex = new ArrayList();
            ArrayList pmName = new ArrayList();
            ArrayList syName = new ArrayList();
            ArrayList casn = new ArrayList();
            masterDBName = null;

            casnList = new ArrayList();
            alias = new ArrayList();

            /* Loop through the available libraries and get primary library node.
             */
            for (int i = 0; i < numOfLib; i++)
            {
                // Scanning stops at the first primary library; a VL-type library seen before it is
                // kept as the fallback, and if there are several, the last one seen before the
                // stop is kept.
                if (libraries[i].Primary == true)
                {
                    ln = libraries[i];
                    break;
                }
                if (libraries[i].Type == (int)LibDBConstants.e_LNType.VL)
                {
                    vlln = libraries[i];
                }
            }
            // Without a primary library, the fallback VL library is used; if neither is found, ln
            // stays null.
            if (ln == null && vlln != null)
                ln = vlln;

            /* Opens the pure component library specified by
             * the library path and returns LM object.
             */
            try
            {
                // Open failures are swallowed, so masterDBName can stay null and ln can be null;
                // an empty databank list is then used.
                LMDataAccess.tryOpenLibFile(ln.Path, ln.Password, ln.UserAccess, 0);
                lmDataAccess = LMDataAccess.instance();
                if (lmDataAccess != null)
                {
                    masterDBName = (string[])lmDataAccess.getDataBanks(LMDataAccess.e_RegDBKeys.PURECOMP.ToString(), ln.Path, "", 0);
                }
            }
            catch (Exception)
            {
            }

            // Without databanks, both arrays come back empty, the loop below is skipped, and
            // casnList and alias stay empty.
            if (masterDBName == null)
                masterDBName = new string[0];
            masterDbCount = masterDBName.Length;
            idx_start_MasterDbCompPos = new int[masterDbCount];
            tmpFolderPath = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH;
            for (int mdbIdx = 0; mdbIdx < masterDbCount; mdbIdx++)
            {
                // Stores the count before this databank's entries are added, so start positions
                // never decrease; a databank that adds nothing shares its start with the next one.
                idx_start_MasterDbCompPos[mdbIdx] = casnList.Count;
                // Each databank's component list is kept as <LibName>_<databank>.cmp in the temp
                // folder and is built from the library only when that file is missing.
                localCmpFile = tmpFolderPath + "\\" + ln.LibName + "_" + masterDBName[mdbIdx] + ".cmp";
                if (!fileAccess.getInstance().FileExists(localCmpFile))
                    lmDataAccess.CreateCMPFile(ln.Path, "", ln.Primary, masterDBName[mdbIdx], localCmpFile);

                cmp.LoadCMPFile(localCmpFile, dipprIndex, pmName, syName, casn);
                // casn[i] and pmName[i] are read at the index of dipprIndex, so LoadCMPFile's
                // lists are treated as parallel.
                for (int i = 0; i < dipprIndex.Count; i++)
                {
                    // Hyphens are removed and blanks trimmed, for example "7732-18-5" becomes
                    // "7732185"; blank results are skipped for both lists, which keeps them
                    // aligned.
                    string currCAS = casn[i].ToString().Replace("-", "").Trim();
                    if (currCAS.Length > 0)
                    {
                        casnList.Add(currCAS);
                        alias.Add(pmName[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the databank whose start position is the last one not greater than
        /// currCasIdxPos. With starts {0, 120, 300} and index 150, the loop breaks at 2 (300 &gt;
        /// 150) and the decrement gives 1, so the second name is returned. Index 400 ends the loop
        /// at 3, which gives 2. A negative index breaks at 0, which gives -1 and null. With starts
        /// {0, 0, 5} and index 2, the result is the second of the two databanks that share a start.
        /// </summary>
        public static string GetMasterDBName(int currCasIdxPos, string[] masterDBList,
                    int[] idx_start_MasterDbCompPos)
        {
            int masterDBCount = masterDBList.Length;
            int mdbIdx = 0;
            for (mdbIdx = 0; mdbIdx < masterDBCount; mdbIdx++)
            {
                if (idx_start_MasterDbCompPos[mdbIdx] > currCasIdxPos)
                {
                    break;
                }
            }
            // Steps back from the first start beyond the index, or from the count when none is
            // beyond it.
            mdbIdx--;

            if (mdbIdx > -1)
                return masterDBList[mdbIdx];
            else
                return null;

        }
    }
}
