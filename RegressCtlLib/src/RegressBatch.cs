/*
 * Runs one regression batch against a case held by the shared data access layer, using settings
 * that arrive through write-only properties. ProcessBatch is the entry point and does its work
 * once per instance. In batch mode it imports or opens a case, runs the named scenarios, then
 * sends results to databanks through SendToBank and PrepareTargetDB. In alpha mode it builds one
 * generated case per equation of state through AlphaDataGen and sends those results instead. Each
 * run records its case in caseId and caseName, which the run, send and save steps then read.
 * Failed scenarios are remembered so that their databank sends are skipped, and every message goes
 * to an optional log writer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using TDMRemBelbeno;
using System.Diagnostics;
using System.Windows.Forms;
using TDMAccess;

namespace RegressCtlLib
{
  
    /// <summary>
    /// Holds one batch's settings and its progress. Properties that can be given more than once,
    /// such as SCENARIOS, SENDBANK, DBANK, EOS, IVAL and FVAL, add to what is already stored
    /// instead of replacing it.
    /// </summary>
    public class RegressBatch
    {
        /// <summary>
        /// Sentinel for a floating-point value that has not been given. AlphaDataGen's initial and
        /// final EOS arrays are filled with it when IVAL or FVAL has no entry for an EOS.
        /// </summary>
        public const double DUndef = -1.5e+35;
        /// <summary>
        /// Sentinel for an integer value that has not been given.
        /// </summary>
        public const int LUndef = -2111111111;

        /// <summary>
        /// Chooses the branch ProcessBatch takes: batch runs scenarios of an existing or imported
        /// case, and alpha generates new cases per equation of state.
        /// </summary>
        public enum BatchMode
        {
            batch,            // batch mode
            alpha,            // alpha mode
        };


        /// <summary>
        /// Set only by OpenRgx. A SAVE writes back to this path, so SAVE has no effect when the
        /// case was imported and never opened.
        /// </summary>
        string rgxName = null;           // RGX file path specified in the batch
        string caseName = null;           // Name of the case processed
        /// <summary>
        /// Set on the first ProcessBatch call. Later calls return at once, so a batch instance runs
        /// only once.
        /// </summary>
        bool processed = false;           // Batch has been processed or not

        public string BATCHNAME{set{batchName = value;}}               

        string batchName = "";            // Name of this batch

        /// <summary>
        /// Stays -1 until a case is loaded. RunScenario and RunAllScenarios return -1 without doing
        /// anything while it is -1.
        /// </summary>
        int caseId = -1;                  // Id of the case processed
        int scenarioId = -1;              // Id of the scenario processed 
        RGDataAccess rgAc = RGDataAccess.getInstance();

        UOMServ uomSrv = UOMServ.instance();

        public BatchMode MODE { set { mode = value; }}     //mode of the batchfile

        BatchMode mode = BatchMode.batch;

        public string OPEN{set{ openPath = value;}}       // .rgx file path in input deck        


        string openPath = null;

        public string IMPORT{set{importPath = value;}}   // .inp file to be import

        string importPath = null;

        /// <summary>
        /// Each assignment appends to the scenarios already given. For example ["A"] followed by
        /// ["B","C"] gives ["A","B","C"]. The else branch always runs here, because the field
        /// starts as an empty array rather than null.
        /// </summary>
        public string[] SCENARIOS{set{
            if (runScenarios == null)
                runScenarios = value;
            else
            {
                string[] tmp = new string[runScenarios.Length + value.Length];
                runScenarios.CopyTo(tmp, 0);
                value.CopyTo(tmp, runScenarios.Length);
                runScenarios = tmp;
            }
        }}

        string[] runScenarios = new string[0];

        public bool NORUN{set{noRun = value;}}

        bool noRun = false;

        /// <summary>
        /// Appends the incoming entries to the list. ProcessBatch casts each entry to string[],
        /// with the scenario or EOS name at [0] and the databank spec at [1].
        /// </summary>
        public ArrayList SENDBANK{set{
            if(sendBank == null)
                sendBank = value;
            else
                sendBank.InsertRange(sendBank.Count,value);
        }}

        ArrayList sendBank = new ArrayList();

        
        /// <summary>
        /// Merges the incoming pairs into the existing list. The first assignment takes the given
        /// list as the store.
        /// </summary>
        public SortedList<string,string> DBANK{set{
            if (dbank == null)
                dbank = value;
            else
            {
                // Assigning through the SortedList indexer adds a missing key or replaces an
                // existing one, so a later value for the same key wins.
                foreach(string key in value.Keys)
                {
                    try{
                    dbank[key] = value[key];}
                    catch(KeyNotFoundException kex)
                    {
                      dbank.Add(key,value[key]);
                    }
                }
            }
        }}

        SortedList<string, string> dbank = null;


        public enum InfoLevel
        {
            None    = 0,
            Normal  = 1,
            Full    = 2,
            Debug   = 3,
            Trace   = 4
        }

        /// <summary>
        /// Parsing is trimmed and case-insensitive, so " Debug " selects Debug. An unrecognised
        /// word falls back to Normal instead of failing.
        /// </summary>
        public string INFOLEVEL{set{

           string val = value.Trim().ToLower(); 
           switch(val)
           {
             case "none":
                 iLevel = InfoLevel.None;
                 break;
             case "normal":
                 iLevel=InfoLevel.Normal;
                 break;
             case "full":
                 iLevel=InfoLevel.Full;
                 break;
             case "debug":
                 iLevel=InfoLevel.Debug;
                 break;
             case "trace":
                 iLevel=InfoLevel.Trace;
                 break;
             default:
                 iLevel = InfoLevel.Normal;
                 break;
           }//end switch
        }}   

        InfoLevel iLevel = InfoLevel.Normal;

        public string CPPLOG{set{ cppLog = value; }}

        string cppLog = null;

        public string FORTLOG{set{ fortLog = value; }}

        string fortLog = null;

        public bool SAVE{set{ saveFile = value; }}

        bool saveFile = false;

        public string SAVEASPATH{set{ saveAsPath = value; }}

        string saveAsPath = null;
        
        public string[] INBANK{set{ inBank = value;} }  //this is an array 

        string[] inBank = null;

        public string COMPNAME{set{ compName = value; }}

        string compName = null;

        public double TMIN{set{minT = value;}}

        double minT = 0.0;

        public double TMAX{set{maxT = value;}}

        double maxT = 100.0;

        public bool TTPTC{set{ useTTPTC = value; }}

        bool useTTPTC = false;

        public string UOM{set{UOMval = value;}}

        string UOMval = "";

        public int NPTS{set{npts=value;}}

        int npts = 1;

        public double INCR{set{ incr = value; }}

        // Without a STEP keyword 20 points are generated (a negative increment is a point count).
        double incr = -20.0;

        /// <summary>
        /// INCR sends the increment as it is. NPTS makes AlphaDataGen send the point count as a
        /// negative increment.
        /// </summary>
        public enum StepType {INCR, NPTS}

        StepType stepType = StepType.INCR;

        public StepType STEPTYPE {
            get { return stepType; }
            set { stepType = value;  }
        }

        /// <summary>
        /// Maps each equation-of-state name to its alpha form text. Alpha mode iterates these keys,
        /// and new pairs are merged the same way as in DBANK.
        /// </summary>
        public SortedList<string,string> EOS{set{
            if (EqOS == null)
                EqOS = value;
            else
            {
                foreach(string key in value.Keys)
                {
                    try{
                    EqOS[key] = value[key];}
                    catch(KeyNotFoundException kex)
                    {
                      EqOS.Add(key,value[key]);
                    }
                }
            }
        }}

        SortedList<string,string> EqOS = null;

        /// <summary>
        /// On the first assignment the whole list is taken. After that only the first pair of each
        /// incoming list is merged, so every later assignment is expected to carry a single EOS
        /// entry.
        /// </summary>
        public SortedList<string, double[]> IVAL {
            set {
                if (ival == null)
                    ival = value;
                else
                {
                    try
                    {
                        // Indexer assignment on a SortedList adds or overwrites, so the catch
                        // branch below is not needed to add a new key.
                        ival[value.Keys[0]] = value.Values[0];
                    }
                    catch (KeyNotFoundException kex)
                    {
                        ival.Add(value.Keys[0], value.Values[0]);
                    }
                }
            }
        }

        SortedList<string, double[]> ival = null;
        
        /// <summary>
        /// Final values per EOS, merged like IVAL: the first pair of each later assignment is added
        /// or replaces the existing one.
        /// </summary>
        public SortedList<string,double[]> FVAL{set{
            if (fval == null)
                fval = value;
            else
            {
                try
                {
                    fval[value.Keys[0]] = value.Values[0];
                }
                catch(KeyNotFoundException kex)
                {
                  fval.Add(value.Keys[0],value.Values[0]);
                }
            }
        }}

        SortedList<string, double[]> fval = null;
        
        public int MAXITER{set{maxIter=value;}}

        int maxIter = 50;

        public int ACCURACY{set{accuDigits = value;}}

        int accuDigits = 6;

        /// <summary>
        /// Per-EOS working state for alpha mode. ProcessBatch sets these fields before each
        /// AlphaDataGen call, and AlphaDataGen reads them from the instance rather than from
        /// parameters.
        /// </summary>
        double[] eosIval = null;
        double[] eosFval = null;
        string alphaFormName = null;
        int alphaForm = -1;
        StreamWriter sWriter = null;
        /// <summary>
        /// Builds up a text such as " [pr]  [srk] " of the EOS names processed. It is used only in
        /// the warning about an unmatched databank statement.
        /// </summary>
        string alphaEosUsed = "";
        /// <summary>
        /// Holds trimmed, lower-cased names of scenarios whose run failed. ProcessBatch compares
        /// against it in the same form before allowing a databank send.
        /// </summary>
        List<string> failedScenarios = new List<string>();

        static RegressBatch _instance = null;
        /// <summary>
        /// Static, so the numbering of generated case names continues across every RegressBatch
        /// instance in the process: alpha1, alpha2 and so on.
        /// </summary>
        static int alphaCaseNumber = 1;

        /// <summary>
        /// Lazily creates one shared instance. The constructor stays public, so separately created
        /// instances with their own state are still possible.
        /// </summary>
        public static RegressBatch getInstance()
        {
            if (_instance == null)
                _instance = new RegressBatch();
            return _instance;
        }


        public RegressBatch() { }

        /// <summary>
        /// Save the Regress case
        /// </summary>
        /// <param name="rgxname"></param>
        public void SaveRgx(string rgxname)
        {
            // Writes the currently loaded case, by caseName, to the given path. The other batch
            // steps do not use it until after scenarios and sends have finished.
            RegressCaseXML aaRegressCase = new RegressCaseXML();
            aaRegressCase.CasetoXML(rgxname, caseName);
        }//end saveRgx

        /// <summary>
        /// Open a .rgx file
        /// </summary>
        /// <param name="rgxname"></param>
        public int OpenRgx(string rgxname)
        {
            // Clearing the case first means that a failed load leaves caseId at -1, which stops
            // the later scenario runs.
            caseName = null;
            caseId = -1;
            rgxName = rgxname;
            RegressCaseXML aaRegressCase = new RegressCaseXML();
            // A null name from the load means it failed, and -1 is returned. ProcessBatch ignores
            // this return value and relies on caseId instead.
            caseName = aaRegressCase.CasetoServer(rgxName);
            if (caseName != null)
            {
                caseId = rgAc.getRegressCaseId(caseName);
                return 0;
            }//end if
            else
                return -1;
        }
        /// <summary>
        /// Import an input file as a Regress case
        /// </summary>
        /// <param name="inpName"> input file name </param>
        public int ImportInp(string inpName)
        {
            // Unlike OpenRgx, this does not reset caseId before the import or set rgxName, so SAVE
            // cannot target an imported case.
            P2InpImport model = new P2InpImport();
            caseName = model.processBatchImport(inpName);
            if (caseName != null)
            {
                caseId = rgAc.getRegressCaseId(caseName);
                return 0;
            }//end if
            else
                return -1;
        } //end ImportInp



        /// <summary>
        /// Process the Batch
        /// </summary>
        /// <returns></returns>
        public int ProcessBatch(StreamWriter sWrite)
        {
            // The writer is stored before the processed check, so even a repeated call replaces
            // the log target used by later calls to the other methods.
            sWriter = sWrite;
            if (processed)
                return 0;
            processed = true;

            if (mode == BatchMode.batch)
            {




                // Exactly one source is loaded. With neither IMPORT nor OPEN the batch returns -1
                // before anything runs or is saved.
                if (importPath != null)
                {
                    //import takes precedence over Open
                    if ((openPath != null) && (sWriter != null))
                    {
                        WriteLogHeader("Error");
                        sWriter.WriteLine("BatchName:" + batchName + ", Import file:" + importPath);
                        sWriter.WriteLine("as well as Regress file:" + openPath);
                        sWriter.WriteLine("specified. Import path will be used and Open command will be ignored");
                    }//end if
                    ImportInp(importPath.Trim());
                }//end if
                else if (openPath != null)
                    OpenRgx(openPath.Trim());
                else
                    return -1;


                // NORUN stops after loading, so no scenarios run, no databank sends happen and no
                // save occurs.
                if (noRun)
                    return 0;


                // Scenarios run in the order given. A "*" runs every calculation scenario and ends
                // the loop, so names listed after it are never run one by one, while names before
                // it have already run once.
                for (int i = 0; i < runScenarios.Length; i++)
                {
                    if (runScenarios[i].Trim() == "*")
                    {
                        RunAllScenarios();
                        break;
                    }//end if

                    RunScenario(runScenarios[i].Trim());
                }//end for loop



                // Each databank statement is checked in this order: its scenario failed (error),
                // its scenario was not requested (warning), or it goes ahead.
                foreach (var v in sendBank)
                {
                    bool goAhead = false;
                    bool matchScenario = false;
                    string[] elem = (string[])v;
                    for (int i = 0; i < runScenarios.Length; i++)
                    {
                        // The match ignores case and surrounding spaces, and a "*" in the scenario
                        // list matches every statement.
                        if (runScenarios[i].Trim().ToLower() == elem[0].Trim().ToLower() || runScenarios[i].Trim() == "*")
                        {
                            goAhead = true;
                            break;
                        }//end if
                    }//end for loop

                    // This test comes before goAhead, so a statement for a failed scenario is
                    // reported as blocked even when it matches the requested list.
                    if (failedScenarios.Contains(elem[0].Trim().ToLower()))
                    {
                        if (sWriter != null)
                        {
                            WriteLogHeader("Error");
                            sWriter.WriteLine("BatchName:" + batchName + ", DB statement in:" + caseName);
                            sWriter.WriteLine("-->> DB=" + elem[0] + ", " + elem[1]);
                            sWriter.WriteLine("can not be processed because scenario:" + elem[0] + ", has failed");
                        }//end if
                    }//end if
                    else if (goAhead)
                    {

                        try
                        {
                            // Requires at least two "::" separators. "Lib::Type::Bank" passes.
                            // "Lib::Bank" fails, because the text after the first "::" contains no
                            // further "::".
                            if ((elem[1].IndexOf("::") == -1) ||
                               (elem[1].Substring(elem[1].IndexOf("::") + 2).IndexOf("::") == -1))
                            {
                                if (sWriter != null)
                                {
                                    WriteLogHeader("Error");
                                    sWriter.WriteLine("BatchName:" + batchName + ", DB statement in:" + caseName);
                                    sWriter.WriteLine("Syntax error in:");
                                    sWriter.WriteLine("-->> DB=" + elem[0] + ", " + elem[1]);
                                    sWriter.WriteLine("Library, bank type and databank must be separated by:::");
                                }//end if
                            }
                            else
                            {

                                // The scenario name is lower-cased here. SendToBank compares names
                                // case-insensitively, so this still finds the scenario.
                                SendToBank(elem[0].Trim().ToLower(), elem[1].Trim());
                            }//end else
                        }
                        catch
                        {
                            if (sWriter != null)
                            {
                                WriteLogHeader("Error");
                                sWriter.WriteLine("BatchName:" + batchName + ", DB statement in:" + caseName);
                                sWriter.WriteLine("-->> DB=" + elem[0] + ", " + elem[1]);
                                sWriter.WriteLine("failed during processing");
                            }//end if

                        }//end catch
                    }//end if
                    else
                    {
                        if (sWriter != null)
                        {
                            WriteLogHeader("Warning");
                            sWriter.WriteLine("BatchName:" + batchName + ", DB statement in:" + caseName);
                            sWriter.WriteLine("is set for Scenario:" + elem[0]);
                            string ssru = "which does not match with any of the Scenarios in use: ";
                            for (int i = 0; i < runScenarios.Length; i++)
                                ssru = ssru + runScenarios[i] + " ";
                            sWriter.WriteLine(ssru);
                        }//end if
                    }//end else
                }//end for each




                // SAVE overwrites the opened file, and SAVEASPATH writes a copy. When both are
                // given, both files are written.
                if((saveFile)&&(rgxName != null))
                    SaveRgx(rgxName.Trim());
                if(saveAsPath != null)
                    SaveRgx(saveAsPath.Trim());
            }//end if
            else
            {
                //Alpha Processing
                bool isAllScenRun = false;
                // Records the case id produced for each EOS. The databank loop below switches
                // caseId to this id before each send, because caseId otherwise holds only the last
                // generated case.
                Dictionary<string, int> eosCaseIds = new Dictionary<string, int>();
                // Without EOS entries the run stops, returning 0 rather than an error code.
                if (EqOS == null)
                {
                    if (sWriter != null)
                    {
                        WriteLogHeader("Error");
                        sWriter.WriteLine("BatchName:" + batchName + ", No EOS specified..Aborting");
                    }//end if
                    return 0;
                }//end if
                foreach (var varEos in EqOS.Keys)
                {
                    alphaEosUsed = alphaEosUsed + " [" + varEos + "] ";
                    // Each EOS gets a fresh generated case name. AlphaDataGen creates the case
                    // under this name and then looks up its id.
                    caseName = "alpha" + alphaCaseNumber++;

                    alphaFormName = EqOS[varEos].Trim().ToUpper();
                    if (alphaFormName == null && sWriter != null)
                    {
                        WriteLogHeader("Error");
                        sWriter.WriteLine("BatchName:" + batchName + ", No Alpha Form specified for case:" + caseName + "..Aborting");
                        return 0;
                    }//end if
                    // A numeric form such as "2" becomes alphaForm 2. Non-numeric text leaves
                    // alphaForm at -1, and the text itself is still passed in alphaFormName.
                    if (!int.TryParse(alphaFormName, out alphaForm))
                        alphaForm = -1;
                    // The defaults are three undefined values. Each lookup below replaces them
                    // only when IVAL or FVAL holds an entry for this EOS, and a missing list or
                    // missing key is silently ignored.
                    eosIval = new double[] { DUndef, DUndef, DUndef };
                    eosFval = new double[] { DUndef, DUndef, DUndef };
                    try
                    {
                        eosIval = ival[varEos];
                    }
                    catch { }
                    try
                    {
                        eosFval = fval[varEos];
                    }
                    catch { }

                    string errmsg;
                    // A generation failure logs and returns 0. The EOS entries after this one and
                    // the whole databank step are skipped.
                    if (AlphaDataGen(varEos, out errmsg) != 0)
                    {
                        if (sWriter != null)
                        {
                            WriteLogHeader("Error");
                            sWriter.WriteLine("Alpha Data Generation for Batch: " + batchName + ", Case:" + caseName + " Failed");
                            sWriter.WriteLine("RG Error Message: " + errmsg);
                            sWriter.WriteLine("Aborting this case...");
                        }//end if
                        return 0;
                    }//end if
                    eosCaseIds[varEos] = caseId;

                }//end for each


                // Alpha-mode databank statements are keyed by EOS name rather than scenario name,
                // and there is no failed-scenario check here.
                foreach (var v in sendBank)
                {
                    string[] elem = (string[])v;
                    try
                    {
                        //test if dataBank is recognized
                        string aeos = EqOS[elem[0].Trim().ToLower()];
                        // A name missing from either EqOS or eosCaseIds throws
                        // KeyNotFoundException. The outer catch turns that into the unmatched-EOS
                        // warning.
                        caseId = eosCaseIds[elem[0].Trim().ToLower()];
                        try
                        {
                            if ((elem[1].IndexOf("::") == -1) ||
                               (elem[1].Substring(elem[1].IndexOf("::") + 2).IndexOf("::") == -1))
                            {
                                if (sWriter != null)
                                {
                                    WriteLogHeader("Error");
                                    sWriter.WriteLine("BatchName:" + batchName + ", DB statement in:" + caseName);
                                    sWriter.WriteLine("Syntax error in:");
                                    sWriter.WriteLine("-->> DB=" + elem[0] + ", " + elem[1]);
                                    sWriter.WriteLine("Library, bank type and databank must be separated by, '::'");
                                }//end if
                            }
                            else
                            {
                                // In alpha mode SendToBank picks the generated case's scenario
                                // regardless of this name.
                                SendToBank(elem[0].Trim().ToLower(), elem[1].Trim());
                            }//end else
                        }
                        catch
                        {
                            if (sWriter != null)
                            {
                                WriteLogHeader("Error");
                                sWriter.WriteLine("BatchName:" + batchName + ", DB statement in:" + caseName);
                                sWriter.WriteLine("-->> DB=" + elem[0] + ", " + elem[1]);
                                sWriter.WriteLine("failed during processing");
                            }//end if
                        }//end catch
                    }
                    catch (KeyNotFoundException knfe)
                    {
                        if (sWriter != null)
                        {
                            WriteLogHeader("Warning");
                            sWriter.WriteLine("BatchName:" + batchName + ", DB statement in:" + caseName);
                            sWriter.WriteLine("is set for EOS:" + elem[0]);
                            sWriter.WriteLine("which does not match with any of the EOS in use:" + alphaEosUsed);
                        }//end if
                    }//end catch
                }//end for each

                if (saveAsPath != null)
                {
                    SaveRgx(saveAsPath.Trim());
                }//end if
            }//end else

            return 0;
        }//end processBatch

        /// <summary>
        /// Opens every primary library, then asks the data access layer to generate alpha data into
        /// a new case named caseName. The case's id is stored in caseId for the send step that
        /// follows. It returns the layer's code, which is nonzero on failure.
        /// </summary>
        public int AlphaDataGen(String eos, out string errMsg)
        {

            //Open all primary libraries first
            LibraryInfo aalibinfo = LibraryInfo.GetInstance();
            LibraryNode[] libs = aalibinfo.GetAllLibraries();
            LibraryNode libnode = null;

            int size = libs.Length;
            bool br = false;
            for (int i = 0; i < size; i++)
            {
                libnode = libs[i];
                LibraryNode.TYPE ltype = (LibraryNode.TYPE)libnode.Type;
                if (libnode.Primary)
                {
                    string path = libnode.Path;
                    // The library is opened from the directory part of its path, everything before
                    // the last backslash. For example "libs\\main.dat" opens from "libs".
                    string dir = path.Substring(0, path.LastIndexOf("\\"));
                    rgAc.OpenLibrary(libnode.LibName, dir);
                }//end if
            }//end for loop
            List<string> newIbanks = new List<string>();

            // Generation needs at least one input bank. Without INBANK it fails before calling the
            // data layer.
            if (inBank == null)
            {
                if (sWriter != null)
                {
                    WriteLogHeader("Error");
                    sWriter.WriteLine("BatchName:" + batchName + ", No InBanks specified for case:" + caseName + "..Aborting");
                }//end if
                errMsg = "No InBanks Specified";
                return -1;
            }//end if
            newIbanks.AddRange(inBank);
            double incr1 = incr;
            if (stepType == StepType.NPTS)
            {
                // In NPTS mode the point count travels as a negative increment, e.g. NPTS=25 gives
                // incr1 = -25, which is what tells the two step types apart. incr1 is passed to
                // rgAc.AlphaDataGen below.
                incr1 = -npts;
            }//end if
            // incr1 is passed alongside the temperature range as the step setting.
            int retCode = rgAc.AlphaDataGen(caseName, newIbanks, compName, minT, maxT, incr1, UOMval, useTTPTC, eos, alphaForm,
                alphaFormName, eosIval,eosFval,maxIter,accuDigits,out errMsg);

            // caseId is refreshed from the new case name so that ProcessBatch can record it in
            // eosCaseIds.
            caseId = rgAc.getRegressCaseId(caseName);
            return retCode;
        }



        /// <summary>
        /// Run given scenario in the case
        /// </summary>
        /// <param name="scenarioName"></param>
        public int RunScenario(string scenarioName)
        {

            if (caseId == -1)
                return -1;


            int scenarioid = rgAc.getScenario(caseId,scenarioName);
            string errMsg = "";
            int retVal = RGDataAccess.getInstance().RunRegress(caseId, scenarioid, out errMsg);

            if (retVal != 0)
            {
                // Stored trimmed and lower-cased to match the form ProcessBatch compares against.
                failedScenarios.Add(scenarioName.Trim().ToLower());
                if (sWriter != null)
                {
                    WriteLogHeader("Error");
                    sWriter.WriteLine("BatchName:" + batchName + ", Error while running scenario:" + scenarioName);
                    sWriter.WriteLine("in Case:" + caseName);
                    sWriter.WriteLine(errMsg);
                }//end if

                return -1;
            }//end if
            else
            {
                if (sWriter != null)
                {
                    WriteLogHeader("Info");
                    sWriter.WriteLine("BatchName:" + batchName + ", Scenario:" + scenarioName);
                    sWriter.WriteLine("in Case:" + caseName);
                    // Success messages are made plain for the log. Every character other than
                    // letters, digits, '#' and ':' becomes a space, then '#' becomes ", Number".
                    // For example "Iter#12: ok." becomes "Iter, Number12: ok ".
                    errMsg = Regex.Replace(errMsg, "[^a-z0-9#:]", " ", RegexOptions.IgnoreCase);
                    errMsg = errMsg.Replace("#", ", Number");
                    sWriter.WriteLine(errMsg);
                }//end if
            }//end else

            return 0;
        }//end runScenario





        /// <summary>
        /// Pairs each scenario with the databank at the same index, runs and then sends them one by
        /// one, and stops at the first failure by returning that index. Both lists must be the same
        /// length or longer in databanks.
        /// </summary>
        public int RunScenarios(List<string> scenarios, List<string> databanks)
        {
            int size = scenarios.Count;
            for (int i = 0; i < size; i++)
            {
                if (RunScenario(scenarios[i]) == -1)
                    return i;
                if (SendToBank(scenarios[i], databanks[i]) == -1)
                    return i;
            }//end for loop
            return 0;
        }//end RunScenarios



        /// <summary>
        /// RUn all Scenarios in the case
        /// </summary>
        public int RunAllScenarios()
        {
            if (caseId == -1)
                return -1;

            Hashtable tscenarios = rgAc.getAllCalcScenarios(caseId);
            bool fail = false;
            foreach (string name in tscenarios.Keys)
            {
                if (RunScenario(name) == -1)
                {
                    fail = true;
                }
            }//end for loop
            if (fail)
                return -1;
            else
                return 0;
        }//end runAllScenarios


        /// <summary>
        /// Builds a target-databank sender for one scenario and its calculation option, and sends
        /// the regressed values to the databank spec given. It always returns 0, whatever the send
        /// does.
        /// </summary>
        public int SendToBank(string scenarioName, string dataBank)
        {
            //Sends values of the all vars to the databank specified;

            Hashtable calcOpts = rgAc.getAllCalcOpts(caseId);
            CalcOption[] calcOptions = new CalcOption[calcOpts.Count];
            int i = 0;
            int calcoptid = 0;
            int scenid = 0;


            // Loads each calculation option of the case into an array, in the hashtable's key
            // order.
            foreach (object key in calcOpts.Keys)
            {

                string name = key.ToString();

                CalcOptionXML calcXML = new CalcOptionXML();
                int id = rgAc.getCalcOption(caseId, name);
                calcOptions[i++] = CalcOption.ReadServerData(caseId, id);
            }//end for loop



            CalcOption calcOption = null;
            if (calcOpts.Count != 0)
            {
                // The first calculation option in hashtable order is used unless the named
                // scenario's own option is found below.
                calcOption = calcOptions[0];
                calcoptid = rgAc.getCalcOption(caseId, calcOption.CalcOptName);
            }//end if


            RGScenario scenario = null;


            Hashtable scenarios = rgAc.getAllCalcScenarios(caseId);
            RGScenarioXml[] scenSets = new RGScenarioXml[scenarios.Count];
            int j = 0;
            // Every scenario of the case is read with its description, parameters and sums of
            // squares. ssq is read as the initial value at [0] and the final value at [1].
            foreach (object key in scenarios.Keys)
            {
                string name = key.ToString();
                int id = rgAc.getScenID(caseId,name);
                RGScenario scenarioSet = rgAc.getScenario(caseId,id);
                scenarioSet.CaseNm = caseName;
                string calcName = rgAc.GetScenCalcOptions(caseId, name);
                scenarioSet.Desc = rgAc.getScenarioDescription(caseId, id);
                scenarioSet.RegParams = rgAc.GetParamsAttrs(caseId, id);
                ArrayList ssq = rgAc.GetSumOfSquares(caseId, id);
                scenarioSet.InitSSQ = (double)ssq[0];
                scenarioSet.FinalSSQ = (double)ssq[1];
                RGScenarioXml aRGScenarioXml = new RGScenarioXml(scenarioSet);
                aRGScenarioXml.setDataGridCalcs();

                scenSets[j++] = aRGScenarioXml;

                // In batch mode the scenario whose name matches, ignoring case, is chosen. In
                // alpha mode every scenario matches, so the last one in hashtable order is used.
                if (name.Trim().ToLower() == scenarioName.Trim().ToLower() || mode == BatchMode.alpha)
                {
                    scenario = scenarioSet;
                    scenid = id;
                    // Only batch mode replaces the default option with the one named by the chosen
                    // scenario. Alpha mode keeps the first option.
                    if (mode == BatchMode.batch)
                        for (int k = 0; k < calcOptions.Length; k++)
                            if (calcOptions[k].CalcOptName == calcName)
                            {
                                calcOption = calcOptions[k];
                                calcoptid = rgAc.getCalcOption(caseId, calcName);
                            }//end if
                }//end if
            }//end for loop

            // When the case has no calculation options, or no scenario matched, nothing is sent.
            if ((calcOption != null) && (scenario != null))
            {

                TargetDataBank targetDBForm = null;


                //Now send the target Data ....
                //read one calcOption and one scenario and send to databank
                PrepareTargetDB(out targetDBForm, calcoptid, scenid, calcOption, scenario);

                if (targetDBForm != null)
                {
                    targetDBForm.sender = TargetDataBank.e_Sender.FINAL;
                    // Property and alpha banks take the parameter values as a plain coefficient
                    // array in parameter order. Other classes take the parameter objects
                    // themselves.
                    if (calcOption.RegClass.Equals("PROPERTY") || calcOption.RegClass.Equals("ALPHA"))
                    {
                        ArrayList regParams = scenario.RegParams;
                        double[] values = new double[regParams.Count];
                        for (int i1 = 0; i1 < regParams.Count; i1++)
                        {
                            RGScenarioParam rgparam = (RGScenarioParam)regParams[i1];
                            values[i1] = rgparam.ParamValue;
                        }//end for loop
                        targetDBForm.coefValues = values;
                    }//end if
                    else
                        targetDBForm.regParams = scenario.RegParams;

                    targetDBForm.sendToBank(dataBank);
                }//end if
            }//end if
            return 0;
        }//end sendToBank

        /// <summary>
        /// Fills a new sender with the case, scenario, option and parameters, and picks the bank
        /// type from the option's regression class. PROPERTY maps to PURECOMP, ALPHA to ALPHA, HMIX
        /// to HMIX, and any other class uses the model type, with TBC mapped to NRTLLL.
        /// </summary>
        private void PrepareTargetDB(out TargetDataBank targetDBForm, int calcOptId, int scenarioId, 
            CalcOption calcOption, RGScenario scenario)
        {

            targetDBForm = new TargetDataBank();

            targetDBForm.mode = TargetDataBank.e_Mode.SEND;

            targetDBForm.rgCalcOption = calcOption;
            targetDBForm.regParams = scenario.RegParams;

            targetDBForm.regParamGrid = null;
            targetDBForm.caseId = caseId;
            targetDBForm.scenarioId = scenarioId;

            if (calcOption.RegClass.Equals("PROPERTY") 
                || calcOption.RegClass.Equals("ALPHA"))
            {
                ArrayList comps = rgAc.GetComponents(caseId, scenarioId);
                if (calcOption.RegClass.Equals("PROPERTY"))
                    targetDBForm.dbtype = "PURECOMP";
                else
                    targetDBForm.dbtype = "ALPHA";

                // Only the first component of the scenario is used as the pure component for
                // PROPERTY and ALPHA banks.
                targetDBForm.pureComp = comps[0].ToString();
            }//end if
            else if (calcOption.RegClass.Equals("HMIX"))
            {
                targetDBForm.dbtype = calcOption.RegClass;
            }//end else if
            else
            {
                if (calcOption.ModelType.Equals("TBC"))
                    targetDBForm.dbtype = "NRTLLL";
                else targetDBForm.dbtype = calcOption.ModelType;
            }//end else

        }//end prepareTargetDB


        /// <summary>
        /// Writes a blank line and a tag such as "&lt;&lt;Error&gt;&gt;" before each message. It
        /// does not check for a null writer, so every caller tests sWriter first.
        /// </summary>
        private void WriteLogHeader(string errTyp)
        {
            sWriter.WriteLine();      //extra space before each error message
            sWriter.WriteLine("<<" + errTyp + ">>");
        }
    }//end class
}//end namespace
