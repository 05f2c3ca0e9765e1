using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace TDMAccess
{
    public class RGDataAccess
    {
        /// <summary>
        /// Single shared instance for the process. getInstance checks and assigns without a lock,
        /// so two threads calling it at once can each build their own instance; call it from one
        /// thread, normally the UI thread.
        /// </summary>
        static private RGDataAccess _instance;
        private RGAccessWrapper rgAccess;

        /// <summary>
        /// Private so callers can only obtain the object through getInstance. Each instance owns a
        /// single RGAccessWrapper, and every call below goes through it.
        /// </summary>
        private RGDataAccess()
        {
            rgAccess = new RGAccessWrapper();
        }

        /// <summary>
        /// Lazily builds the instance on first call and hands back the same object on every later
        /// call.
        /// </summary>
        public static RGDataAccess getInstance()
        {
            if (_instance == null)
                _instance = new RGDataAccess();
            return _instance;
        }

        #region "Case Functions"

        /// <summary>
	    ///  This function is used to create a new  regression case with a name provided by the user.
        /// </summary>
        /// <param name="strCaseName">case name string</param>
        /// <returns></returns>

        public int addNewCase(string strCaseName)
        {
            return rgAccess.addNewCase(strCaseName);
        }
        /// <summary>
	    ///  This function is used to create a new  regression case with a name provided by the user and SLB path provided by the user
        /// </summary>
        /// <param name="strCaseName">case name string</param>
        /// <param name="slbPath">SLB path string</param>
        /// <returns></returns>

        public int addNewCase(string strCaseName, string slbPath)
        {
            return rgAccess.addNewCase(strCaseName, slbPath);
        }

        /// <summary>
        ///  This function is used to Export main databanks into SLB
        /// </summary>
        /// <param name="caseId">case id</param>
        /// <param name="slbPath">SLB path string</param>

        public void ExportMTCase(int caseId, string slbPath)
        {
            rgAccess.ExportMTCase(caseId, slbPath);
        }

        /// <summary>
        /// This function is used to Get the details about the case.. It returns a Regcase Object.
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public RegressCase getCase(int caseId)
        {
            // getCase reads four stores: the case header, the UOM preferences and the bank search
            // order. It casts each value directly, so a key the server leaves out comes back as
            // null, and a value of another type throws InvalidCastException.
            System.Collections.Hashtable caseHash = rgAccess.getCase(caseId);
            System.Collections.Hashtable uomHash = rgAccess.getUOMPreferences(caseId);
            System.Collections.ArrayList bankArrayList = new System.Collections.ArrayList();
            bankArrayList = rgAccess.GetBankList(caseId);
            RegressCase regCase = new RegressCase();
            regCase.CaseId = caseId;
            regCase.CaseName = (string)caseHash["CaseName"];
            regCase.Problem = (string)caseHash["ProbDesc"];
            regCase.ProjName = (string)caseHash["ProjName"];
            regCase.Description = (string)caseHash["Desc"];
            regCase.User = (string)caseHash["UserName"];
            regCase.caseUOMSlate = (string)uomHash["UomSystem"];
            // ToArray(typeof(string)) needs every element of the bank list to be a string,
            // otherwise it throws. An empty list gives an empty array, not null.
            regCase.caseSearchOrder = (string[])bankArrayList.ToArray(typeof(string));
            return regCase;
        }
        /// <summary>
        /// This function is used to save the details about the case. The details like CaseName , ProblemDesc , ProjectName , Description , User Name
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="caseName"></param>
        /// <param name="projName"></param>
        /// <param name="probDesc"></param>
        /// <param name="userName"></param>
        /// <param name="desc"></param> 
        /// <returns></returns>
        public bool saveCase(int caseId, string caseName, string projName, string probDesc, string userName, string desc)
        {
            return rgAccess.saveCase(caseId, caseName, projName, probDesc, userName, desc);
        }

        /// <summary>
        /// This function is used to  Delete a Case from the available Case List
        /// </summary>
        /// <param name="caseId"></param>
        public void delCase(int caseId)
        {
            rgAccess.delCase(caseId);
        }

        /// <summary>
        /// This function is used to rename a particular case 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="caseName"></param>
        public void renameCase(int caseId, string caseName)
        {
            rgAccess.renameCase(caseId, caseName);
        }

        /// <summary>
        /// This function is used to  copy a case
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="caseName"></param>
        /// <returns></returns>
        public int copyCase(int caseId, string caseName)
        {
            // Copying a case has three phases. First it gathers every PURECOMP databank from every
            // library as "LibName:bank". Then it opens the primary library and creates the new
            // case there. Last it copies the bank list, components, data sets, calc options and
            // scenarios. Returns the new case id, -1 when no primary library is found, or whatever
            // non-positive id addNewCase returned.
            LibraryInfo libInfo = LibraryInfo.GetInstance();
            LibraryNode[] libArray = libInfo.GetAllLibraries();
            LibraryNode curNode = null;
            int count = libArray.Length;
            int totCompCount = 0;
            string regLibName = null;
            string regLibNm = null;
            string[] libComponentArr;
            string[] bankTypeArr1;
            string[] bankTypeArr2;

            #region TotComps
            // First pass only counts the databanks, so that libComponentArr can be sized exactly
            // before the second pass fills it.
            for (int i = 0; i < count; i++)
            {
                curNode = libArray[i];
                int connTypeName = curNode.Type;
                LMDataAccess lmDataAcc = null;
                try
                {
                    // A library that fails to open is skipped here and in the second pass alike.
                    // The two passes must skip the same libraries, or the count and the fill will
                    // disagree.
                    lmDataAcc = LMDataAccess.instance(curNode.Path, 0);
                }
                catch (Exception)
                {
                    continue;
                }
                // If more than one library is flagged Primary, the last one in the list wins.
                if (curNode.Primary)
                {
                    regLibName = curNode.LibName;
                    regLibNm = curNode.Path;
                }
                // Make a list of all Components in all the PURECOMP Availabe Databanks 

                bankTypeArr1 = lmDataAcc.getDataBanks("PURECOMP", curNode.Path, "", 1);
                totCompCount += bankTypeArr1.Length;
            }

            libComponentArr = new string[totCompCount];
            int totCompCounter = 0;

            // Second pass repeats the same calls as the first. If a library returns a different
            // number of banks between the two passes, the array index runs past the end or leaves
            // null slots. For example, three banks counted but four returned makes the fourth
            // write throw IndexOutOfRangeException.
            for (int i = 0; i < count; i++)
            {
                curNode = libArray[i];
                LMDataAccess lmDataAcc = null;
                try
                {
                    lmDataAcc = LMDataAccess.instance(curNode.Path, 0);
                }
                catch (Exception)
                {
                    continue;
                }
                // Make a list of all Components in all the PURECOMP Availabe Databanks 
                bankTypeArr2 = lmDataAcc.getDataBanks("PURECOMP", curNode.Path, "", 1);
                for (int j = 0; j < bankTypeArr2.Length; j++)
                {
                    // Each entry has the form "LibName:bank". Below, the source case's bank names
                    // are matched against these entries without regard to case or surrounding
                    // whitespace.
                    libComponentArr[totCompCounter++] = curNode.LibName + ":" + bankTypeArr2[j];

                }
            }
            #endregion
            // Checked only after both passes are done, so every library has already been opened
            // before the method gives up.
            if (regLibName == null)
            {
                MessageBox.Show("TDM Registered Library is Missing..Please Verify", "Library Missing!");
                return -1;
            }
            string dir = null;
            // Takes the folder part of the library path, up to the last backslash. A path with no
            // backslash makes LastIndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            dir = regLibNm.Substring(0, regLibNm.LastIndexOf(@"\"));
            rgAccess.OpenLibrary(regLibName, dir);
            // The new case is created only after the primary library is opened. Any id of zero or
            // less is treated as failure, and the method returns it without copying anything.
            int newCaseId = rgAccess.addNewCase(caseName);
            if (newCaseId > 0)
            {
                System.Collections.ArrayList bankListArray = rgAccess.GetBankList(caseId);
                string[] bankList = (string[])bankListArray.ToArray(typeof(string));
                // The source case keeps its own search order only when every one of its banks is
                // still present in some library. If even one is missing, the new case gets the
                // full list of all available banks instead.
                bool All_Banks_On_FileMenu = true;
                for (int j = 0; j < bankList.Length; j++)
                {
                    bool Bank_On_FileMenu = false;
                    for (int k = 0; k < libComponentArr.Length; k++)
                    {
                        // Compares every source bank with every library entry, which costs banks ×
                        // entries comparisons. For example, 5 banks against 40 entries is at most
                        // 200 comparisons.
                        if (bankList[j].Trim().ToLower() == libComponentArr[k].Trim().ToLower())
                        {
                            Bank_On_FileMenu = true;
                            break;
                        }
                    }
                    if (Bank_On_FileMenu == false)
                    {
                        All_Banks_On_FileMenu = false;
                        break;
                    }

                }
                if (All_Banks_On_FileMenu == true)
                {
                    rgAccess.SetBankList(newCaseId, bankListArray.Count, bankList);
                }
                else
                {
                    rgAccess.SetBankList(newCaseId, totCompCount, libComponentArr);
                }
                // This result is never read after being fetched.
                System.Collections.ArrayList newbankListArray = rgAccess.GetBankList(newCaseId);

                //Parse the Components.
                System.Collections.ArrayList compArray = rgAccess.getComponents(caseId);
                //Persist the Comparray over to the server
                rgAccess.addComponents(newCaseId, compArray);

                //Create a copies of all DataSets.
                System.Collections.ArrayList dataSetArray = new System.Collections.ArrayList(rgAccess.getAllDataSets(caseId).Keys);
                // Data sets are looked up again by name for their ids, and copied under the same
                // names into the new case.
                int dsId = -1;
                for (int i = 0; i < dataSetArray.Count; i++)
                {
                    // getDSId returns a long, so this assignment relies on the wrapper's own
                    // return type rather than the long-returning public getDSId in this class.
                    dsId = rgAccess.getDSId(caseId, dataSetArray[i].ToString());
                    copyDataSet(caseId, dsId, newCaseId, dataSetArray[i].ToString());
                }

                //Create a copies of all CalcOpts.
                System.Collections.ArrayList calcOptArray = new System.Collections.ArrayList(rgAccess.getAllCalcOpts(caseId).Keys);
                // Calc options are copied after data sets and before scenarios. A scenario refers
                // to a calc option and data sets by name, so those must already exist in the new
                // case.
                int calcOptId = -1;
                for (int i = 0; i < calcOptArray.Count; i++)
                {
                    calcOptId = rgAccess.getCalcOption(caseId, calcOptArray[i].ToString());
                    copyCalcOpt(caseId, calcOptId, newCaseId, calcOptArray[i].ToString());
                }

                //Create a copies of all CalcScenarios
                System.Collections.ArrayList calcScenArray = new System.Collections.ArrayList(rgAccess.getAllCalcScenarios(caseId).Keys);
                // Scenarios go last, because copyCalcScenario reads the data sets and parameters
                // of the source scenario and writes them into the new case.
                int calcScenId = -1;
                for (int i = 0; i < calcScenArray.Count; i++)
                {
                    calcScenId = rgAccess.getScenario(caseId, calcScenArray[i].ToString());
                    copyCalcScenario(caseId, calcScenId, newCaseId, calcScenArray[i].ToString());
                }
            }
            return newCaseId;
        }
        #endregion    
   
        #region "Data Set Functions"

        /// <summary>
        /// This function is used to Add a new Dataset.
        /// </summary>
        /// <param name="caseName"></param>
        /// <param name="DataSetName"></param>
        /// <returns></returns>
        public int AddNewDataSet(int caseID, string DataSetName)
        {
            return rgAccess.AddNewDataSet(caseID, DataSetName);
        }
        /// <summary>
        /// This function is used to Get all the Dataset CaseId and CaseName.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="caseName"></param>
        /// <returns></returns>
        public void getAllCaseIdName(out int[] caseId, out string[] caseName)
        {
            // init
            caseId = null;
            caseName = null;

            // get the case Id and Names as an arraylist
            ArrayList idNamesArrayList = new ArrayList();

            // call plat object accessor via plat server
            idNamesArrayList = rgAccess.getAllCaseIdName();

            // When the server returns any entries, slot 0 holds the ids and slot 1 holds the
            // matching names, index for index. With an empty result both out parameters stay null.
            if (idNamesArrayList.Count > 0)
            {
                caseId = (int[])idNamesArrayList[0];
                caseName = (string[])idNamesArrayList[1];
            }
        }

        /// <summary>
        /// Finds a case id by an exact name match, which is case sensitive. Returns -1 when no case
        /// matches. When several cases share the name, the first one listed is returned.
        /// </summary>
        public int getRegressCaseId(string caseName)
        {
            int caseId = -1;
            RGDataAccess rgDataAccess = RGDataAccess.getInstance();

            int[] caseIdList = null;
            string[] caseNameList = null;
            int index = 0;

            rgDataAccess.getAllCaseIdName(out caseIdList, out caseNameList);

            // Both lists are null when there are no cases, and then the method returns -1.
            if (caseNameList != null)
            {
                foreach (string str in caseNameList)
                {
                    if (str.Equals(caseName))
                    {
                        caseName = str;
                        caseId = caseIdList[index];
                        break;
                    }
                    index++;
                }
            }

            return caseId;
        }

        /// <summary>
        /// This funcition is used to Add components to a case.
        /// </summary>
        /// <param name="components"></param>
        /// <returns></returns>
        public bool addComponents(int caseId, ArrayList components)
        {
            return rgAccess.addComponents(caseId, components);

        }

        /// <summary>
        /// This function is used to lookup a component in the Regclass database.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="component"></param>
        /// <returns></returns>
        public bool LookupComponent(int caseId, string component)
        {
            return rgAccess.LookupComponent(caseId, component);
        }

        /// <summary>
        /// This function is used to Set a Componet List with its databank Names
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="component"></param>
        /// <param name="size"></param>
        /// <param name="Librarylist"></param>
        public void SetCompBankList(int caseId, string component, int size, string[] Librarylist)
        {
            rgAccess.SetCompBankList(caseId, component, size, Librarylist);
        }

        /// <summary>
        /// This function is used to Add the local Library to the component.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="libhandle"></param>
        public void addcaselib(int caseId, string libname)
        {
            rgAccess.addcaselib(caseId, libname);
        }

        /// <summary>
        /// This function is used to Open a local case library
        /// </summary>
        /// <param name="caseId"></param>
        public void OpenCaseLib(int caseId)
        {
            // OpenCaseLib
            rgAccess.OpenCaseLib(caseId);
        }

        /// <summary>
        /// This function is used to Close a local case library
        /// </summary>
        /// <param name="caseId"></param>
        public void CloseCaseLib(int caseId)
        {
            // CloseCaseLib
            rgAccess.CloseCaseLib(caseId);

        }

        /// <summary>
        /// This function is used to check whether the Dataset Status is Sucessfull.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenId"></param>
        /// <returns></returns>
        public bool RGCalcIdentify(int caseId, int scenId)
        {
            return rgAccess.RGCalcIdentify(caseId, scenId);
        }

        public double[] RGCalcValues(int caseId, int scenId)
        {
            return rgAccess.RGCalcValues(caseId, scenId);
        }

        /// <summary>
        /// This function is used to Get the Transient Data.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenId"></param>
        /// <returns></returns>
        public ArrayList GetTransientData(int caseId, int scenId)
        {
            return rgAccess.GetTransientData(caseId, scenId);

        }

        /// <summary>
        /// This function is used to Get the RgCalcEquil Result from the Server.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenId"></param>
        /// <returns></returns>
        public ArrayList RGEquilCalcValues(int caseId, int scenId)
        {
            return rgAccess.RGEquilCalcValues(caseId, scenId);
        }

        public int[] ScenGivenDataVariables(int caseId, int scenId)
        {
            return rgAccess.ScenGivenDataVariables(caseId, scenId);
        }
        public int[] ScenCalculatedDataVariables(int caseId, int scenId)
        {
            return rgAccess.ScenCalculatedDataVariables(caseId, scenId);
        }

        public int InitTransient(int caseId, int scenId)
        {
            return rgAccess.InitTransient(caseId, scenId);
        }

        /// <summary>
        /// This function is used to Get the Component Data.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="strCompName"></param>
        /// <returns></returns>
        public Hashtable GetCompData(int caseId, string strCompName)
        {
            return rgAccess.GetCompData(caseId, strCompName);
        }

        /// <summary>
        ///  This function is used to Get Components Size
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public long getComponentsSize(int caseId)
        {
            return rgAccess.getComponentsSize(caseId);
        }

        /// <summary>
        /// This function is used to Reorder the Components 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="components"></param>
        /// <returns></returns>
        public int reorderComponents(int caseId, ArrayList components)
        {
            return rgAccess.reorderComponents(caseId, components);
        }

        /// <summary>
        /// This function is used to Get the UOM Case
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="uomPrefArr"></param>
        /// <param name="uomPrefArrSize"></param>
        /// <param name="uomSystem"></param>
        /// <param name="creationDate"></param>
        /// <param name="modifyDate"></param>
        /// <returns></returns>
        public int getUOMPreferences(int caseId, out string[] uomPrefArr, out string uomSystem, out long creationDate, out long modifyDate)
        {
            uomPrefArr = null;
            uomSystem = "";
            creationDate = 0;
            modifyDate = 0;

            // Any missing key falls back to "" or null for strings and arrays, and to -1 for the
            // two dates.
            Hashtable uomHash = rgAccess.getUOMPreferences(caseId);
            uomSystem = (uomHash["UomSystem"] != null) ? (string)uomHash["UomSystem"] : "";
            uomPrefArr = (uomHash["UomPref"] != null) ? (string[])uomHash["UomPref"] : null;
            // The dates arrive as strings and are parsed with Convert.ToInt64, so text that is not
            // a number throws FormatException.
            creationDate = (uomHash["Uomcreation"] != null) ? Convert.ToInt64((string)uomHash["Uomcreation"]) : -1;
            modifyDate = (uomHash["Uommodify"] != null) ? Convert.ToInt64((string)uomHash["Uommodify"]) : -1;

            // Returns -1 if the preference array or UOM system is missing, or if either date
            // parsed to exactly 0. A missing date becomes -1 and does not trip this check.
            if (uomPrefArr == null || uomSystem.Equals("") || creationDate == 0 || modifyDate == 0)
                return -1;
            else
                return 0;

        }

        /// <summary>
        /// This function is used to Set the UOM Preferences
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="uomPrefArr"></param>
        /// <param name="uomPrefArrSize"></param>
        /// <param name="uomSystem"></param>
        /// <returns></returns>
        public int setUOMPreferences(int caseId, string[] uomPrefArr, long uomPrefArrSize, string uomSystem)
        {
            // The size is narrowed to int. A value above int.MaxValue wraps to a wrong number, so
            // keep it within int range.
            return rgAccess.setUOMPreferences(caseId, uomPrefArr, (int)uomPrefArrSize, uomSystem);
        }

        /// <summary>
        /// This function is used to get List of Data sets available
        /// </summary>
        /// <param name="regClass"></param>
        /// <returns></returns>
        public System.Collections.Hashtable getAllDataSets(int caseId)
        {
            return rgAccess.getAllDataSets(caseId);
        }


        /// <summary>
        /// This function is used to get the List of CalcOptions available.
        /// </summary>
        /// <param name="regClass"></param>
        public System.Collections.Hashtable getAllCalcOpts(int caseId)
        {
            return rgAccess.getAllCalcOpts(caseId);
        }


        /// <summary>
        ///  This function is used to Get the list of all Calc Scenarios
        /// </summary>
        /// <returns></returns>
        public Hashtable getAllCalcScenarios(int caseId)
        {
            return rgAccess.getAllCalcScenarios(caseId);
        }

        /// <summary>
        /// This function is used to Add Components to a regression Dataset.
        /// </summary>
        /// <param name="CaseId"></param>
        /// <param name="DSId"></param>
        /// <param name="components"></param>
        /// <returns></returns>
        public bool addDataSetComponents(int CaseId, int DSId, ArrayList components)
        {
            return rgAccess.addDataSetComps(CaseId, DSId, components);
        }

        /// <summary>
        /// This function is used to Get the Components from the Case.
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public System.Collections.ArrayList getComponents(int caseId)
        {
            return rgAccess.getComponents(caseId);
        }

        /// <summary>
        /// This function retrieves the component list for a particular dataset and returns a concatenated list with keywords translated. 
        /// </summary>
        /// <param name="caseId">Id of the case</param>
        /// <param name="DSId">Id of the dataset</param>
        /// <returns></returns>
        public ArrayList getDataSetComps(int caseId, int DSId)
        {
            return rgAccess.getDataSetComps(caseId, DSId);
        }

        /// <summary>
        /// This function retrieves the Dataset Id from the DataServer.
        /// </summary>
        /// <param name="caseId">Id of the case</param>
        /// <param name="DSName">dataset name</param>
        /// <returns></returns>
        public long getDSId(int CaseId, string DSName)
        {
            return rgAccess.getDSId(CaseId, DSName);
        }

        public ArrayList getMasterData()
        {
            return rgAccess.getDataSetMasterData();
        }

        public void SetDataGridDataArr(int caseId, int dataSetId, int rowSize,
            double[,] measData, double[,] uncertData, int[,] uncertBasis,
            string[] colUom, double[] defUncertData, int[] defUncertBasis)
        {
            // SetDataGridDataArr
            rgAccess.SetDataGridDataArr(caseId, dataSetId, rowSize,
                measData, uncertData, uncertBasis,
                colUom, defUncertData, defUncertBasis);

        }
        public int UpdateDataGridColInfoArr(int caseId, int dataSetId,
            string[] tblGenVarType,
            bool[] tblGenVary,
            double[] tblGenBeg,
            double[] tblGenEnd,
            bool[] tblGenDoIncr,
            double[] tblGenIncr,
            int[] tblGenPoints,
            string[] tblGenUom)
        {
            // UpdateDataGridColInfoArr
            return rgAccess.UpdateDataGridColInfoArr(caseId, dataSetId,
            tblGenVarType, tblGenVary, tblGenBeg, tblGenEnd, tblGenDoIncr,
            tblGenIncr, tblGenPoints, tblGenUom);
        }
        public ArrayList GenerateData(int caseId, int DSId, bool xtraFlag)
        {
            // GenerateData
            return rgAccess.GenerateData(caseId, DSId, xtraFlag);
        }
        public ArrayList GetDataGridDataArr(int caseId, int dataSetId)
        {
            // GetDataGridDataArr
            return rgAccess.GetDataGridDataArr(caseId, dataSetId);
        }

        public ArrayList GetDataGridCalcArr(int caseId, int scenarioId, int dataSetId)
        {
            // GetDataGridCalcArr
            return rgAccess.GetDataGridCalcArr(caseId, scenarioId, dataSetId);
        }

        public void SetDataGridCalcArr(int caseId, int scenarioId, int dataSetId,
            double[,] uncertArrPtrs, int[,] uncertBasisArrPtrs,
            double[] weightArr, int[] ignoreObsArr)
        {
            // SetDataGridCalcArr
            rgAccess.SetDataGridCalcArr(caseId, scenarioId, dataSetId,
            uncertArrPtrs, uncertBasisArrPtrs,
            weightArr, ignoreObsArr);
        }


        /// <summary>
        /// This function is used to SET DataSetUp info on the Server.
        ///// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <param name="dataType"></param> 
        /// <param name="selectVarsEnum"></param>
        /// <param name="eIsoCondition"></param>
        /// <param name="isobarSpec"></param>
        /// <param name="isoThermSpec"></param>
        /// <returns></returns>
        public bool setDataSetUpInfo(int caseId, int DSId, int dataType, int eIsoCondition, IsoCondInfo isobarSpec, IsoCondInfo isoThermSpec, short[] selectVarsEnum)
        {
            // The result of getInstance here is not used.
            RGUtil rgUtil = RGUtil.getInstance();
            ArrayList isobarSpecArrayList = null;
            ArrayList isoThermSpecArrayList = null;

            // For eIsoCondition, 2 and 3 both send the isobar spec, and 1 and 3 both send the
            // isotherm spec. Any other value sends both as null. The list order is value,
            // uncertainty, uncertainty basis, UOM, which is the same order copyDataSet reads back.
            if (eIsoCondition == 3 || eIsoCondition == 2)
            {
                isobarSpecArrayList = new ArrayList();
                // A spec object is read only when its branch is taken. Passing null for a spec
                // that the chosen condition needs throws NullReferenceException.
                isobarSpecArrayList.Add(isobarSpec.val);
                isobarSpecArrayList.Add(isobarSpec.unc);
                isobarSpecArrayList.Add(isobarSpec.uBas);
                isobarSpecArrayList.Add(isobarSpec.uom);
            }

            if (eIsoCondition == 3 || eIsoCondition == 1)
            {
                isoThermSpecArrayList = new ArrayList();
                isoThermSpecArrayList.Add(isoThermSpec.val);
                isoThermSpecArrayList.Add(isoThermSpec.unc);
                isoThermSpecArrayList.Add(isoThermSpec.uBas);
                isoThermSpecArrayList.Add(isoThermSpec.uom);
            }


            return rgAccess.SetDataSetupInfo(caseId, DSId, dataType, eIsoCondition, isobarSpecArrayList, isoThermSpecArrayList, selectVarsEnum);

        }

        /// <summary>
        /// This function is used to Get DataSetupInfo from the Server.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public ArrayList getDataSetUpInfo(int caseId, int DSId)
        {
            return rgAccess.GetDataSetUpInfo(caseId, DSId);
        }

        /// <summary>
        /// This function is used to Send a Dataset name to the server and it return an arraylist with the datasetName based on its flag value
        /// </summary>
        /// <param name="DSName"></param>
        /// <returns></returns>
        public ArrayList saveAllDSNames(string DSName)
        {
            // Nothing is sent to any server here. The method only wraps the name in a new
            // one-element list.
            ArrayList datasets1 = new ArrayList();
            datasets1.Add(DSName);
            return datasets1; //return the arraylist associated with flag value
        }

        /// <summary>
        /// This function is used to Get Dataset Column Information Array.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public ArrayList getColInfoArr(int caseId, int DSId)
        {
            // getColInfoArr
            return rgAccess.getColInfoArr(caseId, DSId);
        }

        /// <summary>
        /// This function is used to Delete a Dataset.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="datasetId"></param>
        public void delDataSet(int caseId, int datasetId)
        {
            rgAccess.delDataSet(caseId, datasetId);
        }

        /// <summary>
        ///  This function is used to Rename a Dataset
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="datasetId"></param>
        /// <param name="dataSetName"></param>
        public void renameDataSet(int caseId, int datasetId, string dataSetName)
        {
            rgAccess.renameDataSet(caseId, datasetId, dataSetName);
        }

        /// <summary>
        /// This function is used to Copy a Dataset.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="toCaseId"></param>
        /// <param name="dataSetName"></param>
        /// <returns></returns>
        public int copyDataSet(int caseId, int dataSetId, int toCaseId, string dataSetName)
        {
            // Creates the data set in the target case, then copies its components, setup info and
            // grid data in that order. Setup info and grid are written only when the source has
            // selected variables and an isocondition entry. Returns the new id, or the
            // non-positive id from AddNewDataSet, in which case nothing else is copied.
            int newDataiSetId = rgAccess.AddNewDataSet(toCaseId, dataSetName);
            RGUtil rgUtil = RGUtil.getInstance();
            if (newDataiSetId > 0)
            {
                //Add Components to Dataset
                System.Collections.ArrayList dataSetComps = rgAccess.getDataSetComps(caseId, dataSetId);
                rgAccess.addDataSetComps(toCaseId, newDataiSetId, dataSetComps);
                //Get Dataset Data
                System.Collections.ArrayList dataSetUpInfo = rgAccess.GetDataSetUpInfo(caseId, dataSetId);
                // The data type code is turned into its name and then back into an enum value
                // before it is sent to SetDataSetupInfo.
                string dataType = rgUtil.getDataType(((short[])dataSetUpInfo[0])[0]);
                int iDataType = rgUtil.getDataTypeEnum(dataType);
                ArrayList selVarlist;
                short[] selectVarsEnum = null;
                // Slot 4 holds the count of selected variables and slot 5 holds the variables
                // themselves. With a count of zero, selectVarsEnum stays null, and then neither
                // setup info nor grid data is written below.
                if (((short[])dataSetUpInfo[4])[0] > 0)
                {
                    selectVarsEnum = (short[])dataSetUpInfo[5];
                    // selVarlist is built here but never read afterwards.
                    selVarlist = rgUtil.getDataVarList(new ArrayList(selectVarsEnum));
                }
                int eIsoCondition = 0;
                ArrayList isobarSpecArrayList = new ArrayList();
                ArrayList isoThermSpecArrayList = new ArrayList();

                // Slot 1 holds the isocondition code, using the same 1/2/3 meaning as in
                // setDataSetUpInfo. Slot 2 holds the isobar spec and slot 3 the isotherm spec.
                if (dataSetUpInfo[1] != null)
                {
                    eIsoCondition = ((short[])dataSetUpInfo[1])[0];
                    if (eIsoCondition == 2 || eIsoCondition == 3)
                    {
                        ArrayList tmpIsobarSpecArrayList = (ArrayList)dataSetUpInfo[2];
                        // Each spec field is converted through its string form into double,
                        // double, Int16 and string, whatever type the server returned. A value
                        // that does not parse throws FormatException.
                        isobarSpecArrayList.Add((double)Convert.ToDouble(tmpIsobarSpecArrayList[0].ToString()));
                        isobarSpecArrayList.Add((double)Convert.ToDouble(tmpIsobarSpecArrayList[1].ToString()));
                        isobarSpecArrayList.Add((Int16)Convert.ToInt16(tmpIsobarSpecArrayList[2].ToString()));
                        isobarSpecArrayList.Add((string)tmpIsobarSpecArrayList[3].ToString());
                    }
                    if (eIsoCondition == 1 || eIsoCondition == 3)
                    {
                        ArrayList tmpIsoThermSpecArrayList = (ArrayList)dataSetUpInfo[3];
                        isoThermSpecArrayList.Add((double)Convert.ToDouble(tmpIsoThermSpecArrayList[0].ToString()));
                        isoThermSpecArrayList.Add((double)Convert.ToDouble(tmpIsoThermSpecArrayList[1].ToString()));
                        isoThermSpecArrayList.Add((Int16)Convert.ToInt16(tmpIsoThermSpecArrayList[2].ToString()));
                        isoThermSpecArrayList.Add((string)tmpIsoThermSpecArrayList[3].ToString());
                    }

                    if (selectVarsEnum != null)
                    {
                        //Add DatasetUp Info to Dataset
                        rgAccess.SetDataSetupInfo(toCaseId, newDataiSetId, iDataType, eIsoCondition, isobarSpecArrayList, isoThermSpecArrayList, selectVarsEnum);

                        //Add Grid Data to Dataset
                        ArrayList dataGridData = rgAccess.GetDataGridDataArr(caseId, dataSetId);
                        // An empty grid result means the source has no grid data. The new data set
                        // then keeps only its setup info.
                        if (dataGridData.Count > 0)
                        {
                            double[,] measData = (double[,])dataGridData[0];
                            double[,] uncertData = (double[,])dataGridData[1];
                            int[,] uncertBasis = (int[,])dataGridData[2];

                            //To Get the Datacol Info
                            DataTableColInfo[] dTableColInfo = RGUtil.getColInfoArr(caseId, dataSetId);

                            // Row count is the total number of cells divided by the column count.
                            // For example, a 10 × 4 measData has Length 40, and with 4 columns
                            // that gives 10 rows. When there are no columns at all, this division
                            // throws DivideByZeroException.
                            int rowSize = measData.Length / dTableColInfo.Length;
                            string[] colUom = new string[dTableColInfo.Length];
                            for (int i = 0; i < dTableColInfo.Length; i++)
                            {
                                colUom[i] = dTableColInfo[i].uom;
                            }

                            double[] defUncertData = new double[dTableColInfo.Length];
                            int[] defUncertBasis = new int[dTableColInfo.Length];

                            for (int i = 0; i < dTableColInfo.Length; i++)
                            {
                                // Every column gets the same default uncertainty and basis values,
                                // the same ones ImportCompDataForTDepPlot uses to initialise its
                                // out values.
                                defUncertData[i] = -1.5e+35;
                                defUncertBasis[i] = -2111111111;
                            }


                            rgAccess.SetDataGridDataArr(toCaseId, newDataiSetId, rowSize, measData, uncertData, uncertBasis,
                                                        colUom, defUncertData, defUncertBasis);
                        }
                    }
                }


            }
            return newDataiSetId;

        }
        #endregion

        #region "Calc Options Functions"

        /// <summary>
        ///  This function is used to Add a new Calc Option to the Available list of Calc Options
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionName"></param>
        /// <returns></returns>
        public int addCalcOption(int caseId, string calcOptionName)
        {
            return rgAccess.addCalcOption(caseId, calcOptionName);
        }

        /// <summary>
        /// This function is used to Get the calc option associated with the  provided Calcoption opion name 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionName"></param>
        /// <returns></returns>

        public int getCalcOption(int caseId, string calcOptionName)
        {
            return rgAccess.getCalcOption(caseId, calcOptionName);
        }

        /// <summary>
        /// This function is used to Get the calc option descriptions
        /// </summary>
        /// <param name="caseName"></param>
        /// <param name="calcOptionName"></param>
        /// <returns></returns>
        public CalcOption getCalcOption(int caseId, int calcOptId)
        {
            Hashtable calcOptHash = rgAccess.getCalcOption(caseId, calcOptId);
            CalcOption calcOpt = new CalcOption();
            // Calls ToString on each of the three fields. If any key is missing from the hash,
            // this throws NullReferenceException.
            calcOpt.Desc = calcOptHash["DescFields"].ToString();
            calcOpt.CalcOptName = calcOptHash["CalcName"].ToString();
            calcOpt.CaseName = calcOptHash["CaseName"].ToString();
            return calcOpt;
        }

        /// <summary>
        /// This function is used to Delete a Calc Option from the available list of Calc Options
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        public void delCalcOption(int caseId, int calcOptionId)
        {
            rgAccess.delCalcOption(caseId, calcOptionId);
        }
        /// <summary>
        ///  This function is used to Rename a Calc Option
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="calcOptName"></param>
        public void renameCalcOpt(int caseId, int calcOptId, string calcOptName)
        {
            rgAccess.renameCalcOption(caseId, calcOptId, calcOptName);
        }

        /// <summary>
        ///  This function is used to set the description fields for a particular CalcOption
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public int setCalcOptDescription(int caseId, int calcOptId, string description)
        {
            return rgAccess.SetCalcOptDescFields(caseId, calcOptId, description);
        }

        /// <summary>
        /// This function is used to Get the description field for a particular Calcoption.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <returns></returns>
        public string getCalcOptDescription(int caseId, int calcOptId)
        {
            return rgAccess.GetCalcOptDescFields(caseId, calcOptId);
        }

        /// <summary>
        ///  This function is used to Copy a Calc Option
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="toCaseId"></param>
        /// <param name="calcOptName"></param>
        /// <returns></returns>
        public int copyCalcOpt(int caseId, int calcOptId, int toCaseId, string calcOptName)
        {
            // Copies the calc option's own fields, recreates each of the source's method slates by
            // name in the target case, and then links one slate to the new option. Returns the new
            // id, or the non-positive failure id.
            int newCalcOptId = rgAccess.addCalcOption(toCaseId, calcOptName);
            if (newCalcOptId > 0)
            {
                CalcOption srcCalcOpt = CalcOption.ReadServerData(caseId, calcOptId);
                // The fields are read from the source option, then re-pointed to the target case
                // and new name before being written back. This depends on WriteBackData using
                // CaseName and CalcOptName to choose where to write.
                srcCalcOpt.CaseName = getCase(toCaseId).CaseName;
                srcCalcOpt.CalcOptName = calcOptName;
                srcCalcOpt.WriteBackData();

                //SetMethodSlates on new CalcOption.
                ArrayList methodSlatesNames = rgAccess.GetMethodSlatesNames(caseId, calcOptId);
                foreach (object methSlateName in methodSlatesNames)
                {
                    rgAccess.NewMethodSlate(toCaseId, methSlateName.ToString());
                }
                // The id linked here is the slate id from the source case, passed unchanged to the
                // target case. It is linked only when that id is positive.
                int msTID = rgAccess.GetMethodSlateForCalcOpt(caseId, calcOptId);
                if (msTID > 0)
                    rgAccess.SetMethodSlateForCalcOpt(toCaseId, newCalcOptId, msTID);
            }

            return newCalcOptId;
        }

        /// <summary>
        /// This function is used to Set the Basic Details for the Client Server Communication.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="sys"></param>
        /// <param name="objFuncNo"></param>
        /// <param name="noOfIters"></param>
        /// <param name="accu"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public int SetBasicDetails(int caseId, int calcOptId, short sys, int objFuncNo, int noOfIters, int accu, double tolerance)
        {
            return rgAccess.SetBasicDetails(caseId, calcOptId, sys, objFuncNo, noOfIters, accu, tolerance);
        }

        /// <summary>
        /// This function is Used to Set the Basic Details related to Calc Option Page 1
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="objFuncType"></param>
        /// <param name="useKval"></param>
        /// <param name="aggrResid"></param>
        /// <returns></returns>
        public int SetBasicDetails(int caseId, int calcOptId, short objFuncType, Boolean useKval, Boolean aggrResid)
        {
            return rgAccess.SetBasicDetails(caseId, calcOptId, objFuncType, useKval, aggrResid);
        }

        /// <summary>
        ///  This function is used to Get the BasicDetails 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <returns></returns>
        public ArrayList GetBasicDetails(int caseId, int calcOptionId)
        {
            return rgAccess.GetBasicDetails(caseId, calcOptionId);
        }

        /// <summary>
        /// This function is used to Get the Basic Details2 Related to Calc Option Page 2
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <returns></returns>
        public ArrayList GetBasicDetails2(int caseId, int calcOptionId)
        {
            return rgAccess.GetBasicDetails2(caseId, calcOptionId);
        }

        /// <summary>
        ///  This function is used to Get the Basic Details3 Related to Calc Option Page 3
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <returns></returns>
        public ArrayList GetBasicDetails3(int caseId, int calcOptionId)
        {
            return rgAccess.GetBasicDetails3(caseId, calcOptionId);
        }

        /// <summary>
        ///  This function is used to Set the BasicDetails related to Calc Option Page 3
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="solverId"></param>
        /// <param name="centralDiff"></param>
        /// <param name="checkDeriv"></param>
        /// <param name="prn1"></param>
        /// <param name="prn2"></param>
        /// <param name="prn3"></param>
        /// <param name="fortIO"></param>
        /// <returns></returns>
        public int SetBasicDetails3(int caseId, int calcOptId, short solverId,
            Boolean centralDiff, Boolean checkDeriv,
            int prn1, int prn2, int prn3, int fortIO)
        {
            return rgAccess.SetBasicDetails3(caseId, calcOptId, solverId,
            centralDiff, checkDeriv, prn1, prn2, prn3, fortIO);
        }

        /// <summary>
        /// This function is used to Set the System for CalcOption
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <param name="system"></param>
        /// <returns></returns>
        public int SetSystem(int caseId, int calcOptionId, short system)
        {
            return rgAccess.SetSystem(caseId, calcOptionId, system);
        }

        /// <summary>
        /// This Function is used to Get the System for CalcOption.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <returns></returns>
        public short GetSystem(int caseId, int calcOptionId)
        {
            return rgAccess.GetSystem(caseId, calcOptionId);
        }
        /// <summary>
        /// This function is used to Set the Alpha Form for CalcOption.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <param name="form"></param>
        /// <returns></returns>
        public int SetAlphaFrom(int caseId, int calcOptionId, short form)
        {
            return rgAccess.SetAlphaForm(caseId, calcOptionId, form);
        }
        /// <summary>
        /// This function is used to Get the Alpha Form.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <returns></returns>
        public short GetAlphaFrom(int caseId, int calcOptionId)
        {
            return rgAccess.GetAlphaForm(caseId, calcOptionId);
        }
        /// <summary>
        /// This function is used to Set the Hmix Type.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <param name="hmixType"></param>
        /// <returns></returns>
        public int SetHmixType(int caseId, int calcOptionId, short hmixType)
        {
            return rgAccess.SetHmixType(caseId, calcOptionId, hmixType);
        }
        public short GetHmixType(int caseId, int calcOptionId)
        {
            return rgAccess.GetHmixType(caseId, calcOptionId);
        }

        /// <summary>
        ///  This function is used to Set the data for Vapour fugacity and Nrtltype for components of the Phases Selected in Calc Option Page 2
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="vapfug"></param>
        /// <param name="nrtltype"></param>
        /// <returns></returns>
        public int SetLactData(int caseId, int calcOptId, short vapfug, short nrtltype)
        {
            return rgAccess.SetLactData(caseId, calcOptId, vapfug, nrtltype);
        }
        /// <summary>
        /// This function is used to Get the Lact Data for Vapour Fugacity and Nrtltype for components of the selected Phases in Calc Option Page 2
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <returns></returns>
        public ArrayList GetLactData(int caseId, int calcOptId)
        {
            return rgAccess.GetLactData(caseId, calcOptId);
        }

        /// <summary>
        /// This function is used to Set the Correlation related to Data on Calc Option Page 1
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <param name="propIndex"></param>
        /// <param name="corrNum"></param>
        /// <param name="logbasis"></param>
        /// <param name="corrUomT"></param>
        /// <param name="corrUomP"></param>
        /// <returns></returns>
        public int SetCorrelation(int caseId, int calcOptId, short propIndex, int corrNum, int logbasis, string corrUomT, string corrUomP)
        {
            return rgAccess.SetCorrelation(caseId, calcOptId, propIndex, corrNum, logbasis, corrUomT, corrUomP);
        }

        /// <summary>
        /// This function is used to Get the Correlation for a particular property Index and it returns an arraylist of Property Index and Correlation Nos
        /// </summary>
        /// <param name="propIndex"></param>
        /// <returns></returns>
        public ArrayList GetValidPropCorUom(short propIndex)
        {
            return rgAccess.GetValidPropCorUom(propIndex);
        }

        /// <summary>
        ///  This function is used to Get the Correlation from the Server.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <returns></returns>
        public ArrayList GetCorrelation(int caseId, int calcOptId)
        {
            return rgAccess.GetCorrelation(caseId, calcOptId);
        }

        /// <summary>
        /// This function is used to Set the CorrelationPath from CalcOptionPage
        /// </summary>
        /// <param name="localLibraryPath"></param>
        /// <returns></returns>
        public int SetLocalLibrary(string localLibraryPath)
        {
            return rgAccess.SetLocalLibrary(localLibraryPath);
        }

        /// <summary>
        /// This function is used to Call MTGUI and Initialize basic data for the Case.
        /// </summary>
        /// <param name="caseId"></param>
        /// <returns></returns>
        public int CallMTGUI(int caseId)
        {
            return rgAccess.CallMTGUI(caseId);
        }

        /// <summary>
        /// This function is used to Get the Method Slates for a particular Case and CalcOption Id
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <returns></returns>
        public Hashtable GetMethodSlates(int caseId, int calcOptionId)
        {
            return rgAccess.GetMethodSlatesForCalcOptions(caseId, calcOptionId);
        }

        /// <summary>
        /// This function is used to Set the method slate for a calc Options
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <param name="msTid"></param>
        /// <returns></returns>
        public int SetMethodSlateForCalcOpt(int caseId, int calcOptionId, int msTid)
        {
            return rgAccess.SetMethodSlateForCalcOpt(caseId, calcOptionId, msTid);
        }

        /// <summary>
        ///  This function is used to Get the Method slates for a particular Case and CalcOption Id
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptionId"></param>
        /// <returns></returns>
        public int GetMethodSlateForCalcOpt(int caseId, int calcOptionId)
        {
            return rgAccess.GetMethodSlateForCalcOpt(caseId, calcOptionId);
        }

        #endregion

        #region "Calc Scenario Functions"

        /// <summary>
        /// This function is used to Get the Calc Scenarios for a particular case with respect to the scenariomane provided.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioName"></param>
        /// <returns></returns>

        public int getScenario(int caseId, string scenarioName)
        {
            return rgAccess.getScenario(caseId, scenarioName);
        }
        public void delScenario(int caseId, int scenarioId)
        {
            rgAccess.delScenario(caseId, scenarioId);
        }

        public void renameScenario(int caseId, int scenarioId, string scenarioName)
        {
            rgAccess.renameScenario(caseId, scenarioId, scenarioName);
        }

        /// <summary>
        ///  This function is used to Add a new Calc Scenario
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenNm"></param>
        /// <returns></returns>
        public int addNewCalcScen(int caseId, string ScenNm)
        {
            return rgAccess.addNewCalcScen(caseId, ScenNm);
        }

        /// <summary>
        /// This function is used to Copy the Calc Scenario
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <param name="toCaseId"></param>
        /// <param name="scenarioName"></param>
        /// <returns></returns>
        public int copyCalcScenario(int caseId, int scenarioId, int toCaseId, string scenarioName)
        {
            // Creates the target scenario, then sends the source scenario's data and parameters
            // under the new case name and scenario name. Returns the new id, or the non-positive
            // failure id.
            int newScenarioId = rgAccess.addNewCalcScen(toCaseId, scenarioName);
            if (newScenarioId > 0)
            {
                RGScenario srcScenario = getScenario(caseId, scenarioId);
                srcScenario.CaseNm = getCase(toCaseId).CaseName;
                // When the parameters cannot be read, GetParamsAttrs returns an empty list, so the
                // copy goes ahead with no parameters.
                ArrayList paramsAttrs = GetParamsAttrs(caseId, scenarioId);
                srcScenario.SetRGParams(paramsAttrs);
                RGScenarioXml scenarioXml = new RGScenarioXml(srcScenario);
                scenarioXml.setDataGridCalcs();
                scenarioXml.ScenarioName = scenarioName;
                scenarioXml.PersistToServer(scenarioXml);
            }

            return newScenarioId;

        }

        /// <summary>
        /// This function is used to Set the Scenario Description.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public int setScenarioDescription(int caseId, int scenarioId, string description)
        {
            return rgAccess.SetScenarioDescFields(caseId, scenarioId, description);
        }
        /// <summary>
        ///  This function is used to Get the Scenario Description that is set for a particular scneario.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public string getScenarioDescription(int caseId, int scenarioId)
        {
            return rgAccess.GetScenarioDescFields(caseId, scenarioId);
        }

        /// <summary>
        /// This function is used to Add a New DataSet to the existing Calc Scenario
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenarioName"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public int addDataSetScen(int caseId, string ScenarioName, int DSId)
        {
            return rgAccess.addDataSetScen(caseId, ScenarioName, DSId);
        }

        /// <summary>
        /// This function is used to Remove the Dataset of the existing Calc Scenario
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenarioName"></param>
        /// <param name="DSId"></param>
        public void RemDataSetScen(int caseId, string ScenarioName, int DSId)
        {
            rgAccess.RemDataSetScen(caseId, ScenarioName, DSId);
        }

        /// <summary>
        /// This function is used to Get the Dataset List for any particular Calc Scenario.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenarioName"></param>
        /// <returns></returns>
        public ArrayList GetDataSetList(int caseId, string ScenarioName)
        {
            return rgAccess.GetDataSetList(caseId, ScenarioName);
        }

        /// <summary>
        ///  This function is used to Set the CalcOptions for a particular Calc Scenario
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenarioName"></param>
        /// <param name="calcOptId"></param>
        public void SetCalcOptions(int caseId, string ScenarioName, int calcOptId)
        {
            rgAccess.SetCalcOptions(caseId, ScenarioName, calcOptId);
        }

        /// <summary>
        ///  This function is used to Get the CalcOption for aparticular Calc Scenario.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenarioName"></param>
        /// <returns></returns>
        public string GetScenCalcOptions(int caseId, string ScenarioName)
        {
            return rgAccess.GetCalcOptions(caseId, ScenarioName);
        }

        /// <summary>
        /// This function is used to Get the ScenarioId with respect to ScenarioName.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenarioName"></param>
        /// <returns></returns>
        public int getScenID(int caseId, string ScenarioName)
        {
            return rgAccess.getScenID(caseId, ScenarioName);
        }


        /// <summary>
        ///  This function is used to get the Length of the Scenario.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="ScenNm"></param>
        /// <returns></returns>
        public int ScenDSlen(int caseId, string ScenNm)
        {
            return rgAccess.ScenDSlen(caseId, ScenNm);
        }


        /// <summary>
        /// This function is used to Get the Calc Scenario Info with all its header info and Dataset Info
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public RGScenario getScenario(int caseId, int scenarioId)
        {
            RGScenario scenario = new RGScenario();
            // Casts the server hash by key. A missing key becomes null, and a value of the wrong
            // type throws InvalidCastException.
            Hashtable scenarioInfo = rgAccess.getScenario(caseId, scenarioId);
            scenario.ScenarioNm = (string)scenarioInfo["ScenarioName"];
            scenario.CalcOptNm = (string)scenarioInfo["CalcOpt"];
            scenario.DataSets = (ArrayList)scenarioInfo["DataSets"];
            scenario.Desc = (string)scenarioInfo["DescFields"];
            return scenario;
        }

        /// <summary>
        /// This function is used to Get the Component Information for a particular Calc Scenario.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public ArrayList GetComponents(int caseId, int scenarioId)
        {
            return rgAccess.GetComponents(caseId, scenarioId);
        }

        /// <summary>
        /// This function is used to Get the Component Pair Info for a Particular Calc Scenario.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public ArrayList GetCompPairs(int caseId, int scenarioId)
        {
            return rgAccess.GetComponentPairs(caseId, scenarioId);
        }

        public void UnregisterCalcScenarioForCalcOpt(int caseId, int calcOptId, int calcScenarioId)
        {
            // UnregisterCalcScenarioForCalcOpt
            rgAccess.UnregisterCalcScenarioForCalcOpt(caseId, calcOptId, calcScenarioId);
        }

        public void RegisterCalcScenarioForCalcOpt(int caseId, int calcOptId, int calcScenarioId)
        {
            // RegisterCalcScenarioForCalcOpt
            rgAccess.RegisterCalcScenarioForCalcOpt(caseId, calcOptId, calcScenarioId);
        }

        /// <summary>
        ///  This function is used to Set the Parameter Attributes for a particular Calc Scenario.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <param name="params"></param>
        public void SetParamsAttrs(int caseId, int scenarioId, ArrayList parameters)
        {
            // The parameter grid has one row per component, or one row per component pair when the
            // scenario has pairs, since pairs take precedence over components. Columns are one per
            // parameter. For pure components, parameters is a flat list of RGScenarioParam. For
            // pairs, it is one RGScenarioBinParams per pair row.
            int compSize = 0;
            int compPairSize = 0;
            int rowSize = 0;
            int colSize = 0;
            int paramSize = 0;
            bool hasCompPairs = false;

            compSize = GetComponents(caseId, scenarioId).Count;
            compPairSize = GetCompPairs(caseId, scenarioId).Count;

            // With no components and no pairs, every size stays 0 and the server is sent empty
            // arrays.
            if (compSize > 0)
            {
                rowSize = compSize;
                paramSize = parameters.Count;
            }
            if (compPairSize > 0)
            {
                rowSize = compPairSize;
                if (parameters.Count > 0)
                    paramSize = ((RGScenarioBinParams)parameters[0]).Params.Count;
                hasCompPairs = true;
            }

            colSize = paramSize;
            string[] regParams = new string[paramSize];
            double[,] initVals = new double[rowSize, colSize];
            double[,] finalVals = new double[rowSize, colSize];
            double[,] loBounds = new double[rowSize, colSize];
            double[,] upBounds = new double[rowSize, colSize];
            bool[,] fixedFlags = new bool[rowSize, colSize];

            if (hasCompPairs == true)
            {
                if (compPairSize > 0 && parameters.Count > 0)
                {

                    RGScenarioBinParams binParams =
                        (RGScenarioBinParams)parameters[0];
                    for (int i = 0; i < binParams.Params.Count; i++)
                    {
                        regParams[i] = ((RGScenarioParam)binParams.Params[i]).ParamNm;
                    }
                    //parse Params Array and asssign x[i] is an object of type RGScenarioBinParams
                    for (int i = 0; i < rowSize; i++)
                    {
                        //Every row has a Scenario BinParams object
                        binParams = (RGScenarioBinParams)parameters[i];
                        for (int j = 0; j < colSize; j++)
                        {
                            RGScenarioParam param = (RGScenarioParam)binParams.Params[j];
                            //Iterate across the params of every object
                            initVals[i, j] = param.InitialValue;
                            finalVals[i, j] = param.ParamValue;
                            loBounds[i, j] = param.LoBound;
                            upBounds[i, j] = param.UpBound;
                            fixedFlags[i, j] = param.FixedParam;
                        }
                    }
                }
            }
            else
            {
                //parse Params Array and assign the Reg Params value accordingly
                for (int i = 0; i < paramSize; i++)
                {
                    RGScenarioParam param = (RGScenarioParam)parameters[i];
                    regParams[i] = param.ParamNm;
                }

                // For pure components each row gets a copy of the same parameter values. For
                // example, 3 components and 2 parameters fill a 3 × 2 grid with 3 identical rows.
                for (int j = 0; j < rowSize; j++)
                {
                    for (int k = 0; k < colSize; k++)
                    {
                        RGScenarioParam param = (RGScenarioParam)parameters[k];
                        initVals[j, k] = param.InitialValue;
                        finalVals[j, k] = param.ParamValue;
                        loBounds[j, k] = param.LoBound;
                        upBounds[j, k] = param.UpBound;
                        fixedFlags[j, k] = param.FixedParam;
                    }
                }
            }
            rgAccess.SetParamsAttrs(caseId, scenarioId, paramSize, regParams,
            initVals, finalVals, loBounds, upBounds, fixedFlags);
        }

        /// <summary>
        /// This function is used to Get the Parameter Size based on caseid and  scenarioId
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public int GetParamsListSize(int caseId, int scenarioId)
        {
            return rgAccess.GetParamsListSize(caseId, scenarioId);
        }

        /// <summary>
        /// This function is used to Get the Parameter Info.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public ArrayList GetParamsAttrs(int caseId, int scenarioId)
        {
            ArrayList regParams = new ArrayList();
            try
            {
                // A last return code of -2 leaves ParamValue unset on every parameter built below,
                // so final values are not reported for that state.
                int lastRc = GetLastRc(caseId, scenarioId);
                Hashtable paramsHash = rgAccess.GetParamsAttrs(caseId, scenarioId);
                string regPar = "RegParams";
                string initVals = "InitialValues";
                string finalVals = "FinalValues";
                string loBounds = "LoBound";
                string upBounds = "UpBound";
                string fixedFlags = "FixedFlags";
                // The hash holds the parameter names and matching grids, with rows as components
                // or pairs and columns as parameters. The key strings must match those the server
                // sends back.
                string[] regParamsArray = (string[])paramsHash[regPar];
                double[,] initValsArray = (double[,])paramsHash[initVals];
                double[,] finalValsArray = (double[,])paramsHash[finalVals];
                double[,] loBoundsArray = (double[,])paramsHash[loBounds];
                double[,] upBoundsArray = (double[,])paramsHash[upBounds];
                bool[,] fixedFlagsArray = (bool[,])paramsHash[fixedFlags];
                int colSize = regParamsArray.Length;//Get Columns i.e No of RegParams
                RGScenarioParam param;
                RGScenarioBinParams binParams;
                int compSize = GetComponents(caseId, scenarioId).Count;
                int compPairSize = GetCompPairs(caseId, scenarioId).Count;
                //Scenarios with components Bin and Pure can never co-exist !!!
                if (compSize > 0 && compPairSize == 0)
                {
                    //Time for populating params attribs for pure components
                    for (int i = 0; i < colSize; i++)
                    {
                        param = new RGScenarioParam();
                        param.ParamNm = regParamsArray[i];
                        param.InitialValue = initValsArray[0, i];
                        if (lastRc != -2)
                            param.ParamValue = finalValsArray[0, i];
                        param.LoBound = loBoundsArray[0, i];
                        param.UpBound = upBoundsArray[0, i];
                        param.FixedParam = fixedFlagsArray[0, i];
                        regParams.Add(param);
                    }
                }
                // Each pair row becomes one RGScenarioBinParams, named by the two strings at
                // compPairs[i][0] and [1].
                if (compPairSize > 0)
                {
                    //Time for populating params attribs for Bin components
                    ArrayList compPairs = rgAccess.GetComponentPairs(caseId, scenarioId);
                    if (colSize > 0)
                    {
                        for (int i = 0; i < compPairSize; i++)
                        {
                            binParams = new RGScenarioBinParams();
                            binParams.Params = new ArrayList();
                            string[] compPair = (string[])compPairs[i];
                            binParams.CompiNm = compPair[0];
                            binParams.CompjNm = compPair[1];
                            for (int j = 0; j < colSize; j++)
                            {
                                param = new RGScenarioParam();
                                param.ParamNm = regParamsArray[j];
                                param.InitialValue = initValsArray[i, j];
                                if (lastRc != -2)
                                    param.ParamValue = finalValsArray[i, j];
                                param.LoBound = loBoundsArray[i, j];
                                param.UpBound = upBoundsArray[i, j];
                                param.FixedParam = fixedFlagsArray[i, j];
                                binParams.Params.Add(param);
                            }
                            regParams.Add(binParams);
                        }
                    }
                }

            }
            catch (Exception) { }
            return regParams;
        }

        /// <summary>
        ///  This function is used to Resize the DataGrid.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="insert"></param>
        /// <param name="index"></param>
        public void ResizeDataGridCalcRows(int caseId, int scenarioId, int dataSetId, bool insert, int index)
        {
            // ResizeDataGridCalcRows
            rgAccess.ResizeDataGridCalcRows(caseId, scenarioId, dataSetId, insert, index);
        }

        /// <summary>
        /// This function is used to Get the calculation Scenarios that are registered for a particular dataset.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <returns></returns>
        public ArrayList GetRegisteredCalcScenarios(int caseId, int dataSetId)
        {
            return rgAccess.GetRegisteredCalcScenarios(caseId, dataSetId);
        }
        /// <summary>
        ///  This function is used to Get the calculation Scenarios that are registered for a particular CalcOption.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="calcOptId"></param>
        /// <returns></returns>
        public ArrayList GetRegisteredCalcScenariosForCalcOpt(int caseId, int calcOptId)
        {
            return rgAccess.GetRegisteredCalcScenariosForCalcOpt(caseId, calcOptId);
        }
        /// <summary>
        /// This function is used to Reorder the Rows
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <param name="indexes"></param>
        /// <returns></returns>
        public int ReorderRows(int caseId, int dataSetId, int calcScenarioId, int[] indexes)
        {
            // The number of indexes is taken from the array itself, so passing null throws
            // NullReferenceException.
            return rgAccess.ReorderRows(caseId, dataSetId, calcScenarioId, indexes, indexes.Length);
        }

        /// <summary>
        /// This function is used to Get the DataSet Weighting factors from the dataServer.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <returns></returns>
        public double GetDataSetWtFactor(int caseId, int dataSetId, int calcScenarioId)
        {
            return rgAccess.GetDataSetWtFactor(caseId, dataSetId, calcScenarioId);
        }
        /// <summary>
        /// This function is used to Set the DataSetWeighting Factors.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <param name="weighFactor"></param>
        public void SetDataSetWtFactor(int caseId, int dataSetId, int calcScenarioId, double weighFactor)
        {
            rgAccess.SetDataSetWtFactor(caseId, dataSetId, calcScenarioId, weighFactor);
        }

        /// <summary>
        /// This function is used to Check whether Ignore Condition for Dataset is set for particular Case , Dataset, and Calc Scenario
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <returns></returns>
        public bool IsIgnoreDataSet(int caseId, int dataSetId, int calcScenarioId)
        {
            return rgAccess.IsIgnoreDataSet(caseId, dataSetId, calcScenarioId);
        }

        /// <summary>
        /// This function is used to Set Ignore condition for Dataset for particular Case , Dataset, and Calc Scenario
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <param name="ignoreDataSet"></param>
        public void IgnoreDataSet(int caseId, int dataSetId, int calcScenarioId, bool ignoreDataSet)
        {
            rgAccess.IgnoreDataSet(caseId, dataSetId, calcScenarioId, ignoreDataSet);
        }

        /// <summary>
        /// This function is used to Retrieve the list of Valid Physical Properties corresponding to the Phase Conditions
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <returns></returns>
        public ArrayList MatchValidComb(int caseId, int dataSetId, int calcScenarioId)
        {
            return rgAccess.MatchValidComb(caseId, dataSetId, calcScenarioId);
        }

        /// <summary>
        /// This function is used to Set the Flash Specification Index.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <param name="index"></param>
        public void SetFlashSpecIdx(int caseId, int dataSetId, int calcScenarioId, int index)
        {
            rgAccess.SetFlashSpecIdx(caseId, dataSetId, calcScenarioId, index);
        }
        /// <summary>
        /// This function is used to Get the FLash Specification Index
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="calcScenarioId"></param>
        /// <returns></returns>
        public int GetFlashSpecIdx(int caseId, int dataSetId, int calcScenarioId)
        {
            return rgAccess.GetFlashSpecIdx(caseId, dataSetId, calcScenarioId);
        }

        #endregion

        #region "SetDescFields for DataSet Info Funcionts"

        /// <summary>
        /// This function is used to SetDescription Fields for DataSet
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <param name="desc"></param>
        /// <param name="litRef"></param>
        /// <param name="fileDb"></param>
        /// <returns></returns>
        public int SetDescFields(int caseId, int DSId, string desc, string litRef, string fileDb)
        {
            return rgAccess.SetDescFields(caseId, DSId, desc, litRef, fileDb);
        }
        /// <summary>
        /// This functionproduces an arraylist desc , litRef , Papernum, fileDb
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public ArrayList GetDescFields(int caseId, int DSId)
        {
            return rgAccess.GetDescFields(caseId, DSId);
        }

        /// <summary>
        /// This function is used to Set the UsedFor Flag for DataSetup Info For one of the following Flags.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <param name="UsedFlag"></param>
        /// <returns></returns>
        public int SetUsedForFlag(int caseId, int DSId, int UsedFlag)
        {
            return rgAccess.SetUsedForFlag(caseId, DSId, UsedFlag);
        }
        /// <summary>
        /// This function is used to Get the UsedFlag from the Server 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public long GetUsedForFlag(int caseId, int DSId)
        {
            return rgAccess.GetUsedForFlag(caseId, DSId);
        }

        /// <summary>
        /// This function is used to update the miscellaneousflag on the server.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <param name="compBasisFlag"></param>
        /// <param name="showMeas"></param>
        /// <param name="showUncert"></param>
        /// <param name="showAllComp"></param>
        /// <param name="propMoleBas"></param>
        /// <returns></returns>
        public int setMiscFlag(int caseId, int DSId, int compBasisFlag, bool showMeas, bool showUncert, bool showAllComp, bool propMoleBas)
        {
            return rgAccess.setMiscFlag(caseId, DSId, compBasisFlag, showMeas,
                                        showUncert, showAllComp, propMoleBas);

        }

        /// <summary>
        /// /This function is used to Get the Component Basis Flag 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public int GetCompBasisFlag(int caseId, int DSId)
        {
            return rgAccess.GetCompBasisFlag(caseId, DSId);
        }
        public int SetCompBasisFlag(int caseId, int DSId, int basisFlag)
        {
            return rgAccess.SetCompBasisFlag(caseId, DSId, basisFlag);
        }

        public int SetCompBasisFlag(int caseId, int DSId, int basisFlag, bool fileOpenFlag)
        {
            return rgAccess.SetCompBasisFlag(caseId, DSId, basisFlag, fileOpenFlag);
        }
        /// <summary>
        /// This function is used to get the Property Basis Flag from the Server.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>

        public int GetPropIsMoleBasis(int caseId, int DSId)
        {
            return rgAccess.GetPropIsMoleBasis(caseId, DSId);
        }
        /// <summary>
        /// This function is used to Set the Property Basis Flag.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <param name="basisFlag"></param>
        /// <returns></returns>
        public int SetPropIsMoleBasis(int caseId, int DSId, bool basisFlag)
        {
            return rgAccess.SetPropIsMoleBasis(caseId, DSId, basisFlag);
        }
        public ArrayList SetPropIsMoleBas(int caseId, int DSId, bool basisFlag)
        {
            return rgAccess.SetPropIsMoleBas(caseId, DSId, basisFlag);
        }

        /// <summary>
        /// This funcion is used to Get the Component Basiss based on Case Id and Dataset Id
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <returns></returns>
        public ArrayList GetCompIsMoleBas(int caseId, int dataSetId)
        {
            return rgAccess.GetCompIsMoleBas(caseId, dataSetId);
        }
        /// <summary>
        /// This function is used to Set the Component Basis based on dataset id and basic flag.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="dataSetId"></param>
        /// <param name="basisFlag"></param>
        /// <returns></returns>
        public ArrayList SetCompIsMoleBas(int caseId, int dataSetId, bool basisFlag)
        {
            return rgAccess.SetCompIsMoleBas(caseId, dataSetId, basisFlag);
        }
        /// <summary>
        /// This function is used to get the miscellaneous flags from the server
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public ArrayList getMiscFlag(int caseId, int DSId)
        {
            return rgAccess.getMiscFlag(caseId, DSId);
        }

        /// <summary>
        /// This function is used to ge tthe status of a dataset based on the statusId provided.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <param name="statusId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public e_status getStatusInfo(int caseId, int DSId, e_statusID statusId, out string msg)
        {
            // Slot 0 holds the status code, as a short array, and slot 1 holds the message text.
            ArrayList statusInfo = rgAccess.GetStatus(caseId, DSId, (int)statusId);
            msg = (string)statusInfo[1];
            return (e_status)(((short[])statusInfo[0])[0]);
        }
        /// <summary>
        /// This function is used to gte the Method Slates for any provided Case and Dataset Id.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public Hashtable getmethodslates(int caseId, int DSId)
        {
            return rgAccess.GetMethodSlates(caseId, DSId);
        }
        /// <summary>
        ///  This function is used to Set the Method slates for a table Generation
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <param name="msTID"></param>
        /// <returns></returns>
        public int SetMethodSlateForTableGen(int caseId, int DSId, int msTID)
        {
            return rgAccess.SetMethodSlateForTableGen(caseId, DSId, msTID);
        }
        /// <summary>
        /// This function is used to Get the Method Slate for the Table Generations for a particular Case and Dataset Id.
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="DSId"></param>
        /// <returns></returns>
        public int GetMethodSlateForTableGen(int caseId, int DSId)
        {
            return rgAccess.getMethodSlateForTableGen(caseId, DSId);
        }
        #endregion

        #region "Lib Functions"

        public void SetBankList(int caseId, int size, string[] Librarylist)
        {
            rgAccess.SetBankList(caseId, size, Librarylist);
        }
        public ArrayList GetBankList(int caseId)
        {
            return rgAccess.GetBankList(caseId);
        }
        public int GetBankListCount(int caseId)
        {
            return rgAccess.getBankListcount(caseId);
        }
        public void OpenLibrary(string LibNm, string FileNm)
        {
            rgAccess.OpenLibrary(LibNm, FileNm);
        }

        #endregion

        #region "Misc. Functions"

        /// <summary>
        /// This function is used to GetCalcTDepCorrelation.
        /// </summary>
        /// <param name="m_ICORR"></param>
        /// <param name="m_TMAXcor"></param>
        /// <param name="m_TMINcor"></param>
        /// <param name="NN"></param>
        /// <param name="X"></param>
        /// <param name="m_TC"></param>
        /// <param name="m_PC"></param>
        /// <param name="m_TB"></param>
        /// <param name="m_LOGBAS"></param>
        /// <param name="m_IVARUN"></param>
        /// <param name="m_Tcor"></param>
        /// <param name="propunit"></param>
        /// <param name="corrprop"></param>
        /// <returns></returns>
        public Double[] GetCalcTDepCorrelation(int m_ICORR, Double m_TMAXcor, Double m_TMINcor,
                                                 int NN, Double[] X, Double m_TC, Double m_PC, Double m_TB,
                                                 int m_LOGBAS, int m_IVARUN, Double[] m_Tcor,
                                                int propunit, int corrprop)
        {
            string bankType = null;
            // Takes the PURECOMP program id from the shared library accessor when one exists.
            // Otherwise it opens the primary library just to read that id.
            if (LMDataAccess._instance != null)
                bankType = LMDataAccess._instance.GetProgIdbankType(@"PURECOMP");
            else
                bankType = GetPureCompProgId();

            return rgAccess.GetCalcTDepCorrelation(bankType, m_ICORR, m_TMAXcor, m_TMINcor,
                                                   NN, X, m_TC, m_PC, m_TB,
                                                   m_LOGBAS, m_IVARUN, m_Tcor,
                                                   propunit, corrprop);
        }
        public Double[] GetCalcTDepCorrelation(int m_ICORR, Double m_TMAXcor, Double m_TMINcor,
                                                 int NN, Double[] X, Double m_TC, Double m_PC, Double m_TB,
                                                 int m_LOGBAS, int m_IVARUN, Double[] m_Tcor, Double[] fixedProps,
                                                 ArrayList tdepPropData, int propunit, int corrprop)
        {

            ArrayList arrTdepPropData = new ArrayList();
            // A null tdepPropData counts as empty.
            int tdepPropDataSize = (tdepPropData == null) ? 0 : tdepPropData.Count;
            for (int i = 0; i < tdepPropDataSize; i++)
            {
                TempDepCompData singlePropData = (TempDepCompData)tdepPropData[i];
                // Each entry is laid out as 8 header fields followed by the coefficients, all as
                // strings. For example, NUMCOEFFS of 5 gives an array of 13.
                string[] tdepData = new string[8 + singlePropData.NUMCOEFFS];
                tdepData[0] = singlePropData.EQNNUM.ToString();
                tdepData[1] = singlePropData.TEMPUNIT.ToString();
                tdepData[2] = singlePropData.PROPUNIT.ToString();
                tdepData[3] = singlePropData.LOGBASIS.ToString();
                tdepData[4] = singlePropData.MOLEWTBASIS.ToString();
                tdepData[5] = singlePropData.NUMCOEFFS.ToString();
                tdepData[6] = singlePropData.MAXTEMP.ToString();
                tdepData[7] = singlePropData.MINTEMP.ToString();
                for (int j = 0; j < singlePropData.NUMCOEFFS; j++)
                {
                    tdepData[8 + j] = singlePropData[j].ToString();
                }
                arrTdepPropData.Add(tdepData);
            }

            string bankType = null;
            if (LMDataAccess._instance != null)
                bankType = LMDataAccess._instance.GetProgIdbankType(@"PURECOMP");
            else
                bankType = GetPureCompProgId();

            return rgAccess.GetCalcTDepCorrelation(bankType, m_ICORR, m_TMAXcor, m_TMINcor,
                                                       NN, X, m_TC, m_PC, m_TB, m_LOGBAS,
                                                       m_IVARUN, m_Tcor, fixedProps,
                                                       arrTdepPropData, propunit, corrprop);
        }

        public ArrayList GetThermoSystemCategoryList(string strCategoryName, string strSubCategoryName)
        {
            return rgAccess.GetThermoSystemCategoryList(strCategoryName, strSubCategoryName);
        }

        public System.Collections.Hashtable GetObjFcnInfoArr()
        {
            return rgAccess.GetObjFcnInfoArr();
        }

        /// <summary>
        ///  This function is used to get the List of Eos and Lact models available for a particular Regression Class
        /// </summary>
        /// <param name="regClass"></param>
        /// <returns>List of Eos and Lact models available for a particular Regression Class</returns>
        public ArrayList GetEosLactList(string regClass)
        {
            return rgAccess.GetEosLactList(regClass);
        }

        public ArrayList GetEosLactListNames(string regClass)
        {
            return rgAccess.GetEosLactListNames(regClass);
        }

        /// <summary>
        ///  This function is used to get the value for the Max Length used for Comp Name , Databank Name etc.
        /// </summary>
        /// <returns></returns>
        public long GetMaxLength()
        {
            return rgAccess.GetMaxLength();
        }

        public string RunRegress(int caseId, int scenarioId)
        {
            return rgAccess.RunRegress(caseId, scenarioId);
        }

        public int RunRegress(int caseId, int scenarioId, out string errorMsg)
        {
            string strErrormsg = "";
            int ret = rgAccess.RunRegress(caseId, scenarioId, ref strErrormsg);
            errorMsg = strErrormsg;
            return ret;
        }

        public string RunVerify(int caseId, int scenarioId)
        {
            return rgAccess.RunVerify(caseId, scenarioId);
        }

        public int RunVerify(int caseId, int scenarioId, out string errorMsg)
        {
            string strErrormsg = "";
            int ret = rgAccess.RunVerify(caseId, scenarioId, ref strErrormsg);
            errorMsg = strErrormsg;
            return ret;
        }

        /// <summary>
        /// This function is used to Get the Error Code received after Regression. 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public int GetLastRc(int caseId, int scenarioId)
        {
            int lastRc = rgAccess.GetLastRc(caseId, scenarioId);
            return lastRc;
        }

        /// <summary>
        /// GetSumOfSquares
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public ArrayList GetSumOfSquares(int caseId, int scenarioId)
        {
            return rgAccess.GetSumOfSquares(caseId, scenarioId);
        }

        /// <summary>
        ///  This function is used to Geneate the data for alpha function
        /// </summary>
        /// <param name="caseName"></param>
        /// <param name="bankNames"></param>
        /// <param name="comp"></param>
        /// <param name="Tmin"></param>
        /// <param name="Tmax"></param>
        /// <param name="steps"></param>
        /// <param name="TUom"></param>
        /// <param name="ttptc"></param>
        /// <param name="Eos"></param>
        /// <param name="AForm"></param>
        /// <param name="AFormName"></param>
        /// <param name="IV"></param>
        /// <param name="Fix"></param>
        /// <param name="maxIter"></param>
        /// <param name="accu"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        public int AlphaDataGen(string caseName, System.Collections.Generic.List<string> bankNames, string comp,
                                            double Tmin, double Tmax, double steps, string TUom, bool ttptc, string Eos,
                                            int AForm, string AFormName, double[] IV, double[] Fix, int maxIter, int accu, out string errMessage)
        {
            List<double> tempIVList = new List<double>();
            List<double> tempFixedList = new List<double>();
            // Only the first three values of IV and Fix are sent. Both arrays must have at least 3
            // elements, or indexing throws IndexOutOfRangeException.
            for (int i = 0; i < 3; i++)
            {
                tempIVList.Add(IV[i]);
                tempFixedList.Add(Fix[i]);
            }

            string strErrormsg = "";
            int ret = rgAccess.AlphaDataGen(caseName, bankNames, comp,
                                            Tmin, Tmax, steps, TUom, ttptc, Eos,
                                            AForm, AFormName, tempIVList, tempFixedList, maxIter, accu, ref strErrormsg);
            errMessage = strErrormsg;
            return ret;
        }

        /// <summary>
        /// This function is used to Get the Current valid status of a dataset associated to a case name and a dataset Name.
        /// </summary>
        /// <param name="caseName"></param>
        /// <param name="dataSetName"></param>
        /// <returns></returns>
        public bool getDataSetValidStat(string caseName, string dataSetName)
        {
            // Looks up both ids by name. When the case is not found, -1 is passed on to the server
            // unchanged.
            int casid = getRegressCaseId(caseName);
            int dsid = (int)getDSId(casid, dataSetName);
            string compmsg;
            e_status compStatus = getStatusInfo(casid, dsid, e_statusID.DS_COMPLIST, out compmsg);
            string selvarmsg;
            e_status selvarstatus = getStatusInfo(casid, dsid, e_statusID.DS_SELVARS, out selvarmsg);

            bool datasetValid;
           ArrayList compList = getDataSetComps(casid, dsid);
            ArrayList dsUpInfo = getDataSetUpInfo(casid, dsid);

            // A data set counts as valid only when its component status is OK, its
            // selected-variables status is YES, it has at least one component, and slot 4 of the
            // setup info, the selected-variable count, is positive.
            datasetValid = compStatus == e_status.YES && selvarstatus == e_status.YES;
            datasetValid = datasetValid && compList.Count > 0 && ((short[])dsUpInfo[4])[0] > 0;

            return datasetValid;
        }
        #endregion

        #region "CompDetailsView"

        /// <summary>
        ///  This function is used to View the Basic Component Dtails of any component 
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="compName"></param>
        public void ViewBasicCompDetails(int caseId, string compName)
        {
            // Plat Server will pop-up basic props viewer window
            rgAccess.ViewBasicCompDetails(caseId, compName);
        }

        #endregion


        #region "EmptyTransient Session"

        /// <summary>
        ///  This function is used to Reconnect Lib
        /// </summary>
        public void ReconnectLib()
        {
            rgAccess.ReconnectLib();
        }

        /// <summary>
        ///  This function is used to Disconnect Lib
        /// </summary>
        public void DisconnectLib()
        {
            rgAccess.DisconnectLib();
        }

        /// <summary>
        /// This function is used to Set the Calc Properties
        /// </summary>
        /// <param name="isDerivative"></param>
        public void SetCalcTDepPropFlag(bool isDerivative)
        {
            rgAccess.SetCalcTDepPropFlag(isDerivative);
        }

        /// <summary>
        ///  This function is used to Release the Transient Session
        /// </summary>
        public void ReleaseResources()
        {
            rgAccess.ReleaseResources();
        }
        #endregion

        #region "LM TDMAccess"

        /// <summary>
        /// This function is written since LmAccess is not just representing registered Libs but is giving the complete path incase its not registered
        /// </summary>
        private string GetPureCompProgId()
        {
            // Opens each primary library in turn. When more than one is primary, the last one
            // opened supplies the id. Returns null when no library is primary.
            string progId = null;
            LibraryInfo libInfo = LibraryInfo.GetInstance();
            LibraryNode[] libArray = libInfo.GetAllLibraries();
            LMDataAccess lmDataAcc = null;
            LibraryNode curNode = null;
            int count = libArray.Length;
            for (int i = 0; i < count;i++ )
            {
                curNode = libArray[i];
                // This value is never read.
                int bankType = curNode.Type;
                if(curNode.Primary)
                     lmDataAcc = LMDataAccess.instance(curNode.Path, 0);
            }
            if (lmDataAcc != null)
            {
                progId = lmDataAcc.GetProgIdbankType(@"PURECOMP");
                // The accessor is released right after reading the id, so it is not kept open.
                lmDataAcc.releaseLib();
            }
            return progId;
        }

        public double getDepartureEnthalpyData(string regLibName, string strCompName, string dbName,
                                               double[] reqFixedPropData)
        {
            return rgAccess.getDepartureEnthalpyData(regLibName, strCompName, dbName, reqFixedPropData);
        }

        public bool ImportCompDataForTDepPlot(string compDataFilePath, string strCompName,
                                              int compTid, int corPropID,
                                              out TempDepCompData tDepData, out double Tc, out double Pc, out double NBP,
                                              out double MW, out int lmCorrPropId, out string compName)
        {
            // The out values start at the same default numbers used elsewhere in this class. The
            // caller sees them unchanged whenever the method returns false.
            tDepData = null;
            Tc = -1.5e+35;
            Pc = -1.5e+35;
            NBP = -1.5e+35;
            MW = -1.5e+35;
            lmCorrPropId = -2111111111;
            compName = null;

            ArrayList tdepCompDataArray = rgAccess.ImportCompDataForTDepPlot(compDataFilePath, strCompName,
                                          compTid, corPropID);
            // A null or empty result returns false and leaves the defaults in place.
            if (tdepCompDataArray != null && tdepCompDataArray.Count > 0)
            {
                tDepData = new TempDepCompData();
                // The result is read by fixed position. Slots 0–3 are the equation, max temp, min
                // temp and coefficient count, and slot 4 holds the coefficients. Slots 5–8 are the
                // log basis, temp unit, property unit and mole weight basis. Slots 9–12 are Tc,
                // Pc, NBP and MW, slot 13 is the correlation property id, and slot 14 is the name.
                // Note that slot 6 is the temperature unit and slot 8 the mole weight basis, not
                // the other way round.
                tDepData.EQNNUM = ((int[])tdepCompDataArray[0])[0];
                tDepData.MAXTEMP = (double)((double[])tdepCompDataArray[1])[0];
                tDepData.MINTEMP = (double)((double[])tdepCompDataArray[2])[0];
                tDepData.NUMCOEFFS = ((int[])tdepCompDataArray[3])[0];

                double[] coeffsData = (double[])tdepCompDataArray[4];
                // The coefficient array must hold at least NUMCOEFFS values, or this throws
                // IndexOutOfRangeException.
                for (int i = 0; i < tDepData.NUMCOEFFS; i++)
                    tDepData[i] = coeffsData[i];

                tDepData.LOGBASIS = ((int[])tdepCompDataArray[5])[0];
                tDepData.MOLEWTBASIS = ((int[])tdepCompDataArray[8])[0];
                tDepData.PROPUNIT = ((int[])tdepCompDataArray[7])[0];
                tDepData.TEMPUNIT = ((int[])tdepCompDataArray[6])[0];
                Tc = (double)(((double[])tdepCompDataArray[9])[0]);
                Pc = (double)(((double[])tdepCompDataArray[10])[0]);
                NBP = (double)(((double[])tdepCompDataArray[11])[0]);
                MW = (double)(((double[])tdepCompDataArray[12])[0]);
                lmCorrPropId = ((int[])tdepCompDataArray[13])[0];
                compName = tdepCompDataArray[14].ToString();

                return true;
            }
            else
                return false;
        }
        #endregion
    }
}
