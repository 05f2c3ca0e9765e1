/*
 * Reads a ThermoML XML file, checks it against the ThermoML schema and deserializes it into a
 * DataReport. It then spreads the compounds, fixed, temperature-dependent, miscellaneous and
 * reaction property data into paired hash tables, one keyed by CAS registry number and one by the
 * file's original component number. The expected call order is: set FilePath, IsValidFile,
 * LoadData, ProcessBasicComponentDetails, then ProcessComponentPropertyDetails, which also runs
 * the reaction pass. MapComponentNameToTDMAlias fills the TDM basic-detail maps. The property
 * setters receive those maps, so they see only what has been filled by then. SaveComponentDetails
 * writes the collected data into a library file in the TDM temp folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;


namespace TDMAccess {
    /// <summary>
    /// Holds every per-file table as instance state, so one instance serves one ThermoML file; no
    /// table is ever cleared after construction.
    /// </summary>
    public class ThermoMLDataAccess {

        /// <summary>
        /// Set true at the start of IsValidFile, cleared by a failure or a validation event, and
        /// read by LoadData as its only gate.
        /// </summary>
        private bool m_IsValidFile;
        private string m_FilePath;
        /// <summary>
        /// Built once in the constructor from the help directory; IsValidFile loads the schema from
        /// this path.
        /// </summary>
        private string m_SchemaFilePath;

        /// <summary>
        /// Stays null until LoadData deserializes a file that passed validation; every Process
        /// method does nothing while it is null.
        /// </summary>
        private DataReport m_DataReport;

        // Key -> CAS No. and Value -> <CommonName, FormulaMolecular> --- For all components in ThermoML file
        private Hashtable m_CASNCompMap;
        // Key -> OriginalNo. and Value -> <CommonName, FormulaMolecular> --- For all components in ThermoML file
        private Hashtable m_OrgCompMap;

        /// <summary>
        /// Filled by fixedPropUtil.SetPropertyData. SaveComponentDetails casts each value to
        /// double[] and overlays it onto the library's pure-component property array.
        /// </summary>
        private Hashtable m_CASNFixedPropDataMap;
        private Hashtable m_OrgFixedPropDataMap;

        /// <summary>
        /// Each value is a Hashtable keyed by an int data index; SaveComponentDetails writes only
        /// the first TempDepCompData of the first list under each index.
        /// </summary>
        private Hashtable m_CASNTempDepPropDataMap;
        private Hashtable m_OrgTempDepPropDataMap;

        /// <summary>
        /// Filled by MapComponentNameToTDMAlias. Each value is a five-item list: matched alias
        /// name, component data, LibraryNode, databank name and the double[] of all property data.
        /// </summary>
        private Hashtable m_CASNCompTDMBasicDtlsMap;
        private Hashtable m_OrgCompTDMBasicDtlsMap;

        // Key -> Corresponding number, Value -> ArrayList of misc property data
        // This data actually required for filling TDM "ARRAY" data i.e. TEMPCOMPDATA
        private Hashtable m_CASNMiscPropDataMap;
        // Key -> Corresponding number, Value -> ArrayList of misc property data
        // This data actually required for filling TDM "ARRAY" data i.e. TEMPCOMPDATA
        private Hashtable m_OrgMiscPropDataMap;

        // Key -> CAS No.
        // For Reactions
        private Hashtable m_CASNRxnFixedPropDataMap;
        // Key -> Original No.
        // For Reactions
        private Hashtable m_OrgRxnFixedPropDataMap;

        /// <summary>
        /// Never assigned in this class; the caller sets it before SaveComponentDetails, which
        /// passes it to each IsCompAdditionValid check.
        /// </summary>
        public ArrayList allExistingAliases;

        /// <summary>
        /// Must point at the ThermoML XML file before IsValidFile and LoadData are called; both
        /// open it by this path.
        /// </summary>
        public string FilePath {
            get { return this.m_FilePath; } 
            set { this.m_FilePath = value; }
        }

        /// <summary>
        /// Passed into the other helpers' GetPropertyDetails calls and used for component, phase
        /// and equation checks.
        /// </summary>
        private ThermoMLUtil thermoMLUtil = new ThermoMLUtil();

        private ThermoMLFixedPropUtil fixedPropUtil = new ThermoMLFixedPropUtil();

        private ThermoMLTempDepPropUtil tempDepPropUtil = new ThermoMLTempDepPropUtil();

        private ThermoMLMiscPropUtil miscPropUtil = new ThermoMLMiscPropUtil();

        private ThermoMLReactionFixedPropUtil rxnFixedPropUtil = new ThermoMLReactionFixedPropUtil();

        /// <summary>
        /// Stays null until the first temperature-dependent block is processed; it is then
        /// deserialized once and shared with tempDepPropUtil.
        /// </summary>
        private ThermoMLEquationInfo m_ThermoMLEqnInfo = null;

        /// <summary>
        /// Builds every map empty and sets the schema path; no file is read until IsValidFile.
        /// </summary>
        public ThermoMLDataAccess() {

            this.m_SchemaFilePath = TDMInstallInfo.GetInstance().HELPDIRPATH + "\\ThermoML.xsd";

            this.m_IsValidFile = false;
            this.m_DataReport = null;

            this.m_CASNCompMap = new Hashtable();
            this.m_OrgCompMap = new Hashtable();

            this.m_CASNFixedPropDataMap = new Hashtable();
            this.m_OrgFixedPropDataMap = new Hashtable();

            this.m_CASNTempDepPropDataMap = new Hashtable();
            this.m_OrgTempDepPropDataMap = new Hashtable();

            this.m_CASNCompTDMBasicDtlsMap = new Hashtable();
            this.m_OrgCompTDMBasicDtlsMap = new Hashtable();

            this.m_CASNMiscPropDataMap = new Hashtable();
            this.m_OrgMiscPropDataMap = new Hashtable();

            this.m_CASNRxnFixedPropDataMap = new Hashtable();
            this.m_OrgRxnFixedPropDataMap = new Hashtable();
            
            this.thermoMLUtil = new ThermoMLUtil();

            this.fixedPropUtil = new ThermoMLFixedPropUtil();

            this.tempDepPropUtil = new ThermoMLTempDepPropUtil();

            this.miscPropUtil = new ThermoMLMiscPropUtil();

            this.rxnFixedPropUtil = new ThermoMLReactionFixedPropUtil();
        }

        /// <summary>
        /// Validates by reading the whole file through a schema-validating reader. The result is
        /// true only when no exception is thrown and no validation event other than the one
        /// tolerated message arrives. The result is also stored for LoadData.
        /// </summary>
        public bool IsValidFile() {

            XmlReader fileReader = null;

            // Starts true because the validation callback can only clear the flag, never set it.
            this.m_IsValidFile = true;

            try {

                XmlReaderSettings xrs = new XmlReaderSettings();
                xrs.ValidationType = ValidationType.Schema;
                // A null target namespace makes the reader use the namespace declared inside the
                // schema file itself.
                xrs.Schemas.Add(null, this.m_SchemaFilePath);
                // With this flag, schema warnings also reach ValidationCallBack, so a warning
                // fails validation just as an error does.
                xrs.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
                xrs.ValidationEventHandler +=
                    new System.Xml.Schema.ValidationEventHandler(ValidationCallBack);
                fileReader = XmlReader.Create(this.m_FilePath, xrs);

                // Validation happens as nodes are read, so the file is read to its end with
                // nothing else done; the first problem raises a callback rather than stopping the
                // loop.
                while (fileReader.Read()) { }

            } catch (Exception e) {

                // Any exception, such as a missing file or unreadable schema, counts as invalid;
                // only the stack trace is printed to the console.
                this.m_IsValidFile = false;
                System.Console.WriteLine(e.StackTrace);

            } finally {
                // The reader is closed in every case, including when Create itself fails and
                // fileReader stays null.
                if (fileReader != null) fileReader.Close();
            }

            return this.m_IsValidFile;
        }

        /// <summary>
        /// Clears the validity flag for any validation event whose message differs from one exact
        /// text about the xsi schema-location attribute. Only an identical string is ignored, so
        /// any change in the wording of that message fails the file.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs e) {
            // Patch to take care of the tempURI attribute as it's not supported by XmlSerializer

            if (!e.Message.Equals("The attribute 'http://www.w3.org/2001/XMLSchema-instance:SchemaLocation' does not match one of the four allowed attributes in the 'xsi' namespace.")) {
                this.m_IsValidFile = false;
                string message = "Validation Error: " + e.Message;
            }
        }

        /// <summary>
        /// Deserializes only when the last IsValidFile call returned true. Otherwise m_DataReport
        /// keeps its previous value, null on a fresh instance. Deserialization errors go to the
        /// caller, and the stream is closed in the finally block either way.
        /// </summary>
        public void LoadData() {
            if (this.m_IsValidFile) {

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataReport));

                StreamReader filereader = File.OpenText(this.m_FilePath);
                try {
                    this.m_DataReport = (DataReport)xmlSerializer.Deserialize(filereader);
                } finally {
                    filereader.Close();
                }
            }
        }

        /// <summary>
        /// Records each compound once, preferring the CAS number as key and falling back to the
        /// original number. A compound with neither number is dropped. Hashtable.Add throws on a
        /// repeated key, so two compounds with the same number, or a second call on the same
        /// instance, raise an exception.
        /// </summary>
        public void ProcessBasicComponentDetails() {

            if (this.m_DataReport != null) {
                Compound[] compounds = this.m_DataReport.Compound;
                // Assumes the report holds a Compound array; only the report itself is
                // null-checked.
                int length = compounds.Length;

                for (int i = 0; i < length; i++) {
                    // List layout is fixed: item 0 the common-name array, item 1 the molecular
                    // formula; MapComponentNameToTDMAlias reads item 0 as string[].
                    ArrayList compList = new ArrayList();
                    compList.Add(compounds[i].sCommonName);
                    compList.Add(compounds[i].sFormulaMolec);

                    CompoundRegNum compoundRegNum = compounds[i].RegNum;

                    if (compoundRegNum.nCASRNum != null) {
                        this.m_CASNCompMap.Add(compoundRegNum.nCASRNum,
                                               compList);
                    } else if (compoundRegNum.nOrgNum != null) {
                        this.m_OrgCompMap.Add(compoundRegNum.nOrgNum,
                                              compList);
                    }
                }
            }
        }

        /// <summary>
        /// Classifies each pure or mixture block by which parts are present and handles only phases
        /// that isLMSupportedPhaseId accepts. Fixed values win when a block has both kinds.
        /// Temperature-dependent handling needs both Variable and Equation. The reaction pass runs
        /// afterwards even when there is no pure or mixture data.
        /// </summary>
        public void ProcessComponentPropertyDetails() {

            if (this.m_DataReport != null && this.m_DataReport.PureOrMixtureData != null) {

                int purMixLength = this.m_DataReport.PureOrMixtureData.Length;

                for (int i = 0; i < purMixLength; i++) {

                    bool isFixedPropData = (this.m_DataReport.PureOrMixtureData[i].NumValues != null);
                    bool isTempDepPropData = (this.m_DataReport.PureOrMixtureData[i].Variable != null);
                    bool isEquationData = (this.m_DataReport.PureOrMixtureData[i].Equation != null);

                    // Assumes every block lists its components; a block without a Component array
                    // would throw here.
                    int numComp = this.m_DataReport.PureOrMixtureData[i].Component.Length;

                    string[] compRegNum;
                    // Returns one CAS flag per component and, through compRegNum, the matching
                    // registry numbers, so later setters know which map each component belongs to.
                    bool[] isCASNComp =
                        this.thermoMLUtil.isCASNComponent(
                        this.m_DataReport.PureOrMixtureData[i].Component,
                        numComp, out compRegNum);

                    bool isLMPhaseId = this.thermoMLUtil.isLMSupportedPhaseId(this.m_DataReport.PureOrMixtureData[i].PhaseID);

                    if (isLMPhaseId) {
                        if (isFixedPropData) {
                            this.ProcessFixedPropData(this.m_DataReport.PureOrMixtureData[i], numComp, compRegNum, isCASNComp);
                        } else if (isTempDepPropData && isEquationData) {
                            this.ProcessTempDepPropData(this.m_DataReport.PureOrMixtureData[i], numComp, compRegNum, isCASNComp);
                        }
                    }
                }
            }

            // Runs outside the null check, so reaction data is processed even when
            // PureOrMixtureData is absent; the method does its own null checks.
            this.ProcessReactionPropertyDetails();
        }
                        
        /// <summary>
        /// Looks up property descriptions for this block by property number. For each property
        /// value with a known number and non-null Items, it lets fixedPropUtil write into the CAS
        /// or original map. Any miscellaneous data that the setter returns is filed through
        /// ProcessMiscPropData.
        /// </summary>
        private void ProcessFixedPropData(PureOrMixtureData fixedPropData,
                                          int numComponents, string[] compRegNum,
                                          bool[] CASNComp) {

            Hashtable fixedPropDetails = this.fixedPropUtil.GetPropertyDetails(fixedPropData,
                                                                               this.thermoMLUtil);

            if (fixedPropData.NumValues != null) {

                for (int i = 0; i < fixedPropData.NumValues.Length; i++) {

                    if (fixedPropData.NumValues[i].PropertyValue != null) {

                        for (int j = 0; j < fixedPropData.NumValues[i].PropertyValue.Length; j++) {

                            string propNumber = fixedPropData.NumValues[i].PropertyValue[j].nPropNumber;

                            // Values whose property number has no description are skipped
                            // silently.
                            if (fixedPropDetails.ContainsKey(propNumber)) {

                                if (fixedPropData.NumValues[i].PropertyValue[j].Items != null) {

                                    object miscPropData;

                                    this.fixedPropUtil.SetPropertyData(this.m_CASNFixedPropDataMap,
                                                                       this.m_OrgFixedPropDataMap,
                                                                       (ThermoMLFixedProp)fixedPropDetails[propNumber],
                                                                       fixedPropData.NumValues[i].PropertyValue[j].Items,
                                                                       compRegNum, CASNComp,
                                                                       this.m_CASNCompTDMBasicDtlsMap, 
                                                                       this.m_OrgCompTDMBasicDtlsMap,
                                                                       out miscPropData);

                                    // miscPropData may be null or of another type;
                                    // ProcessMiscPropData ignores those cases.
                                    this.ProcessMiscPropData(miscPropData);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles equation data only for blocks that have an explicit temperature variable. Each
        /// equation must be either blank or tied to that variable with exactly one property. It
        /// must also be accepted by IsThermoMLEqnSupported before its parameters are stored.
        /// </summary>
        private void ProcessTempDepPropData(PureOrMixtureData tempDepPropData,
                                            int numComponents, string[] compRegNum,
                                            bool[] CASNComp) {

            // The equation catalogue is deserialized on first need and handed to the helper so
            // both use the same instance.
            if (this.m_ThermoMLEqnInfo == null) {
                ThermoMLEquationInfo.Deserialize(out this.m_ThermoMLEqnInfo);
                this.tempDepPropUtil.thermoMLEqnInfo = this.m_ThermoMLEqnInfo;
            }

            Hashtable tempDepPropDetails = this.tempDepPropUtil.GetPropertyDetails(tempDepPropData,
                                                                                   this.thermoMLUtil);

            if (tempDepPropData.Equation != null) {

                // Stays null when no explicit-temperature variable exists, and the whole equation
                // section is then skipped.
                string tempVarNumber = null;
                bool varTypeExplicitTemperature = false;

                // Get temperature variable number and check if there is Temperature variable only
                PureOrMixtureDataVariable[] variable = tempDepPropData.Variable;
                if (variable != null) {

                    for (int i = 0; i < variable.Length; i++) {

                        // The first variable of explicit temperature type wins; later temperature
                        // variables are ignored.
                        if (variable[i].VariableID.VariableType.Item is ConstraintVariableTypeETemperature) {
                            tempVarNumber = variable[i].nVarNumber;
                            varTypeExplicitTemperature = true;
                            break;
                        }
                    }
                }

                if (varTypeExplicitTemperature) {

                    Equation[] equation = tempDepPropData.Equation;

                    bool equationSupported;

                    // 10/31/2006: Corret Index Map to be used for data parsing
                    CorrIdxMap corrMap = null;

                    for (int i = 0; i < equation.Length; i++) {

                        // 10/30/2006: To arrive at this flag EqProperty[0] was checked if its not null.
                        // But this is getting rejected in the case when Equation present don't have
                        // Property Number (Ref Number 380 in pure.TML document)
                        equationSupported = (equation[i].EqVariable != null && equation[i].EqVariable.Length != 0) &&
                                        (equation[i].EqVariable[0].nVarNumber.Equals(tempVarNumber)) &&
                                        (equation[i].EqProperty != null && equation[i].EqProperty.Length == 1);

                        // Blank means neither variables nor properties are listed. Example:
                        // EqVariable ["3"] with tempVarNumber "3" and one EqProperty passes the
                        // structural check, as does a blank equation. Either must still pass
                        // IsThermoMLEqnSupported, which also sets corrMap.
                        bool isBlankEquation = (equation[i].EqVariable == null && equation[i].EqProperty == null);
                        // The && stops early, so when the structural test fails
                        // IsThermoMLEqnSupported is not called and corrMap keeps its last value.
                        equationSupported = (isBlankEquation || equationSupported) && this.thermoMLUtil.IsThermoMLEqnSupported(equation[i], this.m_ThermoMLEqnInfo, out corrMap);

                        if (equationSupported && tempDepPropDetails != null && tempDepPropDetails.Count > 0) {
                            string propNumber = null;

                            // A blank equation names no property, so it takes the first key
                            // yielded by the details table; with several descriptions, which one
                            // is taken depends on Hashtable enumeration order.
                            if (isBlankEquation) {
                                ArrayList keyCollection = new ArrayList(tempDepPropDetails.Keys);
                                propNumber = keyCollection[0].ToString();
                            }
                            else
                                propNumber = equation[i].EqProperty[0].nPropNumber;

                            if (tempDepPropDetails.ContainsKey(propNumber)) {

                                object miscPropData;

                                ThermoMLTempDepProp thermoMLTempDepProp = (ThermoMLTempDepProp)tempDepPropDetails[propNumber];

                                if (!isBlankEquation) {

                                    if (equation[i].EqProperty[0].sOtherPropUnit != null) {
                                        // Converts the file's property unit for this property
                                        // index. A result of 999999 leaves PROPUOMCODE as it was.
                                        long propertyCode = TdmUtils.getPropertyID(thermoMLTempDepProp.LMPROPINDEX,
                                                            equation[i].EqProperty[0].sOtherPropUnit);

                                        if (propertyCode != 999999)
                                            thermoMLTempDepProp.PROPUOMCODE = propertyCode;
                                    }

                                    if (equation[i].EqVariable[0].sOtherVarUnit != null) {

                                        // The unit letter is matched in any case, so "c" and "C"
                                        // both give code 11. Any letter other than C, R or F
                                        // leaves TEMPUOMCODE unchanged.
                                        switch (equation[i].EqVariable[0].sOtherVarUnit.ToUpper()) {
                                            case "C":
                                                thermoMLTempDepProp.TEMPUOMCODE = 11;
                                                break;

                                            case "R":
                                                thermoMLTempDepProp.TEMPUOMCODE = 12;
                                                break;

                                            case "F":
                                                thermoMLTempDepProp.TEMPUOMCODE = 13;
                                                break;
                                        }
                                    }
                                }

                                // The setter takes its extra inputs as an object array: the
                                // equation first, then the correlation index map from the support
                                // check.
                                object[] otherParams = { equation[i], corrMap };

                                this.tempDepPropUtil.SetPropertyData(this.m_CASNTempDepPropDataMap,
                                                                     this.m_OrgTempDepPropDataMap,
                                                                     thermoMLTempDepProp,
                                                                     otherParams, compRegNum, CASNComp, out miscPropData);

                                this.ProcessMiscPropData(miscPropData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks every reaction block, resolving participant registry numbers as for components.
        /// Only blocks with NumValues are processed; variable and equation data of reactions are
        /// not stored here.
        /// </summary>
        private void ProcessReactionPropertyDetails() {

            if (this.m_DataReport != null && this.m_DataReport.ReactionData != null) {

                int rxnDataLength = this.m_DataReport.ReactionData.Length;

                for (int i = 0; i < rxnDataLength; i++) {

                    bool isFixedPropData = (this.m_DataReport.ReactionData[i].NumValues != null);
                    bool isTempDepPropData = (this.m_DataReport.ReactionData[i].Variable != null);
                    bool isEquationData = (this.m_DataReport.ReactionData[i].Equation != null);

                    // Assumes each reaction block lists participants; a missing Participant array
                    // would throw.
                    int numComp = this.m_DataReport.ReactionData[i].Participant.Length;

                    string[] compRegNum;
                    bool[] isCASNComp =
                        this.thermoMLUtil.isCASNComponent(
                        this.m_DataReport.ReactionData[i].Participant,
                        numComp, out compRegNum);

                    if (isFixedPropData) {
                        this.ProcessReactionFixedPropData(this.m_DataReport.ReactionData[i], numComp, compRegNum, isCASNComp);
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as ProcessFixedPropData, but with the reaction helper and reaction maps. The
        /// participant array is also passed so the setter can relate values to each participant.
        /// </summary>
        private void ProcessReactionFixedPropData(ReactionData rxnFixedPropData,
                                          int numComponents, string[] compRegNum,
                                          bool[] CASNComp) {

            Hashtable fixedPropDetails = this.rxnFixedPropUtil.GetPropertyDetails(rxnFixedPropData,
                                                                               this.thermoMLUtil);

            if (rxnFixedPropData.NumValues != null) {

                for (int i = 0; i < rxnFixedPropData.NumValues.Length; i++) {

                    if (rxnFixedPropData.NumValues[i].PropertyValue != null) {

                        for (int j = 0; j < rxnFixedPropData.NumValues[i].PropertyValue.Length; j++) {

                            string propNumber = rxnFixedPropData.NumValues[i].PropertyValue[j].nPropNumber;

                            if (fixedPropDetails.ContainsKey(propNumber)) {

                                if (rxnFixedPropData.NumValues[i].PropertyValue[j].Items != null) {

                                    object miscPropData;

                                    this.rxnFixedPropUtil.SetPropertyData(this.m_CASNRxnFixedPropDataMap, this.m_OrgRxnFixedPropDataMap,
                                                                       (ThermoMLReactionFixedProp)fixedPropDetails[propNumber],
                                                                       rxnFixedPropData.NumValues[i].PropertyValue[j].Items,
                                                                       compRegNum, CASNComp,
                                                                       rxnFixedPropData.Participant, out miscPropData);

                                    this.ProcessMiscPropData(miscPropData);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds a TDM component for every ThermoML compound, original-number map first, then CAS
        /// map. It searches databanks of the primary library and then currLibNode, and in each
        /// databank tries FULLNAME before ALIAS. The first hit stops the search and is stored in
        /// the matching basic-details map. Temporary component files built for the non-primary
        /// library are deleted at the end.
        /// </summary>
        public void MapComponentNameToTDMAlias(LibraryNode currLibNode, string dbName) {

            ArrayList componentNameList = new ArrayList();
            int libCount, dbCount, compCount, libIndex;
            string matchingDBName, cmpFilePath;

            bool aliasMatchFound = false;

            string tempPath = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH;

            LMDataAccess lmDataAccess = null;
            LibraryNode[] allLibs = LibraryInfo.GetInstance().GetAllLibraries();

            LibraryNode primaryLib = null;
            // The first library flagged Primary is used; later primaries are ignored.
            for (int i = 0; i < allLibs.Length; i++)
            {
                if (allLibs[i].Primary)
                {
                    primaryLib = allLibs[i];
                    break;
                }
            }

            // Creating the Map of MapDetail arrays that will be used for searching
            // the component in
            Hashtable[] compMaps = { this.m_OrgCompMap, this.m_CASNCompMap };
            // Order sets search priority: primary library first, current library second.
            LibraryNode[] libNodes = { primaryLib, currLibNode };
            matchingDBName = "";

            //Book keeping of the db files created;
            ArrayList deleteFile = new ArrayList();
            // One FileAccess is used both to test for existing component files and to check files
            // before deletion.
            FileAccess fileAccess = new FileAccess();
            // The ThermoML Comp detail should be matched only in libNodes
            // Don't search in libraries linked to libNodes
            // eg. DIPPR, VaporPressure(Secondary libraries linked to primary DIPPR)

            // Copy all the component details not present in CMP file
            // Components with Matching alias should be hashed along with the fileName

            for (int i = 0; i < compMaps.Length; i++) {

                if (compMaps[i] != null) {

                    IDictionaryEnumerator compMapItems = compMaps[i].GetEnumerator();

                    while (compMapItems.MoveNext()) {

                        // Reset per compound so a match for one compound does not stop the search
                        // for the next.
                        aliasMatchFound = false;
                        libIndex = -1;

                        // Match the alias (only in CAS-Component Map)
                        // RegisteryNumber is Matched to Untitled reference component
                        bool regNumberAliasMatch = false;
                        bool untitiledForRegNumber = false;
                        string tdmAliasForRegNumber = null;

                        // Only CAS keys get the registry lookup. The key is parsed as an int,
                        // formatted as a CAS string and looked up in the primary library. That
                        // yields an alias and a flag that decide which library is searched.
                        if (i == 1) {

                            // Opens the primary library so its instance can answer the CAS lookup;
                            // if opening fails, lmDataAccess keeps whatever instance it held
                            // before.
                            if (LMDataAccess.tryOpenLibFile(libNodes[0].Path,
                                                                   libNodes[0].Password,
                                                                   libNodes[0].UserAccess, 0))
                                lmDataAccess = LMDataAccess._instance;

                            int regNum;
                            if (Int32.TryParse(compMapItems.Key.ToString(), out regNum)) {

                                string casRegNumber = CASNo.getCASString(regNum);

                                // "Invalid Number" is the text getCASString returns for a number
                                // it cannot format; such keys skip the lookup.
                                if (!casRegNumber.Equals("Invalid Number") && lmDataAccess != null) {
                                    int genId;
                                    regNumberAliasMatch = lmDataAccess.GetCompIdAliasFromCasn(casRegNumber, out genId, out untitiledForRegNumber, out tdmAliasForRegNumber);
                                }
                            }
                        }

                        // Values built in ProcessBasicComponentDetails are ArrayLists; anything
                        // else is skipped.
                        ArrayList compMapValue = compMapItems.Value as ArrayList;
                        if (compMapValue != null && !aliasMatchFound) {

                            string[] componentName = (string[])compMapValue[0];
                            string formulaMolecular = (string)compMapValue[1];

                            string filePath = null;
                            string[] dbNames;

                            for (libCount = 0;
                                 libCount < libNodes.Length && !aliasMatchFound;
                                 libCount++) {

                                // With a CAS match, exactly one library is searched. If the
                                // untitled flag is set, the primary is skipped and only
                                // currLibNode is used. Otherwise currLibNode is skipped and only
                                // the primary is used.
                                if (regNumberAliasMatch) {
                                    if (untitiledForRegNumber){
                                        if (libCount == 0)
                                            continue;
                                    }
                                    else{
                                        if (libCount == 1)
                                            continue;
                                    }
                                }

                                // A library that cannot be opened is skipped and the search moves
                                // on to the next one.
                                if (LMDataAccess.tryOpenLibFile(libNodes[libCount].Path,
                                                                   libNodes[libCount].Password,
                                                                   libNodes[libCount].UserAccess, 0))
                                    lmDataAccess = LMDataAccess._instance;
                                else
                                    continue;

                                dbNames = lmDataAccess.getDataBanks("PURECOMP", libNodes[libCount].Path, libNodes[libCount].Path, 0);

                                // 07/10/2007 - Moving to the front using the DOE Code
                                if (!libNodes[libCount].Primary) {

                                    /*Until a code simplification for LOOP is figured out this code 
                                     Has to be used to bring the proper data bank to the first*/
                                    if (dbNames.Length > 0) {
                                        // For a non-primary library the requested databank is
                                        // moved to the front by swapping. Example: banks {A, B, X}
                                        // with dbName "x" find index 2 and become {"x", B, A}. The
                                        // front entry takes dbName's own spelling.
                                        string firstDBName = dbNames[0];

                                        int targetElementIndex = -1;

                                        for (int l = 0; l < dbNames.Length; l++) {

                                            if (dbNames[l].ToUpper().Trim().Equals(dbName.ToUpper().Trim())) {
                                                targetElementIndex = l;
                                                // Setting the index to the length ends the loop, so
                                                // the first matching bank is used.
                                                l = dbNames.Length;
                                            }
                                        }

                                        if (targetElementIndex > -1) {
                                            dbNames[0] = dbName;
                                            dbNames[targetElementIndex] = firstDBName;
                                        }
                                    }
                                }

                                for (dbCount = 0;
                                     dbCount < dbNames.Length && !aliasMatchFound;
                                     dbCount++)
                                {

                                    // File path created with "." separater will be removed 
                                    // when saving the database , insert comp, synchronize misc
                                    cmpFilePath = tempPath + "\\" + libNodes[libCount].LibName + "_" + dbNames[dbCount] + ".cmp";

                                    // Check this for the CAS Number alias Search
                                    if (!fileAccess.getInstance().FileExists(cmpFilePath) && lmDataAccess != null) {
                                        // A component file is built only when it is not already in
                                        // the temp folder, so files for the primary library are
                                        // reused across compounds and calls.
                                        lmDataAccess.CreateCMPFile(libNodes[libCount].Path, "",
                                                                   libNodes[libCount].Primary,
                                                                   dbNames[dbCount], cmpFilePath);

                                        // Only files built for a non-primary library are queued
                                        // for deletion; primary-library files stay in the temp
                                        // folder.
                                        if (!libNodes[libCount].Primary) 
                                            deleteFile.Add(cmpFilePath);
                                    }

                                    // The name list is rebuilt for every databank because the CAS
                                    // alias may be inserted below.
                                    componentNameList.Clear();
                                    componentNameList.AddRange(componentName);

                                    // To take care of the scenario when there is a match in both DB and non DB component
                                    // If the match is found in the non db component it will have an higher priority
                                    if (regNumberAliasMatch) {
                                        if (componentNameList.Count > 0)
                                            componentNameList.Insert(0, tdmAliasForRegNumber);
                                        else
                                            componentNameList.Add(tdmAliasForRegNumber);
                                    }

                                    // The returned value is the matched component's alias, not a
                                    // path. Any non-blank result counts as a match and is later
                                    // used as the component identifier.
                                    filePath = lmDataAccess.GetAliasNameFromCMP(cmpFilePath, "FULLNAME", componentNameList);
                                    aliasMatchFound = (filePath != null && filePath.Trim().Length != 0);

                                    if (!aliasMatchFound) {
                                        filePath = lmDataAccess.GetAliasNameFromCMP(cmpFilePath, "ALIAS", componentNameList);
                                        aliasMatchFound = (filePath != null && filePath.Trim().Length != 0);
                                    }

                                    if (aliasMatchFound) {
                                        // Remembers where the match came from; both values are
                                        // read after the loops to fetch the component's data.
                                        matchingDBName = dbNames[dbCount];
                                        libIndex = libCount;
                                    }
                                }
                            }

                            // lmDataAccess still points at the library where the match was found,
                            // because every loop stops as soon as aliasMatchFound is set.
                            if (aliasMatchFound) {

                                object compData;

                                lmDataAccess.getPureComponentData(matchingDBName, "PURECOMP", 0, filePath, out compData);
                                double[] purePropDataArr = lmDataAccess.GetAllPropertyData();

                                // Item order is relied on by users of the basic-details maps:
                                // alias, component data, library node, databank name, property
                                // array.
                                ArrayList compMapDetail = new ArrayList();
                                compMapDetail.Add(filePath);
                                compMapDetail.Add(compData);
                                compMapDetail.Add(libNodes[libIndex]);
                                compMapDetail.Add(matchingDBName);
                                compMapDetail.Add(purePropDataArr);

                                // Keys are stored as strings. Hashtable.Add throws if a key is
                                // already present, so this runs once per instance for each
                                // compound.
                                if (i == 0)
                                    this.m_OrgCompTDMBasicDtlsMap.Add(compMapItems.Key.ToString(), compMapDetail);
                                else
                                    this.m_CASNCompTDMBasicDtlsMap.Add(compMapItems.Key.ToString(), compMapDetail);
                            }
                        }
                    }
                }
            }            
           
            // Cleans up only the files queued above, after all compounds have been matched.
            foreach (string filepath in deleteFile) {
                if (fileAccess.FileExists(filepath))
                    File.Delete(filepath);
            }
        }

        /// <summary>
        /// Hands out the live tables rather than copies, so changes the caller makes are seen by
        /// this instance.
        /// </summary>
        public void GetCompDetails(out Hashtable CASNCompMap,
                                   out Hashtable CASNCompTDMBasicDtlsMap,
                                   out Hashtable OrgCompMap,
                                   out Hashtable OrgCompTDMBasicDtlsMap) {

            CASNCompMap = this.m_CASNCompMap;
            CASNCompTDMBasicDtlsMap = this.m_CASNCompTDMBasicDtlsMap;

            OrgCompMap = this.m_OrgCompMap;
            OrgCompTDMBasicDtlsMap = this.m_OrgCompTDMBasicDtlsMap;
        }

        /// <summary>
        /// Returns the same live component tables as GetCompDetails, without the TDM basic details.
        /// </summary>
        public void GetThermoMLCompDetails(out Hashtable CASNCompMap,
                                           out Hashtable OrgCompMap) {

            CASNCompMap = this.m_CASNCompMap;
            OrgCompMap = this.m_OrgCompMap;
        }

        /// <summary>
        /// Returns the live fixed and temperature-dependent tables as filled by the Process
        /// methods.
        /// </summary>
        public void GetFixedTempDepPropDetails(out Hashtable CASNFixedPropDataMap,
                                               out Hashtable OrgFixedPropDataMap,
                                               out Hashtable CASNTempDepPropDataMap,
                                               out Hashtable OrgTempDepPropDataMap) {

            CASNFixedPropDataMap = this.m_CASNFixedPropDataMap;
            OrgFixedPropDataMap = this.m_OrgFixedPropDataMap;

            CASNTempDepPropDataMap = this.m_CASNTempDepPropDataMap;
            OrgTempDepPropDataMap = this.m_OrgTempDepPropDataMap;
        }

        /// <summary>
        /// Returns the live miscellaneous tables as filled by ProcessMiscPropData.
        /// </summary>
        public void GetMiscPropDetails(out Hashtable CASNMiscPropDataMap,
                                       out Hashtable OrgMiscPropDataMap) {

            CASNMiscPropDataMap = this.m_CASNMiscPropDataMap;
            OrgMiscPropDataMap = this.m_OrgMiscPropDataMap;
        }

        /// <summary>
        /// Writes collected data for each compound that has a TDM alias into the temp-folder copy
        /// of the library. Fixed properties go first, then temperature-dependent data, then
        /// miscellaneous data. Original-number maps are handled before CAS maps. The result is true
        /// only if at least one component was modified, or true when the library could not be
        /// opened without an exception.
        /// </summary>
        public bool SaveComponentDetails(LibraryNode libNode, string databank, 
                                         Hashtable OrgCompTDMAliasMap, Hashtable CASNCompTDMAliasMap) {

            bool statusFlag = true;

            // Index 0 always means original-number data and index 1 CAS data across all four
            // arrays, so the loop pairs each data map with its own alias map.
            Hashtable[] compPropMaps = { this.m_OrgFixedPropDataMap, this.m_CASNFixedPropDataMap };
            Hashtable[] tempDepPropMaps = { this.m_OrgTempDepPropDataMap, this.m_CASNTempDepPropDataMap };
            Hashtable[] miscPropMaps = { this.m_OrgMiscPropDataMap, this.m_CASNMiscPropDataMap };

            Hashtable[] compAliasMaps = { OrgCompTDMAliasMap, CASNCompTDMAliasMap };

            string compKey, alias;
            int len = 2;

            object output;

            double[] existingPropertyData;
            Hashtable prpCorrNoPropDataMap, corrCompDataMap;
            ArrayList compDataArray, miscPropDataCollection;

            int compDataArrayStrIdx;
            TempDepCompData compDataArrayStrElem;

            double[] miscPropData;

            IDictionaryEnumerator compPropendEnum, tempDepProp, corrNoProp, miscProp;
            // Only the file name of libNode.Path is used; the library written is the file with
            // that name in the TDM temp folder.
            FileInfo thermoMLTmpFile = new FileInfo(libNode.Path);

            string thermmoMLTmpFilePath = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH + "\\" +
                                          thermoMLTmpFile.Name;

            LMDataAccess lmDataAccess = null;

            try
            {
                if (LMDataAccess.tryOpenLibFile(thermmoMLTmpFilePath, 
                                                libNode.Password, libNode.UserAccess, 1))
                    lmDataAccess = LMDataAccess._instance; 
            }
            catch (Exception e)
            {
                // An exception while opening ends the save at once with false; nothing has been
                // written yet.
                System.Console.WriteLine(e.StackTrace);
                statusFlag = false;
                return statusFlag;
            }

            if (lmDataAccess != null) {

                // Shared by all three passes, so IsCompAdditionValid sees components handled
                // earlier in this call.
                ArrayList modifiedComp = new ArrayList();
                ArrayList duplicateComp = new ArrayList();

                TdmUtils myTdmUtils = new TdmUtils(); 


                for (int i = 0; i < len; i++) {

                    /* Update Fixed Properties */
                    compPropendEnum = compPropMaps[i].GetEnumerator();
                    while (compPropendEnum.MoveNext()) {

                        compKey = compPropendEnum.Key.ToString();

                        // Compounds the caller gave no alias for are skipped; the alias map's
                        // value is used as the TDM component name.
                        if (compAliasMaps[i].Contains(compKey)) {

                            alias = compAliasMaps[i][compKey].ToString();

                            if(!myTdmUtils.IsCompAdditionValid(libNode, databank, alias, allExistingAliases, modifiedComp, duplicateComp))
                                continue;

                            // Overlays the stored values on the library's current values. Example:
                            // with 3 stored values and 50 library values, entries 0 to 2 are
                            // replaced and 3 to 49 keep their library values.
                            existingPropertyData = (double[])compPropendEnum.Value;

                            string databankResource = "PURECOMP";
                            int sensData = 1;

                            lmDataAccess.getPureComponentData(databank, databankResource, sensData, alias,
                                                              out output);
                            double[] purePropData = lmDataAccess.GetAllPropertyData();

                            for (int nIndex = 0; nIndex < existingPropertyData.Length; nIndex++)
                            {
                                purePropData[nIndex] = existingPropertyData[nIndex];
                            }

                            sensData = 13;

                            lmDataAccess.setPureCompData(thermmoMLTmpFilePath, databank,
                                                         databankResource, sensData, alias,
                                                         purePropData);

                            // After fixed properties are written, temperature-dependent data slots
                            // 0 to 12 are cleared for this component, before the next pass writes
                            // new equation data.
                            for (int k = 0; k < 13; k++) {
                                compDataArrayStrIdx = k;

                                lmDataAccess.clearTempDepData(thermmoMLTmpFilePath,
                                                              databank,
                                                              databankResource,
                                                              sensData, alias,
                                                              compDataArrayStrIdx);
                            }
                        }
                    }

                    /* Update Temperature Dependent Properties */
                    tempDepProp = tempDepPropMaps[i].GetEnumerator();
                    while (tempDepProp.MoveNext()) {

                        compKey = tempDepProp.Key.ToString();

                        if (compAliasMaps[i].Contains(compKey)) {

                            alias = compAliasMaps[i][compKey].ToString();

                            if(!myTdmUtils.IsCompAdditionValid(libNode, databank, alias, allExistingAliases, modifiedComp, duplicateComp))
                                continue;

                            // Inner table keys are int data indexes used directly as the slot to
                            // write.
                            prpCorrNoPropDataMap = (Hashtable)tempDepProp.Value;

                            corrNoProp = prpCorrNoPropDataMap.GetEnumerator();
                            while (corrNoProp.MoveNext()) {

                                compDataArray = (ArrayList)corrNoProp.Value;

                                if (compDataArray != null && compDataArray.Count > 0) {
                                    // Only the first TempDepCompData of the first list under each
                                    // index is written; further entries are ignored.
                                    compDataArrayStrElem = (TempDepCompData)((ArrayList)compDataArray[0])[0];
                                    compDataArrayStrIdx = (int)corrNoProp.Key;

                                    string databankResource = "PURECOMP";
                                    int sensData = 8;

                                    lmDataAccess.setPureCompData(thermmoMLTmpFilePath, databank,
                                                                 databankResource, sensData, alias,
                                                                 compDataArrayStrElem, compDataArrayStrIdx);
                                }
                            }

                        }

                    }

                    /* Update Misc Properties */
                    miscProp = miscPropMaps[i].GetEnumerator();
                    while (miscProp.MoveNext()) {

                        compKey = miscProp.Key.ToString();

                        if (compAliasMaps[i].Contains(compKey)) {

                            alias = compAliasMaps[i][compKey].ToString();

                            if(!myTdmUtils.IsCompAdditionValid(libNode, databank, alias, allExistingAliases, modifiedComp, duplicateComp))
                                continue;

                            // Each inner key is a CorrIdxMap and each value a list of double[];
                            // only the first array is written.
                            corrCompDataMap = (Hashtable)miscProp.Value;

                            corrNoProp = corrCompDataMap.GetEnumerator();
                            while (corrNoProp.MoveNext()) {

                                miscPropDataCollection = (ArrayList)corrNoProp.Value;

                                if (miscPropDataCollection != null && miscPropDataCollection.Count > 0) {
                                    miscPropData = (double[])miscPropDataCollection[0];
                                    CorrIdxMap corrIdxMap = (CorrIdxMap)corrNoProp.Key;

                                    int sensibleData;
                                    string databankResource;

                                    // GetBankData picks the databank resource, the value to write
                                    // and its data code; a false result skips this entry.
                                    if (this.miscPropUtil.GetBankData(corrIdxMap, miscPropData,
                                                                      out databankResource, out output,
                                                                      out sensibleData)) {

                                        // The databank is looked up in that resource ignoring case
                                        // and added only when missing, so the write has a target.
                                        string[] existingDatabanks = lmDataAccess.getDataBanks(databankResource,
                                                                                                          thermmoMLTmpFilePath,
                                                                                                          thermmoMLTmpFilePath, 1);
                                        bool requireDataBankCreation = true;
                                        foreach (string dbankName in existingDatabanks)
                                        {
                                            if (dbankName.ToUpper().Equals(databank.ToUpper()))
                                            {
                                                requireDataBankCreation = false;
                                                break;
                                            }
                                        }

                                        if (requireDataBankCreation)
                                            lmDataAccess.AddBank(databank, databankResource);
                                        
                                        // 11/28/2006: Bug Fixed for setting pure component data in Temp Search mode.
                                        lmDataAccess.setPureCompData(thermmoMLTmpFilePath, databank, databankResource,
                                                                     sensibleData, alias, output);
                                    }
                                }
                            }
                        }
                    }
                }

                // Releases the library after all passes, so every write above uses the same open
                // instance.
                lmDataAccess.releaseLib();
                
                statusFlag = modifiedComp.Count > 0;
            }
            return statusFlag;
        }

        /// <summary>
        /// Works out the target library and databank name for an import and makes sure both exist.
        /// From a non-database node it uses or creates a ThermoML library; from a database library
        /// node it uses that node. It returns true only in the non-database case when the library
        /// opened; every failure returns false.
        /// </summary>
        public bool GetThermoMLLibraryDetails(string fName,
                                              LibraryNode currentLibNode, bool isDBSelected, out bool isThermoMLFileRegistered,
                                              out string DBName, out LibraryNode thermoMLLibNode) {

            isThermoMLFileRegistered = false;
            
            DBName = null;            
            thermoMLLibNode = null; 
           
            LMDataAccess lmDataAccess = null;

            string thermoMLFile;
            // A node is treated as a database library only for the type values 13 or 313 and when
            // it is not a DIPPR file; a null node never is.
            bool isDBLibNode = (currentLibNode != null) ? ((currentLibNode.Type == 13 || currentLibNode.Type == 313) && !currentLibNode.IsDipprFile) : false;
            // When both a database library node and a database are selected, no new databank is
            // added below.
            bool canCreateCMPFile = !(isDBLibNode && isDBSelected);

            try {

                // Get the DB Name from the XML File name
                int lastIndexOffset = fName.LastIndexOf("\\");
                int lastIndexOfDot = fName.LastIndexOf(".");
                DBName = fName.Substring(lastIndexOffset + 1, lastIndexOfDot - lastIndexOffset - 1);                

                // A wildcard in the file name gives the fixed name "DB" instead.
                if (DBName.Contains("*"))
                    DBName = "DB";

                if (!isDBLibNode) {

                    // The operation entered from the Library Option Menu

                    // Attempt done to Create the ThermoML Database in the same directory as that of the *.xml file!
                    FileInfo thermoMLFileInfo = null;

                    // If the file name is not a valid path, the fixed default path below is kept.
                    try {
                        thermoMLFileInfo = new FileInfo(fName);
                    } catch (Exception) { }

                    thermoMLFile = "D:\\ThermoML.lb1";
                    if (thermoMLFileInfo != null)
                        thermoMLFile = thermoMLFileInfo.DirectoryName + "\\ThermoML.lb1";

                    LibraryNode[] allLibs = LibraryInfo.GetInstance().GetAllLibraries();
                    LibraryNode thermomlNode = null;

                    // Check whether library called "ThermoML" is already registered
                    foreach (LibraryNode libNode in allLibs)
                    {
                        // Registration is found by library name ignoring case; the registered
                        // library's own path then replaces the one next to the XML file.
                        if (libNode.LibName.ToUpper().Equals("THERMOML"))
                        {
                            isThermoMLFileRegistered = true;
                            thermoMLFile = libNode.Path;
                            thermomlNode = libNode;
                            break;
                        }
                    }

                    // Check whether ThermoML.lb1 exist or not
                    FileAccess fileAccess = new FileAccess();
                    // A library file is created only when it is missing and not registered; a
                    // registered but missing file is left alone and opening it then fails.
                    if (!fileAccess.FileExists(thermoMLFile))
                    {
                        // Create ThermoML.lb1 if it doesn't exist and
                        // Register the new lb1 file only if it is not already registered!
                        if (!isThermoMLFileRegistered)
                            LMDataAccess.createNewLib(thermoMLFile);
                    }

                    // open it for reading and writing if thermoML.lb1 is registered library 
                    if (isThermoMLFileRegistered)
                    {
                        // Opened with the registered node's password and access; the returned node
                        // carries path and credentials but no library name.
                        if(LMDataAccess.tryOpenLibFile(thermoMLFile,
                                                           thermomlNode.Password,
                                                           thermomlNode.UserAccess, 1))
                        {
                        lmDataAccess = LMDataAccess._instance;
                        
                        thermoMLLibNode = new LibraryNode();
                        thermoMLLibNode.Path = thermoMLFile;
                        thermoMLLibNode.Password = thermomlNode.Password;
                        thermoMLLibNode.UserAccess = thermomlNode.UserAccess;
                        }
                    }
                    else
                    {
                        // An unregistered library is opened by path without credentials, and the
                        // instance is fetched again before it is used.
                        lmDataAccess = LMDataAccess.instance(thermoMLFile, 1);
                        lmDataAccess = LMDataAccess.instance();
                        thermoMLLibNode = new LibraryNode();
                        thermoMLLibNode.Path = thermoMLFile;
                    }

                } else {

                    // The operation was entered from a database!
                    thermoMLLibNode = currentLibNode;

                    // The path of the current node is a library file, so it can be opened
                    // directly.
                    thermoMLFile = currentLibNode.Path;

                    // LMDataAccess needs Library Access and not Database and hence "*.lb1"
                    if (LMDataAccess.tryOpenLibFile(thermoMLFile,
                                                    thermoMLLibNode.Password,
                                                    thermoMLLibNode.UserAccess, 1))
                        lmDataAccess = LMDataAccess._instance;
                }

                if (lmDataAccess != null) {


                    // Bank names are read before the new name is normalized, so the membership
                    // test below is against the library's existing names.
                    string[] existingDBNames = lmDataAccess.getDataBanks("PURECOMP", thermoMLFile, thermoMLFile, 1);
                    ArrayList existingDBList = new ArrayList(existingDBNames);

                    // The name is cut to at most 8 characters and then upper-cased; the Contains
                    // test that follows is case-sensitive.
                    if (DBName.Length > 8)
                        DBName = DBName.Substring(0, 8);

                    DBName = DBName.ToUpper();

                    // If database is not present in the Library then create appropriate database!
                    if (!existingDBList.Contains(DBName)) {

                        // 12/15/2006 Allow to add datatbank if and only if Databank count is less than 46 since LMWrapper can't
                        // Store databank with at most 46 databanks
                        if (existingDBList.Count <= 46 && canCreateCMPFile)
                            lmDataAccess.AddBank(DBName, "PURECOMP");

                    }
                    
                    // The library is released before returning, so callers must reopen it
                    // themselves.
                    lmDataAccess.releaseLib();

                    // Bug fix 997
                    if (existingDBList.Count > 46)
                        DBName = existingDBList[0].ToString();

                    // From a database node this returns false even on success, with DBName and
                    // thermoMLLibNode still set.
                    return !isDBLibNode;
                } else {
                    return false;
                }

            } catch (Exception e) {
                // Any exception returns false; DBName and thermoMLLibNode may already hold partial
                // values.
                System.Console.WriteLine(e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Files one miscellaneous value into three-level storage: CAS or original map, then
        /// component key, then correlation info, ending in a list that collects each PROPDATA in
        /// arrival order. Null input or any object that is not ThermoMLMiscProp is ignored.
        /// </summary>
        private void ProcessMiscPropData(object miscPropData) {

            if (miscPropData != null) {

                if (miscPropData is ThermoMLMiscProp) {
                    ThermoMLMiscProp thermoMLMiscProp = miscPropData as ThermoMLMiscProp;

                    Hashtable compPropMap;
                    if (thermoMLMiscProp.ISCASNCOMP)
                        compPropMap = this.m_CASNMiscPropDataMap;
                    else
                        compPropMap = this.m_OrgMiscPropDataMap;

                    Hashtable corrCompDataMap;
                    if (compPropMap.ContainsKey(thermoMLMiscProp.COMPKEY))
                        corrCompDataMap = (Hashtable)compPropMap[thermoMLMiscProp.COMPKEY];
                    else
                        corrCompDataMap = new Hashtable();


                    ArrayList compDataPres;
                    if (corrCompDataMap.ContainsKey(thermoMLMiscProp.CORREQNINFO))
                        compDataPres = (ArrayList)corrCompDataMap[thermoMLMiscProp.CORREQNINFO];
                    else
                        compDataPres = new ArrayList();

                    compDataPres.Add(thermoMLMiscProp.PROPDATA);

                    // The inner tables are written back so that newly created ones get stored; for
                    // existing ones this just reassigns the same reference.
                    corrCompDataMap[thermoMLMiscProp.CORREQNINFO] = compDataPres;

                    compPropMap[thermoMLMiscProp.COMPKEY] = corrCompDataMap;
                }
            }
        }

        /// <summary>
        /// Passes the miscellaneous and fixed maps as parallel arrays, original first and CAS
        /// second, so the helper can pair each compound's fixed values with its miscellaneous data.
        /// </summary>
        public void SynchronizeMiscData() {

            Hashtable[] miscPropMaps = { this.m_OrgMiscPropDataMap, this.m_CASNMiscPropDataMap };
            Hashtable[] compPropMaps = { this.m_OrgFixedPropDataMap, this.m_CASNFixedPropDataMap };

            this.miscPropUtil.SynchronizeFixedPropInMiscData(miscPropMaps, compPropMaps);
        }

        /// <summary>
        /// Hands every component, fixed, temperature-dependent and reaction map to the enthalpy
        /// translation. The TDM basic-detail maps therefore need to be filled first if the
        /// translation relies on matched components.
        /// </summary>
        public void HandleTempDepDataTransformation() {            

             this.tempDepPropUtil.HandleEnthalpyTranslation(this.m_CASNCompTDMBasicDtlsMap,
                                                             this.m_OrgCompTDMBasicDtlsMap,
                                                             this.m_CASNFixedPropDataMap,
                                                             this.m_OrgFixedPropDataMap, 
                                                             this.m_CASNTempDepPropDataMap,
                                                             this.m_OrgTempDepPropDataMap,
                                                             this.m_CASNRxnFixedPropDataMap, 
                                                             this.m_OrgRxnFixedPropDataMap);
        }
    }
}
