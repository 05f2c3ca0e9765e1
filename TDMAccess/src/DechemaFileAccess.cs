/*
 * Imports a component-definition section, pure-component property tables and mixture tables from a
 * text file into a new case on the RGDataAccess server. processcompdata runs first. It reads each
 * CID block, collects CID, name, CAS number and formula, and matches the CAS number against
 * library alias lists to find a library component name. processpurecompdata takes the lists it
 * returns, which share one index per component. It creates a case named after the file, adds the
 * components, opens the libraries, and then feeds each TABLE of the pure-component section and
 * then of the mixture section through processtabledata. That method maps tags to data variables
 * and units, converts values and persists one data set per table. The single shared instance holds
 * the lookup tables, the current case id and name, and message buffers that gather table names for
 * the warning boxes shown at the end.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Windows.Forms;

namespace TDMAccess
{
	/// <summary>
	/// Reached only through getInstance. Its lookup tables, case fields and message buffers live as
	/// long as the process and are shared by every import, so imports run one after another.
	/// </summary>
	public class DechemaFileAccess
	{

        #region Constant declarations

        private string DechemaFileName = "";
        /// <summary>
        /// Set by processpurecompdata from the file name and handed to persistToServer for every
        /// table that processtabledata stores.
        /// </summary>
        private string casename = "";

        /// <summary>
        /// Each pattern matches a keyword, one whitespace character, and the rest of that line in
        /// the VALUE group. Because '.' stops at '\n', a Windows line ending leaves a trailing '\r'
        /// in VALUE, which callers trim off. The CID pattern also matches inside "END CID x" lines.
        /// </summary>
        private const string DECHEMA_CID = "(?<COMPID>(CID))\\s(?<VALUE>(.*))";
        private const string DECHEMA_STR = "(?<NAME>(NAME))\\s(?<VALUE>(.*))";
        private const string DECHEMA_CASNR = "(?<CASNR>(CAS-NR))\\s(?<VALUE>(.*))";
        private const string DECHEMA_FORM = "(?<FORMULA>(FORMULA))\\s(?<VALUE>(.*))";
        private const string DECHEMA_SYNON = "(?<SYNONYME>(SYNONYME))\\s(?<VALUE>(.*))";

        /// <summary>
        /// Finds each TABLE line of a section. Every match starts one processtabledata call.
        /// </summary>
        private const string DECHEMA_STR_PURECOMPTABLE = "(?<PURECOMPNAME>(TABLE))\\s(?<VALUE>(.*))";
        private const string DECHEMA_STR_PURECOMPNAME = "(?<PURECOMPNAME>(COMPONENT))\\s(?<VALUE>(.*))";
        private const string DECHEMA_STR_PURECOMPPROP = "(?<PUREPROP>(PROPERTY))\\s(?<VALUE>(.*))";
        private const string DECHEMA_STR_PURECOMPPHASE = "(?<PURECOMPNAME>(PHASE))\\s(?<VALUE>(.*))";
        private const string DECHEMA_STR_PURECOMPSTATE = "(?<PURECOMPNAME>(STATE))\\s(?<VALUE>(.*))";
        /// <summary>
        /// This pattern needs a whitespace character right before UNIT, and that character becomes
        /// part of the PUREPROPUNIT group.
        /// </summary>
        private const string DECHEMA_STR_PURECOMPUNIT = "(?<PUREPROPUNIT>(\\sUNIT))\\s(?<VALUE>(.*))";
        private const string DECHEMA_STR_PURECOMPDATA = "(?<PUREPROPDATA>(DATA))\\s(?<VALUE>(.*))";
        /// <summary>
        /// Used in place of the COMPONENT tag for mixture tables. "COMPONENT\s" cannot match a
        /// COMPONENTS line, because 'S' is not whitespace.
        /// </summary>
        private const string DECHEMA_STR_MIXCOMPNAME = "(?<MIXCOMPNAME>(COMPONENTS))\\s(?<VALUE>(.*))";
       
        #endregion Constant declarations
		
		#region Variable declartions

		/// <summary>
		/// Maps property codes from the file to data variable names. processdatatype adds the
		/// phase-dependent codes DEN, VIS, K and H only for the length of one lookup and then
		/// removes them, so between calls the table holds only the constructor's entries. The
		/// XL1/XL2/YL1/YL2 keys are built by joining a code with a phase.
		/// </summary>
		private Hashtable DataTypeSpec = new Hashtable();
		/// <summary>
		/// Maps each CID to its formula. processcompdata clears and refills it on every call.
		/// </summary>
		public Hashtable compfrm = new Hashtable();
        /// <summary>
        /// Maps each CID, stripped of '\r', to its library component name. When no library match
        /// exists, it maps the CID to the component's formula instead.
        /// </summary>
        public Hashtable tdmcnfmcomponents = new Hashtable();

		private RGDataAccess rgServer;
		/// <summary>
		/// Id of the case most recently created by processpurecompdata. openlibrary reads it, so
		/// the case has to exist before openlibrary runs.
		/// </summary>
		private int caseid;
		/// <summary>
		/// Maps data variable names to the unit class that getuomclass returns and that value
		/// conversion in processtabledata uses.
		/// </summary>
		private Hashtable uomclass = new Hashtable();
        /// <summary>
        /// Maps a unit prefix symbol to its multiplier, stored as a string and parsed by
        /// processunitprefixes.
        /// </summary>
        public Hashtable dechemaunitprefix = new Hashtable();
        private static DechemaFileAccess _instance;
        /// <summary>
        /// These four buffers are reset at the start of processpurecompdata. processtabledata
        /// appends each table entry to them at most once, and processpurecompdata shows them as
        /// message boxes after all tables are done.
        /// </summary>
        private StringBuilder msgRGDataType = new StringBuilder();
        private StringBuilder msgDefaultP = new StringBuilder();
        private StringBuilder msgDefaultT = new StringBuilder();
        private StringBuilder msgMixtureTable = new StringBuilder();
        #endregion Variable declartions

        #region putting records into hashtable

        /// <summary>
        /// Fills the three lookup tables once. XL2 and YL2 map to XX and YY, so compositions of a
        /// second liquid phase become their own variables.
        /// </summary>
        private DechemaFileAccess()
        {
            DataTypeSpec.Add("P", "P");
            DataTypeSpec.Add("PVL", "VapPres");
            DataTypeSpec.Add("SFTN", "SurfTens");
            DataTypeSpec.Add("HLV", "LatHeat");
            DataTypeSpec.Add("T", "T");
            DataTypeSpec.Add("ACTI", "G");
            DataTypeSpec.Add("X", "X");
            DataTypeSpec.Add("Y", "Y");
            DataTypeSpec.Add("XL", "X");
            DataTypeSpec.Add("XL1", "X");
            DataTypeSpec.Add("XL2", "XX");
            DataTypeSpec.Add("YL1", "Y");
            DataTypeSpec.Add("YL2", "YY");

            uomclass.Add("P", "Pres");
            uomclass.Add("VapPres", "Pres");
            uomclass.Add("SurfTens", "SURF");
            uomclass.Add("T", "Temp");
            uomclass.Add("IGEnth", "ENERGY/Mole");
            uomclass.Add("SatLiqDens", "Mole/Vol");
            uomclass.Add("SatSolDens", "Mole/Vol");
            uomclass.Add("LiqVisc", "Visc");
            uomclass.Add("VapVisc", "Visc");
            uomclass.Add("X", "FRAC");
            uomclass.Add("XX", "FRAC");
            uomclass.Add("Y", "FRAC");
            uomclass.Add("YY", "FRAC");
            uomclass.Add("LiqThCond", "Cond");
            uomclass.Add("VapThCond", "Cond");
            uomclass.Add("SatLiqEnth", "Energy/Mole");
            uomclass.Add("SatSolEnth", "Energy/Mole");
            uomclass.Add("LatHeat", "Energy/Mole");
            

            dechemaunitprefix.Add("E", "1.0E+18");
            dechemaunitprefix.Add("P", "1.0E+15");
            dechemaunitprefix.Add("T", "1.0E+12");
            dechemaunitprefix.Add("G", "1.0E+9");
            dechemaunitprefix.Add("M", "1.0E+6");
            dechemaunitprefix.Add("k", "1.0E+3");
            dechemaunitprefix.Add("h", "1.0E+2");
            dechemaunitprefix.Add("da", "1.0E+1");
            dechemaunitprefix.Add("a", "1.0E-18");
            dechemaunitprefix.Add("f", "1.0E-15");
            dechemaunitprefix.Add("p", "1.0E-12");
            dechemaunitprefix.Add("n", "1.0E-9");
            dechemaunitprefix.Add("u", "1.0E-6");
            dechemaunitprefix.Add("m", "1.0E-3");
            dechemaunitprefix.Add("c", "1.0E-2");
            dechemaunitprefix.Add("d", "1.0E-1");
            
        }
        /// <summary>
        /// Returning Instance of the Class
        /// </summary>
        /// <returns></returns>
        public static DechemaFileAccess getInstance()
        {
            // The instance is created on the first call, and every later call returns the same
            // object.
            if (_instance == null)
                _instance = new DechemaFileAccess();
            return _instance;
        }

        #endregion putting records into hashtable

		#region Function processdatatype
		///<summary>
		/// This method maps a DECHEMA data type and phase
		/// to the matching TDM data variable name and reports
		/// unsupported combinations through unsupportedDataType
		/// </summary>
		public string processdatatype(string dechemadatatype, string phase, out string unsupportedDataType)
		{

            // Example: ("DEN","L") adds DEN→SatLiqDens, reads it, removes it and returns
            // "SatLiqDens". ("X","L2") looks up "XL2" and returns "XX". A code already in
            // DataTypeSpec that is neither X nor Y returns "", as does a code the method does not
            // handle.
            string val = "";
            unsupportedDataType = "";
            if (!DataTypeSpec.Contains(dechemadatatype))
            {
                if (dechemadatatype == "DEN")
                {
                    if (phase == "L")
                        DataTypeSpec.Add("DEN", "SatLiqDens");
                    if (phase == "S")
                        DataTypeSpec.Add("DEN", "SatSolDens");
                    if (phase == "V")
                    {
                        // Vapor density is reported as unsupported, and the method returns ""
                        // before any entry is added.
                        unsupportedDataType = "Vapor Density";
                        return val;
                    }

                    val = DataTypeSpec[dechemadatatype].ToString();
                    // The key is removed right after it is read. Hashtable.Add throws on a key
                    // that is already present, so a later call with another phase must be able to
                    // add the same key again.
                    DataTypeSpec.Remove("DEN");
                }

                if (dechemadatatype == "VIS")
                {
                    if (phase == "L")
                        DataTypeSpec.Add("VIS", "LiqVisc");
                    if (phase == "V")
                        DataTypeSpec.Add("VIS", "VapVisc");
                    val = DataTypeSpec[dechemadatatype].ToString();
                    DataTypeSpec.Remove("VIS");
                }

                if (dechemadatatype == "K")
                {
                    if (phase == "L")
                        DataTypeSpec.Add("K", "LiqThCond");
                    if (phase == "V")
                        DataTypeSpec.Add("K", "VapThCond");
                    val = DataTypeSpec[dechemadatatype].ToString();
                    DataTypeSpec.Remove("K");
                }


                if (dechemadatatype == "H")
                {
                    if (phase == "L")
                        DataTypeSpec.Add("H", "SatLiqEnth");
                    if (phase == "S")
                        DataTypeSpec.Add("H", "SatSolEnth");
                    if (phase == "V")
                        DataTypeSpec.Add("H", "IGEnth");
                    val = DataTypeSpec[dechemadatatype].ToString();
                    DataTypeSpec.Remove("H");
                }
            }
            // For the L1 and L2 phases the key is code plus phase. For example, "Y" with "L1"
            // reads "YL1" and returns "Y".
            if ((dechemadatatype == "X" || dechemadatatype == "Y") && (phase == "L1" || phase == "L2"))
                val = DataTypeSpec[dechemadatatype + phase].ToString();
            if ((dechemadatatype == "X" || dechemadatatype == "Y") && (phase == "L" || phase == "V"))
                val = DataTypeSpec[dechemadatatype].ToString();

            return val;
		}

		#endregion Function processdatatype
		#region Function processcompdata
		///<summary>
		/// This method parses the DECHEMA
		/// and returns an arraylist containing the
		/// processed component information
		/// </summary>

        public ArrayList processcompdata(string filename, out ArrayList compname, out ArrayList compCasn, out ArrayList formula, out ArrayList masterDbName, out ArrayList compcid)
        {
            // The out lists are created fresh on every call. The returned list has one entry per
            // distinct CID, in file order.
            DechemaFileName = filename;
            ArrayList casnaliasComponent = null;
            ArrayList casnaliasMaster = null;
            string[] masterdbnames = null;
            int[] libsmarker = null;
            // Fills parallel lists: CAS numbers without dashes, the component name for each, the
            // library names, and libsmarker, which holds the starting index of each library's
            // block in those lists.
            DipprUtil.GetTDMCasnAliasList(out casnaliasComponent, out casnaliasMaster, out masterdbnames, out libsmarker); //Fetching the database of comps & casnos


            int compIndx = -1;
            // The position of each pattern in this list is the tag number i used below: 0 CID, 1
            // NAME, 2 CAS number, 3 FORMULA, 4 SYNONYME.
            ArrayList DechemaCompTags = new ArrayList();
            DechemaCompTags.Add(DECHEMA_CID);
            DechemaCompTags.Add(DECHEMA_STR);
            DechemaCompTags.Add(DECHEMA_CASNR);
            DechemaCompTags.Add(DECHEMA_FORM);
            DechemaCompTags.Add(DECHEMA_SYNON);

            compcid = new ArrayList();
            compname = new ArrayList();
            compCasn = new ArrayList();
            formula = new ArrayList();
            masterDbName = new ArrayList();

            // Holds the library component names matched so far.
            ArrayList tdmmContainedComps = new ArrayList();
            ArrayList synNam = new ArrayList();
            string temp = "";

            //Read DECHEMA file
            System.IO.StreamReader readFile = new System.IO.StreamReader(filename);
            // The whole file is read into memory. The per-CID map is cleared so that it reflects
            // only this file.
            string strContents = readFile.ReadToEnd();
            tdmcnfmcomponents.Clear();
            if (readFile != null)
                readFile.Close();

            if (strContents != null)
            {
                //Extract component-definition
                int compBeginIndx = strContents.ToUpper().IndexOf("COMP-DEF");
                // Both markers must be present. The substring runs from COMP-DEF up to two
                // characters before "END COMP-DEF". For example, markers at 10 and 50 give
                // characters 10 through 48. A missing marker gives -1, and Substring then throws
                // ArgumentOutOfRangeException.
                int compEndIndx = strContents.ToUpper().IndexOf("END COMP-DEF");
                string compInfoStr = "";
                compInfoStr = strContents.Substring(compBeginIndx, (compEndIndx - (compBeginIndx + 1)));
                
                //Identifying CID with in component-def
                Regex rg = new Regex(DECHEMA_CID, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
                // Inside the section, CID matches alternate between the opening "CID x" line and
                // its "END CID x" line. The loop therefore handles one match and then skips the
                // next one.
                Match mc = rg.Match(compInfoStr);
                while (mc.Success)
                {
                    if (mc.Groups[0].Success)
                        temp = mc.Groups["VALUE"].Value;

                    //extracting the component information between the tags:
                    // CID <compId> 
                    // ......
                    // END CID <compId>
                    int compinfoBeginIndx = strContents.ToUpper().IndexOf("CID " + temp.ToString().ToUpper() + "\n");
                    int compinfoEndindx = strContents.ToUpper().IndexOf("END CID " + temp.ToString().ToUpper() + "\n");
                    string compcontents = "";
                    compcontents = strContents.Substring(compinfoBeginIndx, (compinfoEndindx - (compinfoBeginIndx + 1)));

                    //Identifiyg the desired tags within the component information
                    for (int i = 0; i < DechemaCompTags.Count; i++)
                    {
                        Regex rgtag = new Regex(DechemaCompTags[i].ToString(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
                        Match mctag = rgtag.Match(compcontents);
                        // When CAS-NR is absent, the same slot falls back to a CAS-NO line.
                        if (i == 2 && !mctag.Success) //fall back to the CAS-NO tag
                        {
                            rgtag = new Regex("(?<CASNO>(CAS-NO))\\s(?<VALUE>(.*))", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
                            mctag = rgtag.Match(compcontents);
                        }
                        // Every occurrence of the tag in the block is handled, so a component with
                        // several SYNONYME lines adds each of them.
                        while (mctag.Success)//found
                        {
                            string val = "";
                            if (mctag.Groups[0].Success)
                                val = mctag.Groups["VALUE"].Value;

                            // Surrounding spaces, double quotes and '\r' are trimmed. A line such
                            // as NAME "abc" yields abc.
                            char[] delim ={ ' ', '"', '\r' };
                            val = val.Trim(delim);

                            // CIDs and names are deduplicated by value across the whole file, not
                            // per block.
                            if (i == 0 && val != "" && !compcid.Contains(val))
                                compcid.Add(val);

                            if (i == 1 && val != "" && !compname.Contains(val))
                                compname.Add(val);

                            if (i == 2 && val != "" && !tdmmContainedComps.Contains(val))
                            {
                                compCasn.Add(CASNo.getCASNum(val));
                                // The alias list holds CAS numbers without dashes, so "123-45-6"
                                // is looked up as "123456".
                                compIndx = casnaliasComponent.IndexOf(val.Replace("-",""));

                                if (compIndx > -1)
                                {
                                    string tdmcomp = casnaliasMaster[compIndx].ToString();

                                    string masterlib = "";
                                    // Library k owns the indices from libsmarker[k] up to, but not
                                    // including, libsmarker[k+1]. With libsmarker {0,100,250},
                                    // index 120 falls into the second pair and selects
                                    // masterdbnames[1].
                                    for (int mlindx = 1; mlindx < libsmarker.Length; mlindx++)
                                    {

                                        if (compIndx >= libsmarker[mlindx - 1] && compIndx < libsmarker[mlindx])
                                        {
                                            masterlib = masterdbnames[mlindx - 1];
                                        }
                                    }
                                    // An index at or after the last marker matches no pair, so it
                                    // is assigned to the last library. With the markers above,
                                    // index 300 gets masterdbnames[2].
                                    if (masterlib.Trim().Length == 0) //for the last library - master library
                                    {
                                        masterlib = masterdbnames[masterdbnames.Length - 1];
                                    }
                                    // One entry is added per CAS number handled, so masterDbName
                                    // lines up index for index with compCasn.
                                    masterDbName.Add(masterlib);
                                    // The key is the CID value without any trailing '\r'. A
                                    // formula is stored under the CID only if no library match has
                                    // already filled that key.
                                    tdmcnfmcomponents[temp.Replace("\r", "")] = tdmcomp;
                                    tdmmContainedComps.Add(tdmcomp);
                                }
                                else
                                    masterDbName.Add(null);

                            }
                            if (i == 3 && val != "")
                            {
                                // The '\r' is removed so the key matches the one written on the
                                // library-match path. If a library name is already stored there,
                                // it is kept.
                                temp = temp.Replace("\r","");
                                if (!tdmcnfmcomponents.Contains(temp))
                                    tdmcnfmcomponents[temp] = val;
                                formula.Add(val);
                            }
                            if (i == 4 && val != "" && !synNam.Contains(val))
                                synNam.Add(val);

                            mctag = mctag.NextMatch();
                        }
                    }
                    // The second NextMatch skips the "END CID x" line that follows each opening
                    // CID line.
                    mc = mc.NextMatch();
                    if (mc.Success)
                        mc = mc.NextMatch();
                }
            }

            rgServer = RGDataAccess.getInstance();
            compfrm.Clear();
            ArrayList compNamesCnfm = new ArrayList();
            // formula must have at least as many entries as compcid, in the same order. Example: a
            // CID with a library match returns that library name. An unmatched CID whose formula
            // is "H2O" returns "H2O", because its map entry holds the formula.
            for (int comp = 0; comp < compcid.Count; comp++)
            {
                compfrm.Add(compcid[comp], formula[comp]);

                if (tdmcnfmcomponents[compcid[comp]] != null)
                    compNamesCnfm.Add(tdmcnfmcomponents[compcid[comp]]);
                else
                    compNamesCnfm.Add(compfrm[compcid[comp]]);
            }
            return compNamesCnfm;
        }

		#endregion Function processcompdata
		#region function getuomclass
		/// <summary>
		/// This method returns the uom class , given the 
		/// datatype
		/// </summary>
		public string getuomclass(string datatype)
		{
			// Unknown data types return "". The activity variable "G", for example, has no class.
			string uomClass = "";
			if(uomclass[datatype] == null)
				return uomClass;
			else
				return uomclass[datatype].ToString();

		}
		#endregion function getuomclass
		#region input purecomp data from txt
		/// <summary>
		/// This method opens the library
		/// </summary>
		public void openlibrary()
		{
			// Only the first native library reaches the inner check. If it is primary, it is
			// opened on the RG server and the loop ends before its banks are counted. If it is
			// not, the flag keeps later native libraries out of this branch.
			int displength = 0;
			rgServer = RGDataAccess.getInstance();
			LibraryInfo libinfo = LibraryInfo.GetInstance();
			LibraryNode[] nodes = libinfo.GetAllLibraries();
			LibraryNode tempnode = null;
			int libcount = nodes.Length;
			bool isPrimary = false;
			for (int i = 0; i < libcount; i++)
			{
				tempnode = nodes[i];
                LibraryNode.TYPE libType = (LibraryNode.TYPE)tempnode.Type;
                if ((libType == LibraryNode.TYPE.LIB_NATIVE) && isPrimary == false)
				{
					string tempdb = tempnode.Path;
					// The directory is everything before the last backslash. For example,
					// "C:\libs\main.db" gives "C:\libs".
					string directoryname = tempdb.Substring(0, tempdb.LastIndexOf("\\"));
					if (tempnode.Primary)
					{
						rgServer.OpenLibrary(tempnode.LibName, directoryname);
						break;
					}
					else
						isPrimary = true;
				}
				// A failure to open a library file is swallowed, so the loop carries on with the
				// next library.
				try
				{
					LMDataAccess.tryOpenLibFile(tempnode.Path, tempnode.Password, tempnode.UserAccess, 0);
				}
				catch (Exception ex)
				{
				}

				LMDataAccess lmServer = LMDataAccess.instance();				
				if (lmServer != null)
				{
					string[] dbanksinlib = lmServer.getDataBanks("PURECOMP".ToString(),
						tempnode.Path, "", 1);
					// displength is the number of pure-component banks counted by this first loop.
					displength = displength + dbanksinlib.Length;

				}
			}

			// The second loop lists the pure-component banks of every library as "LibName:bank",
			// for example "Main:PURE1".
			int traversecount = 0;
			ArrayList temparrlist = new ArrayList();
			for (int m = 0; m < libcount; m++)
			{
				tempnode = nodes[m];
				try
				{
					LMDataAccess.tryOpenLibFile(tempnode.Path, tempnode.Password, tempnode.UserAccess, 0);
				}
				catch (Exception ex)
				{
				}

				
				LMDataAccess lmServer = LMDataAccess.instance();				
				if (lmServer != null)
				{
					string[] dbanksinlib = lmServer.getDataBanks("PURECOMP".ToString(),
						tempnode.Path, "", 1);
					for (int d = 0; d < dbanksinlib.Length; d++)
					{
						temparrlist.Add(tempnode.LibName + ":" + dbanksinlib[d]);
					}
				}
				
			}
			string[] dispbank = new string[temparrlist.Count];
			for (int l = 0; l < (temparrlist.Count); l++)
				dispbank[l] = temparrlist[l].ToString();
			ArrayList caseidlist = new ArrayList();
			caseidlist = rgServer.GetBankList(caseid);
			// Stores the bank list for the current case. caseid must already hold the id returned
			// by addNewCase.
			rgServer.SetBankList(caseid, displength, dispbank);
		}
		#endregion input purecomp data from txt
		#region Function processunitprefixes
		/// <summary>
		/// This method processes unit prefixes.
		/// </summary>
		public double processunitprefixes(string prefix, double uomvalue)
		{
			double unitvalue = 0;
            unitvalue = Convert.ToDouble(dechemaunitprefix[prefix]);
			unitvalue = uomvalue * unitvalue;
			return unitvalue;
		}
		#endregion Function processunitprefixes
		#region Function processpurecompdata
		///<summary>
		/// This method is responsible for actually
		/// parsing the DECHEMA file and returning an
		///arraylist containing the selected data table info.
		///</summary>
		public bool processpurecompdata(string filename, ArrayList complist, ArrayList compname, ArrayList compCasn, ArrayList formula, ArrayList masterDbName, ArrayList compcid, out int retCaseId)
		{
            // complist is the list returned by processcompdata. The other lists are its out
            // parameters, indexed by the same component position. retCaseId stays -1 if the method
            // fails before the case is created.
            retCaseId = -1;
			// The buffers are reset so that the warnings shown at the end cover only this import.
			msgRGDataType = new StringBuilder("");
			msgDefaultP = new StringBuilder("");
			msgDefaultT = new StringBuilder("");
            msgMixtureTable = new StringBuilder("");
			System.IO.StreamReader readFile = new System.IO.StreamReader(filename);
			string strContents = readFile.ReadToEnd();
			if (readFile != null)
				readFile.Close();
			rgServer = RGDataAccess.getInstance();
            int IDX = filename.LastIndexOf("\\");
            int taildx = filename.ToLowerInvariant().LastIndexOf(".ikc");
            // With no ".ikc" after the last backslash, the name runs to the end of the path. For
            // example, "C:\a\longdatafile.txt" has 16 characters left and is cut to
            // "longdatafile".
            if (taildx <= IDX)
                taildx = filename.Length;
            int endLen = taildx - IDX - 1;
            // The case name is the file name without its folder and ".ikc", capped at 12
            // characters. For example, "C:\a\mix.ikc" gives "mix".
            if (endLen < 12)
                casename = filename.Substring(IDX+1, endLen).ToString();
            else
                casename = filename.Substring(IDX+1, 12).ToString();

            int[] caseidlist = new int[18];
            string[] casenameslist = new string[18];
            rgServer.getAllCaseIdName(out caseidlist, out casenameslist);
            if (casenameslist != null)
            {
                // A matching case name only shows a message. The new case is still created on the
                // next line.
                for (int i = 0; i < casenameslist.Length; i++)
                {
                    if (casenameslist[i].ToString() == casename.ToString())
                        MessageBox.Show("This Case Already Exists. Please Verify", "Verify");
                }
            }
			// The id is stored in the field because openlibrary and the table routines use it.
			caseid = rgServer.addNewCase(casename);
            retCaseId = caseid;
			// Runs after addNewCase, because openlibrary registers banks for caseid.
			openlibrary();
			ArrayList selcompslist = new ArrayList();
			// A library component is added by its library name. Any other component is added by
			// its CID, cut to 9 characters, so "MYCOMPOUND01" becomes "MYCOMPOUN".
			// processtabledata applies the same rule.
			for (int compcount = 0; compcount < complist.Count; compcount++)
			{
				string comp = complist[compcount].ToString();
				string tdmReqStr = "";
				//If any of the components are not part of the dipper libraries, they need to be registered in order
				//to use explicitly.
				if (masterDbName[compcount] != null)
					tdmReqStr = comp;
				else
				{
					tdmReqStr = compcid[compcount].ToString();
					if (tdmReqStr.Length > 9)
					{
						tdmReqStr = tdmReqStr.Substring(0, 9);
					}
				}
				selcompslist.Add(tdmReqStr);
			}
			rgServer.addComponents(caseid, selcompslist);

            //verify if all the components exist in the system library
			if (rgServer.getComponents(caseid).Count == 0)
			{
                // If the server kept no components for the case, no table is read and the method
                // returns true.
                MessageBox.Show("Some of the components are not available in the system library, please register the library \n containing the components by importing the file : '" + filename + "' by switching to the component mode.", "Non Library component");
				return true;
			}
			string temp = "";
			string unsupportedDataType = "";
			bool retvalue = false;
			if (strContents != null)
			{
				int comBeginIndx = strContents.ToUpper().IndexOf("PURE-COMP-DA");
				// If either marker is missing, lentemp is below 1 and the method returns true.
				// Mixture tables are then not imported either.
				int comEndIndx = strContents.ToUpper().IndexOf("END PURE-COMP-DA");
				string temp3 = "";
				int lentemp = comEndIndx - (comBeginIndx + 1);
                if (lentemp < 1)
                {
                    return true;
                }
				temp3 = strContents.Substring(comBeginIndx, (comEndIndx - (comBeginIndx + 1)));
				ArrayList DechemaTempPurecompTags = new ArrayList(); //building the storage bucket for the file tags to look for : <TABLE> <COMPONENT> <PHASE> <PROPERTY> <UNIT> <DATA>

				Regex rgtemp = new Regex(DECHEMA_STR_PURECOMPTABLE, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

				// Tables are consumed in file order. Each call returns the offset just past its
				// table's end tag, and that offset becomes the start of the next search, so two
				// tables with the same name are found in turn rather than the first one twice. An
				// offset of -1 ends the loop.
				Match mctemp = rgtemp.Match(temp3);
				int tableIndx = 0; 

				int prevTableIndx = 0;
				while (mctemp.Success)
				{		
					if (prevTableIndx == -1)
						break;

					if (mctemp.Groups[0].Success)
						temp = mctemp.Groups["VALUE"].Value;

					char[] delim = { ' ', '"', '\r' };
					temp = temp.Trim(delim);
					int tempIndx = mctemp.Groups["VALUE"].Index;
					// retvalue keeps only the result of the last table processed.
					retvalue = processtabledata(strContents, temp, caseid, "TempDep", complist.Count, 0, tableIndx, out prevTableIndx, complist, masterDbName, compcid);
					tableIndx = prevTableIndx;
				
					mctemp = mctemp.NextMatch();
				}
			}
            // Mixture tables are processed after all pure-component tables and are added to the
            // same case.
            processmixturecompdata(filename,caseid, complist.Count, complist, masterDbName, compcid);

			// Each message box lists every affected table once. They are shown only after both
			// sections are done.
			if (msgRGDataType.Length > 0)
				MessageBox.Show("The following dataType(s) cannot be imported :\n" + msgRGDataType?.ToString(),
					"Data Type not supported");
			if (msgDefaultP.Length > 0)
				MessageBox.Show("The following datatable(s) contain mixture Data without Pressure Data, Defaulting Pressure Value to 1 atm:\n" + msgDefaultP?.ToString(),
					"Default P");
			if (msgDefaultT.Length > 0)
				MessageBox.Show("The following datatable(s) contain mixture Data without Temperature Data, Defaulting temperature Value to 298.15 K:\n" + msgDefaultT?.ToString(),
					"Default T");
            if(msgMixtureTable.Length>0)
                MessageBox.Show("Mixture Data of the following Table(s) are not currently supported in TDM:\n" + msgMixtureTable?.ToString(),
                    "Unsupported mixture data");
					
			return retvalue;
		}

        /// <summary>
        /// startindex_file is the file offset to search from. endIndex returns the offset of the
        /// last character of the table's end tag, or -1 when the table or its end tag is not found,
        /// which stops the caller's loop. Returns the result of persisting the data set, or false
        /// when the table is skipped.
        /// </summary>
        private bool processtabledata(string strContents, string tablename, int caseid, string tabletype, int numofcomps, int tabindx, int startindex_file, out int endIndex, ArrayList complist, ArrayList masterDbName, ArrayList compcid)
        {
            bool retval = false;
            // This default leads a caller that gets an early return to resume one character later.
            endIndex = startindex_file + 1;
            // The tag number i below follows this order: 0 components, 1 STATE, 2 PHASE, 3
            // PROPERTY, 4 UNIT, 5 DATA. STATE sets phase, PHASE lines fill alProp, and PROPERTY
            // lines fill datatypes.
            ArrayList PurecompTags = new ArrayList();
            if (tabletype == "TempDep")
                PurecompTags.Add(DECHEMA_STR_PURECOMPNAME);
            else
                PurecompTags.Add(DECHEMA_STR_MIXCOMPNAME);
            PurecompTags.Add(DECHEMA_STR_PURECOMPSTATE);
            PurecompTags.Add(DECHEMA_STR_PURECOMPPHASE);
            PurecompTags.Add(DECHEMA_STR_PURECOMPPROP);
            PurecompTags.Add(DECHEMA_STR_PURECOMPUNIT);
            PurecompTags.Add(DECHEMA_STR_PURECOMPDATA);
            ArrayList compnames = new ArrayList();
            ArrayList compPositions = new ArrayList();
            try
            {
                // comps is reused as scratch space for each line split below.
                string[] comps = new string[numofcomps];
                ArrayList datatypes = new ArrayList();
                ArrayList values = new ArrayList();
                ArrayList uoms = new ArrayList();

                ArrayList alProp = new ArrayList();
                string phase = "";
                string temp2 = "";

                int[] indexcompsselected = new int[0];
                int indxFileTable = -2;
                ///////////////////TABLE FORMATTING////////////////////////////
                if (tabindx > 0)
                {
                    int tabendIndx = strContents.ToUpper().IndexOf("END", tabindx);
                    temp2 = strContents.Substring(tabindx, (tabendIndx - (tabindx + 1)));

                }
                else
                {
                    if (startindex_file == -1)
                        return retval;
                    // A named table header is searched as "TABLE " + name + "\n" in upper case,
                    // starting from startindex_file. For example, the name "t1" is searched as
                    // "TABLE T1\n". An unnamed table is searched as "TABLE \r\n".
                    if (tablename.Trim().Length == 0)
                        indxFileTable = strContents.ToUpper().IndexOf("TABLE " + tablename.ToString() + "\r\n", startindex_file);
                    else
                        indxFileTable = strContents.ToUpper().IndexOf("TABLE " + tablename.ToString().ToUpper() + "\n", startindex_file);

                    string tableEndTag = "";
                    if (tablename.ToString().Trim().Length == 0)
                        tableEndTag = "END TABLE \r\n";
                    else
                        tableEndTag = "END " + tablename.ToString().ToUpper() + "\n\n";
                    if (indxFileTable == -1)
                    {
                        // endIndex = -1 tells the caller to stop looking for further tables.
                        endIndex = -1;
                        return retval;
                    }

                    int tableendIndx = strContents.ToUpper().IndexOf(tableEndTag, indxFileTable);
                    if (tableendIndx == -1)
                    {
                        endIndex = -1;
                        return retval;
                    }
                    // This points at the last character of the end tag. An "END T1\n\n" tag found
                    // at 500 gives 507.
                    endIndex = tableendIndx + tableEndTag.Length - 1;
                    temp2 = strContents.Substring(indxFileTable, (tableendIndx - (indxFileTable + 1)));

                }
                // A line that begins with '&' continues the previous line. Joining them lets VALUE
                // capture the whole value: "DATA 1 2\n& 3 4" becomes "DATA 1 2    3 4".
                temp2 = temp2.Replace("\n&", "   ");
               
                rgServer = RGDataAccess.getInstance();
                int cnt = 0;
                RGDataSetXML rgdSet = new RGDataSetXML();
                Hashtable rgHshDataSets = new Hashtable();
                rgHshDataSets = rgServer.getAllDataSets(caseid);
                // An empty or already used name is replaced by the first free name from
                // "Dataset~0" to "Dataset~99". If all of those are taken, the name stays
                // "Dataset~99".
                if (tablename.Trim().Length == 0 || rgHshDataSets.ContainsKey(tablename))
                {
                    for (int incntr = 0; incntr < 100; incntr++)
                    {
                        tablename = "Dataset~" + incntr.ToString();
                        if (!rgHshDataSets.ContainsKey(tablename))
                        {
                            break;
                        }
                    }
                }
                rgdSet.dataSetName = tablename;
                rgdSet.caseId = caseid;


                //http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconGroupingConstructsByUsingParentheses.asp?frame=true

                //Extract Component Information
                //////////////Parsing the datafile////////////////////
                for (int i = 0; i < PurecompTags.Count; i++)
                {
                    Regex rgcomps = new Regex(PurecompTags[i].ToString(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
                    Match mccomps = rgcomps.Match(temp2);

                    // A mixture table without a STATE tag gets its equilibrium type from the
                    // PROPERTY and PHASE lines. X and Y with L1 and L2 give VLLE. X without Y and
                    // without L1 or L2 gives LLE. Any other case with X and Y gives VLE. Every
                    // other mix leaves phase empty, and the table is later rejected as unsupported
                    // mixture data.
                    if (i == 1 && tabletype == "MixtureData" && !mccomps.Success)
                    {
                        //no STATE tag: derive the equilibrium type from the PROPERTY and PHASE tags
                        rgcomps = new Regex(PurecompTags[3].ToString(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
                        Match mcmixture = rgcomps.Match(temp2);
                        string valX = "";
                        string valY = "";
                        if (mcmixture.Success)
                        {
                            if (mcmixture.Groups[0].Success)
                                valX = mcmixture.Groups["VALUE"].Value;
                            if (valX != null)
                            {
                                Console.WriteLine(valX);
                                char[] delim = { ' ', '"', ' ', '\r', '\t', '&' };
                                ArrayList propList = new ArrayList(valX.Split(delim, StringSplitOptions.RemoveEmptyEntries));

                                rgcomps = new Regex(PurecompTags[2].ToString(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
                                mcmixture = rgcomps.Match(temp2);
                                if (mcmixture.Success)
                                {
                                    if (mcmixture.Groups[0].Success)
                                        valY = mcmixture.Groups["VALUE"].Value;
                                    if (valY != null)
                                    {
                                        Console.WriteLine(valY);
                                        ArrayList phaseList = new ArrayList(valY.Split(delim, StringSplitOptions.RemoveEmptyEntries));
                                        // XX and YY record whether the properties include X and Y.
                                        // X and Y record whether the phases include L1 and L2.
                                        bool XX = propList.Contains("X");
                                        bool YY = propList.Contains("Y");


                                        bool X = phaseList.Contains("L1");
                                        bool Y = phaseList.Contains("L2");

                                        if (XX && YY && X && Y)
                                        {
                                            phase = "VLLE";
                                        }
                                        else if (XX && !YY && !X && !Y)
                                        {
                                            phase = "LLE";
                                        }
                                        else if (XX && YY)
                                        {
                                            phase = "VLE";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    while (mccomps.Success)
                    {
                        string val = "";
                        if (mccomps.Groups[0].Success)
                            val = mccomps.Groups["VALUE"].Value;

                        char[] delim = { ' ', '"', ' ', '\r', '\t', '&' };

                        //get rid of these characters
                        val = val.Trim(delim);

                        //processing datasetname
                        if (i == 0 && val != "" && !compnames.Contains(val))
                        {
                            //modify "comps[]" in a manner we wat it to appear on the gui
                            if (val != "")
                                comps = val.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                            for (int m = 0; m < comps.Length; m++)
                            {
                                int compIndx = compcid.IndexOf(comps[m].ToString());
                                if (compIndx > -1)
                                {
                                    string tdmcomp = complist[compIndx].ToString();
                                    string tdmReqStr = "";
                                    if (masterDbName[compIndx] != null)
                                        tdmReqStr = tdmcomp;
                                    else
                                    {
                                        tdmReqStr = compcid[compIndx].ToString();
                                        if (tdmReqStr.Length > 9)
                                        {
                                            tdmReqStr = tdmReqStr.Substring(0, 9);
                                        }
                                    }
                                    compnames.Add(tdmReqStr);
                                    compPositions.Add(compIndx);
                                }
                            }
                            rgdSet.compsSelected = compnames;

                            // indexcompsselected ends up holding each listed component's rank by
                            // its position in the component list. Positions {4,1,7} sort to
                            // {1,4,7} and give ranks {1,0,2}. These ranks place composition values
                            // in component-list order.
                            indexcompsselected = new int[compnames.Count];
                            int[] sortedindex = new int[compnames.Count];
                            for (int z = 0; z < compnames.Count; z++)
                            {
                                indexcompsselected[z] = (int)compPositions[z];
                                sortedindex[z] = indexcompsselected[z];
                            }

                            for (int j = 0; j < compnames.Count; j++)
                            {
                                for (int k = j + 1; k < compnames.Count; k++)
                                {
                                    if (sortedindex[j] > sortedindex[k])
                                    {
                                        int temp3 = sortedindex[k];
                                        sortedindex[k] = sortedindex[j];
                                        sortedindex[j] = temp3;
                                    }
                                }
                            }

                            for (int j = 0; j < compnames.Count; j++)
                            {

                                for (int k = 0; k < compnames.Count; k++)
                                {
                                    if (indexcompsselected[j] == sortedindex[k])
                                    {
                                        indexcompsselected[j] = k;
                                    }
                                }
                            }

                        }

                        //processing phase
                         if (i == 1 && val != "" && !phase.Contains(val))
                         {
                            phase = val;
                            // A pure-component table that declares an equilibrium state is skipped
                            // without a data set, and the method returns false.
                            if(tabletype.ToUpper().Equals(("TempDep").ToUpper()) && (phase == "VLE" || phase =="LLE" || phase == "VLLE"))
                            {
                                return retval;
                            }
                                

                        }

                        //processing property
                        if (i == 2 && val != "" && !alProp.Contains(val))
                        {
                            if (val != "")
                                comps = val.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                            // This condition governs the Add below, despite the blank line between
                            // them.
                            if (comps.Length != 0)

                            alProp.Add(comps);
                        }
                        // Row j of datatypes pairs with row j of alProp, entry by entry. Example:
                        // PROPERTY "T X Y" with PHASE "$ L V" maps T directly and X and Y through
                        // processdatatype, giving [T, X, Y]. Any code that maps to "" records
                        // "table:code" and returns false, so the whole table is skipped.
                        if (i == 3 && val != "" && !datatypes.Contains(val))
                        {

                            if (val != "")
                                comps = val.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                            datatypes.Add(comps);

                            ArrayList dbDatatype = new ArrayList();

                            for (int j = 0; j < datatypes.Count; j++)
                            {
                                string[] arrPhase = (string[])datatypes[j];
                                string[] tarr = new string[alProp.Count];

                                if (alProp.Count > 0)
                                    tarr = (string[])alProp[j];
                                for (int k = 0; k < arrPhase.Length; k++)
                                {
                                    string dbDmSt = "";
                                    string phaseUnsupported = "";
                                    // A column with a real phase goes through processdatatype. A
                                    // "$" or empty phase, or a table without a PHASE line, uses
                                    // the direct DataTypeSpec lookup.
                                    if (alProp.Count > 0 && tarr[k] != "$" && tarr[k] != "")
                                    {
                                        if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                                        {
                                            dbDmSt = processdatatype(arrPhase[k].ToString(), tarr[k].ToString(), out phaseUnsupported);
                                        }
                                        else
                                            dbDmSt = processdatatype(arrPhase[k].ToString(), tarr[k].ToString(), out phaseUnsupported);
                                    }
                                    else if (DataTypeSpec.Contains(arrPhase[k]))
                                    {
                                        dbDmSt = DataTypeSpec[arrPhase[k]].ToString();
                                    }
                                    else
                                        dbDmSt = "";
                                    if (phaseUnsupported.Trim().Length > 0)
                                    {
                                        if (!msgRGDataType.ToString().Contains(tablename + ":" + phaseUnsupported + "\n"))
                                            msgRGDataType.Append(tablename + ":" + phaseUnsupported + "\n");
                                    }
                                    if (dbDmSt == "")
                                    {
                                        if (!msgRGDataType.ToString().Contains(tablename + ":" + arrPhase[k].ToString() + "\n"))
                                            msgRGDataType.Append(tablename + ":" + arrPhase[k].ToString() + "\n");
                                        return false;
                                    }
                                    else
                                    {
                                        // Repeated mappings collapse, so one X column per
                                        // component yields a single X variable.
                                        if (!dbDatatype.Contains(dbDmSt))
                                            dbDatatype.Add(dbDmSt);

                                    }
                                }
                            }
                            rgdSet.dataVariableList = dbDatatype;

                        }

                        // cnt is the total number of columns. A variable counts once, or once per
                        // selected component when isNComp is 1. Example: [T, P, X, Y] with two
                        // components and per-component X and Y gives 1+1+2+2 = 6. cnt is never
                        // reset, and the DATA branch reuses it.
                        if (i == 4 && val != "" && !uoms.Contains(val))
                        {
                            if (val != "")
                                comps = val.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                            RGUtil rgutil = RGUtil.getInstance();
                            int numOfComps = compnames.Count;

                            ArrayList dvarinfo = rgutil.getDataVarInfo(rgdSet.dataVariableList);
                            for (int o = 0; o < dvarinfo.Count; o++)
                            {

                                DSVarInfo dsvarinfo = (DSVarInfo)dvarinfo[o];
                                switch (dsvarinfo.isNComp)
                                {
                                    case 0:
                                        cnt = cnt +1;
                                        break;
                                    case 1:
                                        cnt = cnt + numOfComps;
                                        break;
                                    default:
                                        break;
                                }
                            }

                            string[] temp2values = new string[cnt];
                            int k0 = 0;
                            // Equilibrium units are copied into an array of length cnt. With cnt
                            // 6, "K kPa" becomes [K, kPa, null, null, null, null], and the nulls
                            // are later read as "fraction".
                            if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                            {
                                for (int j = 0; j < comps.Length; j++)
                                {
                                    temp2values[j] = "";
                                    temp2values[j] = comps[j];
                                }
                                uoms.Add(temp2values);
                            }
                            else
                                uoms.Add(comps);

                        }
                        // Each DATA line is one row. Equilibrium rows are widened to cnt entries,
                        // with null in the unused slots.
                        if (i == 5 && val != "" && !values.Contains(val))
                        {
                            if (val != "")
                                comps = val.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                            string[] temp2values = new string[cnt];

                            if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                            {

                                for (int j = 0; j < comps.Length; j++)
                                {
                                    temp2values[j] = "";
                                    temp2values[j] = comps[j];
                                }
                                values.Add(temp2values);
                            }
                            else
                                values.Add(comps);
                        }
                        mccomps = mccomps.NextMatch();
                    }
                }

                /////////////////////////////////////////////
                ArrayList temparray = new ArrayList();
                // TempDep tables become "TDepProp". Mixture tables become "Equil" only with an
                // equilibrium state. Any other mixture table is listed in msgMixtureTable and
                // skipped.
                if (tabletype == "TempDep")
                    rgdSet.dataType = "TDepProp";
                else if (tabletype == "MixtureData")
                {
                    if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                        rgdSet.dataType = "Equil";
                    else
                    {
                        if (!msgMixtureTable.ToString().Contains(tablename + "\n"))
                            msgMixtureTable.Append(tablename + "\n");
                        return false;
                    }
                }
                UOMServ uomserv = UOMServ.instance();

                // X is the first component in the DataVariableList for Dechema VLE Data Tables
                int xIdx = -2;
                int xxIdx = -2;
                ArrayList xxVarList = new ArrayList();
                temparray = rgdSet.dataVariableList;
                bool nToCopy = true;

                // An equilibrium table without P gets isoCond 2 and 1 atm in internal units.
                // Without T it gets isoCond 1, or 3 when P was also defaulted, and 298.15 K.
                if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                {
                    if (!rgdSet.dataVariableList.Contains("P"))
                    {
                        if (!msgDefaultP.ToString().Contains(tablename + "\n"))
                            msgDefaultP.Append(tablename + "\n");
                        rgdSet.isoCond = 2;
                        rgdSet.isoPData.val = uomserv.convert(1, "PRES", "ATM", "MTInternal");
                        rgdSet.isoPData.uom = "ATM";
                    }
                    if (!rgdSet.dataVariableList.Contains("T"))
                    {
                        if (!msgDefaultT.ToString().Contains(tablename + "\n"))
                            msgDefaultT.Append(tablename + "\n");

                        if (rgdSet.isoCond != 2)
                            rgdSet.isoCond = 1;
                        else
                            rgdSet.isoCond = 3;
                        rgdSet.isoTData.val = uomserv.convert(298.15, "TEMP", "K", "MTInternal");
                        rgdSet.isoTData.uom = "K";
                    }
                    // xxVarList repeats each composition variable once per component, so [T, P, X,
                    // Y] with two components becomes [T, P, X, X, Y, Y]. Its length must match
                    // every data row.
                    for (int s = 0; s < temparray.Count; s++)
                    {
                        if ((temparray[s].ToString().ToUpper() == "x".ToString().ToUpper()) || (temparray[s].ToString().ToUpper()) == "y".ToString().ToUpper() || (temparray[s].ToString().ToUpper()) == "xx".ToString().ToUpper() || (temparray[s].ToString().ToUpper()) == "yy".ToString().ToUpper())
                        {
                            for(int u=0;u<compnames.Count;u++)
                            {
                                xxVarList.Add(temparray[s]);
                            }
                        }
                        else
                        {
                            xxVarList.Add(temparray[s]);
                        }
                    }

                    for (int s = 0; s < xxVarList.Count; s++)
                    {
                        // xIdx is the first X, or the first XX when there is no X. In the example
                        // above, xIdx is 2, the start of the composition block.
                        xIdx = xxVarList.IndexOf("X", 0);

                        /// This is for third phase L2; here we are not adding L1 and L2 phases along with the component name, as required by gui dataset set names
                        if (xIdx == -1)
                            xIdx = xxVarList.IndexOf("XX", 0);
                        xxIdx = xxVarList.LastIndexOf("XX");
                    }

                    // If the first PHASE line has the same phase at xIdx and at xIdx+1, the file
                    // lists compositions grouped by variable (x1 x2 y1 y2). Otherwise they are
                    // taken as grouped by component (x1 y1 x2 y2).
                    if (xIdx > -1)
                    {
                        if(alProp != null && alProp.Count>0 && alProp[0] != null)
                        {
                            string[] arrPhase0 = (string[])alProp[0];
                            if (arrPhase0.Length > xIdx + 1)
                        {
                            if (arrPhase0[xIdx + 1].Equals(arrPhase0[xIdx]))
                            {
                                nToCopy = false;
                            }
                        }
                    }
                }
                }

                // isMole turns false once any unit reads kg/kg. isPropMole turns false once an
                // energy-per-mole or mole-per-volume column carries a unit without MOL.
                bool isMole = true;

                bool isPropMole = true;
                ///datatable
                for (int datatablescount = 0; datatablescount < uoms.Count; datatablescount++)
                {

                    string[] uoms2 = (string[])uoms[datatablescount];
                    rgdSet.DATATABLEINFO = new DataTableInfo[uoms2.Length];

                    for (int uoms2count = 0; uoms2count < uoms2.Length; uoms2count++)
                    {
                        rgdSet.DATATABLEINFO[uoms2count] = new DataTableInfo();
                        if (uoms2[uoms2count] != null)
                        {
                            uoms2[uoms2count] = uoms2[uoms2count].Replace("^", "");
                            uoms2[uoms2count] = uoms2[uoms2count].Replace("(", "");
                            uoms2[uoms2count] = uoms2[uoms2count].Replace(")", "");
                            uoms2[uoms2count] = uoms2[uoms2count].Replace("*", "-");
                            uoms2[uoms2count] = uoms2[uoms2count].Replace("J/mol", "J/g-mol");
                            uoms2[uoms2count] = uoms2[uoms2count].Replace("mol/m3", "g-mol/m3");
                            uoms2[uoms2count] = uoms2[uoms2count].Replace("-s", "-sec");
                        }
                        // Padding slots and the ratios mol/mol and kg/kg are all stored as
                        // "fraction".
                        if (uoms2[uoms2count] == null)
                            uoms2[uoms2count] = "fraction";
                        if ((uoms2[uoms2count] == "mol/mol") || (uoms2[uoms2count] == "kg/kg"))
                        {
                            if (uoms2[uoms2count] == "kg/kg")
                                isMole = false;
                            uoms2[uoms2count] = "fraction";   
                        }
                        rgdSet.dataColInfo[uoms2count].uom = uoms2[uoms2count].ToString();

                    }
                }

                rgdSet.dataRows.Clear();
                for (int valuecount = 0; valuecount < values.Count; valuecount++)
                {
                    DataRow dataRow = new DataRow();
                    string[] values2 = (string[])values[valuecount];
                    string[] temparr = new string[values2.Length];
                    if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                    {
                        #region Handle composition data
                        // Both groupings write to slot xIdx + variable × componentCount + rank.
                        // With two components ranked {0,1}, "x1 y1 x2 y2" and "x1 x2 y1 y2" both
                        // end as X(c0) X(c1) Y(c0) Y(c1) in slots 2 to 5.
                        if (!(compnames.Count < 2))
                        {
                            int valCnt = xIdx;
                            if (nToCopy == true)
                            {

                                for (int i = 0; i < compnames.Count; i++)
                                {

                                    for (int j = 0; j < temparray.Count - xIdx; j++)
                                    {
                                        temparr[xIdx + j * (compnames.Count) + indexcompsselected[i]] = values2[valCnt];
                                        valCnt++;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < temparray.Count - xIdx; j++)
                                {
                                    for (int i = 0; i < compnames.Count; i++)
                                    {
                                        temparr[xIdx + j * (compnames.Count) + indexcompsselected[i]] = values2[valCnt];
                                        valCnt++;
                                        
                                    }

                                }

                            }
                        }
                        // The reordered block is copied back from xIdx onward. Columns before xIdx
                        // keep the values as read.
                        for (int valCnt = xIdx; valCnt < values2.Length; valCnt++)
                        {
                            values2[valCnt] = temparr[valCnt];
                        }

                        #endregion
                    }

                    if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                    {
                        // A row whose length does not match the column list ends the method before
                        // persisting, so the whole table is dropped.
                        if (values2.Length != xxVarList.Count)
                        {
                            return retval;
                        }
                    }
                    else if (values2.Length != temparray.Count)
                    {
                        return retval;
                    }

                    for (int values2count = 0; values2count < values2.Length; values2count++)
                    {

                        // A missing value (null, empty, or containing "$") is replaced by -1.5e35.
                        // That value skips conversion and is stored as -1.5e35.
                        if (((values2[values2count] == null) || (values2[values2count].ToString().Contains("$")) || (values2[values2count] == "")))
                            values2[values2count] = (-1.5e35).ToString();
                        string uomClass = "";
                        //xxVarList can only be for VLE datatype 
                        if (phase == "VLE" || phase == "LLE" || phase == "VLLE")
                            uomClass = getuomclass(xxVarList[values2count].ToString());
                        else
                            uomClass = getuomclass(temparray[values2count].ToString());

                        double convertedValue = -1.5e35;
                        if (values2[values2count] != (-1.5e35).ToString())
                        {
                            // The unit class can follow the actual unit. For example, LatHeat in
                            // "kJ/kg" has class ENERGY/MOLE, but since its unit lacks MOL it is
                            // handled as ENERGY/MASS and isPropMole becomes false.
                            switch (uomClass.ToUpper())
                            {
                                case "ENERGY/MASS": if (rgdSet.dataColInfo[values2count].uom.ToUpper().Contains("MOL"))
                                    {
                                        uomClass = "ENERGY/MOLE";
                                        if (!rgdSet.dataColInfo[values2count].uom.ToUpper().Contains("-MOL"))
                                            rgdSet.dataColInfo[values2count].uom = rgdSet.dataColInfo[values2count].uom.ToUpper().Replace("/MOL", "/G-MOL");
                                    }

                                    break;
                                case "ENERGY/MOLE":
                                    if (!rgdSet.dataColInfo[values2count].uom.ToUpper().Contains("MOL"))
                                    {
                                        uomClass = "ENERGY/MASS";
                                        isPropMole = false;
                                    }
                                    break;
                                case "MASS/VOL":
                                    if (rgdSet.dataColInfo[values2count].uom.ToUpper().Contains("MOL"))
                                    {
                                        uomClass = "MOLE/VOL";
                                        if (!rgdSet.dataColInfo[values2count].uom.ToUpper().Contains("-MOL"))
                                            rgdSet.dataColInfo[values2count].uom = rgdSet.dataColInfo[values2count].uom.ToUpper().Replace("MOL", "G-MOL");
                                    }
                                    break;
                                case "MOLE/VOL":
                                    if (!rgdSet.dataColInfo[values2count].uom.ToUpper().Contains("MOL"))
                                    {
                                        uomClass = "MASS/VOL";
                                        isPropMole = false;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // Fraction columns always carry the unit "FRACTION", whatever the file
                            // stated.
                            if (uomClass.ToUpper().Equals("FRAC"))
                                rgdSet.dataColInfo[values2count].uom = ("FRACTION");
                            // A valid class and unit pair is converted into internal units.
                            // Anything else keeps the raw number. A number that cannot be parsed
                            // throws into the outer catch, and the table is dropped.
                            try
                            {
                                if (uomserv.IsValidUOMUnit(uomClass, rgdSet.dataColInfo[values2count].uom))
                                {
                                    convertedValue = uomserv.convert(Convert.ToDouble(values2[values2count]), uomClass, rgdSet.dataColInfo[values2count].uom, "MTInternal");
                                }
                                else
                                {
                                    convertedValue = Convert.ToDouble(values2[values2count]);
                                }
                            }
                            catch (Exception ex)
                            {
                                convertedValue = Convert.ToDouble(values2[values2count]);
                            }
                        }
                        // The dimension is recorded even for missing values, so every column gets
                        // one.
                        rgdSet.dataColInfo[values2count].dim = uomClass;
                        DataItem dataItem = new DataItem(convertedValue, -1.5e35, "");
                        dataRow.add(dataItem);
                    }
                    if (!rgdSet.dataRows.Contains(dataRow))
                        rgdSet.dataRows.Add(dataRow);
                }
                rgdSet.exptDataFlag = true;
                rgdSet.propMoleBasis = isPropMole;
                rgdSet.isMoleBasis = isMole;
                // The data set is stored under the current case name, and the result of this call
                // becomes the method's return value.
                retval = rgdSet.persistToServer(rgdSet, casename, false, false);

                string compStatusMsg;
                string dvarStatusMsg;
                e_status compStatus = rgServer.getStatusInfo(rgdSet.caseId, rgdSet.dataSetId, e_statusID.DS_COMPLIST, out compStatusMsg);
                e_status dvarStatus = rgServer.getStatusInfo(rgdSet.caseId, rgdSet.dataSetId, e_statusID.DS_SELVARS, out dvarStatusMsg);
                // After saving, a status message about the selected variables leads to pruning.
                // Variables not allowed for the data type are removed, and the setup is sent again
                // with the remaining variables' enum codes.
                if (compStatusMsg.Trim().Length > 0 || dvarStatusMsg.Trim().Length > 0)
                {
                    RGUtil rgUtil = RGUtil.getInstance();
                    RGDataAccess rgem = RGDataAccess.getInstance();
                    if (dvarStatusMsg.Trim().Length > 0)
                    {
                        ArrayList dataVarsOut;
                        int numVar;
                        ArrayList dataVars = (ArrayList)rgUtil.getDataVariableList(rgdSet.dataType, out dataVarsOut, out numVar).Clone();
                        // The loop runs backward so that RemoveAt does not shift entries that have
                        // not been visited yet.
                        for (int js = rgdSet.dataVariableList.Count - 1; js > -1; js--)
                        {
                            if (!dataVars.Contains(rgdSet.dataVariableList[js].ToString()))
                            {
                                rgdSet.dataVariableList.RemoveAt(js);
                            }
                        }
                        short[] sVars = new short[rgdSet.dataVariableList.Count];
                        ArrayList ary = (ArrayList)rgUtil.getDataVarInfo(rgdSet.dataVariableList);
                        for (int aryjs = 0; aryjs < sVars.Length; aryjs++)
                        {
                            sVars[aryjs] = (short)((DSVarInfo)ary[aryjs])._enum;
                        }
                        int _datatype = rgUtil.getDataTypeEnum(rgdSet.dataType);
                        rgem.setDataSetUpInfo(rgdSet.caseId, rgdSet.dataSetId, _datatype, rgdSet.isoCond, rgdSet.isoPData, rgdSet.ISOTDATA, sVars);
                    }
                }
                return retval;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
                System.Console.WriteLine(ex.Source);
                System.Console.WriteLine(ex.Message);
                return retval;
            }
        }

        /// <summary>
        /// Re-reads the file and walks the mixture section the same way the pure-component loop
        /// does, with tabletype "MixtureData". Returns the last table's result, which
        /// processpurecompdata does not use.
        /// </summary>
        private bool processmixturecompdata(string filename, int caseid, int numofcomps, ArrayList complist, ArrayList masterDbName, ArrayList compcid)
        {
            System.IO.StreamReader readFile = new System.IO.StreamReader(filename);
            string strContents = readFile.ReadToEnd();
            if (readFile != null)
                readFile.Close();
            bool retval = false;
            string temp = "";
            if (strContents != null)
            {
                // The marker must appear after the first character of the file. A section that
                // starts at offset 0 is not read.
                if (strContents.ToUpper().IndexOf("MIXTURE-DATA") > 0)
                {
                    int mixBeginIndx = strContents.ToUpper().IndexOf("MIXTURE-DATA");
                    int mixEndIndx = strContents.ToUpper().IndexOf("END MIXTURE-DATA");
                    string temp3 = "";
                    // The END MIXTURE-DATA marker must follow the start marker, or Substring
                    // throws.
                    temp3 = strContents.Substring(mixBeginIndx, (mixEndIndx - (mixBeginIndx + 1)));
                    ArrayList MixtureTags = new ArrayList();

                    Regex rgtemp = new Regex(DECHEMA_STR_PURECOMPTABLE, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

                    Match mctemp = rgtemp.Match(temp3);
                    // The first table search starts at the section start, so a table of the same
                    // name earlier in the file is not picked up.
                    int tableIndx = mixBeginIndx;
                    int prevTableIndx = 0;
                    while (mctemp.Success)
                    {
                        if (prevTableIndx == -1)
                            break;
                        if (mctemp.Groups[0].Success)
                            temp = mctemp.Groups["VALUE"].Value;
                        int tempIndx = mctemp.Groups["VALUE"].Index;
                        char[] delim = { ' ', '"', '\r' };
                        temp = temp.Trim(delim);
                        // The offset of the last character of this table's end tag becomes the
                        // next search start, and -1 stops the loop at the next pass.
                        retval = processtabledata(strContents, temp, caseid, "MixtureData", numofcomps, 0, tableIndx, out prevTableIndx, complist, masterDbName, compcid);
                        tableIndx = prevTableIndx;
                        mctemp = mctemp.NextMatch();

                    }
                }
            }
            return retval;
        }
		#endregion Function processpurecompdata
	}
}
