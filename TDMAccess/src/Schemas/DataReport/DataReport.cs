namespace TDMAccess {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class DataReport {
        
        private DataReportVersion versionField;
        
        private CitationType citationField;
        
        private Compound[] compoundField;
        
        private PureOrMixtureData[] pureOrMixtureDataField;
        
        private ReactionData[] reactionDataField;
        
        public DataReportVersion Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public CitationType Citation {
            get {
                return this.citationField;
            }
            set {
                this.citationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Compound")]
        public Compound[] Compound {
            get {
                return this.compoundField;
            }
            set {
                this.compoundField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PureOrMixtureData")]
        public PureOrMixtureData[] PureOrMixtureData {
            get {
                return this.pureOrMixtureDataField;
            }
            set {
                this.pureOrMixtureDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ReactionData")]
        public ReactionData[] ReactionData {
            get {
                return this.reactionDataField;
            }
            set {
                this.reactionDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class DataReportVersion {
        
        private string nVersionMajorField;
        
        private string nVersionMinorField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nVersionMajor {
            get {
                return this.nVersionMajorField;
            }
            set {
                this.nVersionMajorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nVersionMinor {
            get {
                return this.nVersionMinorField;
            }
            set {
                this.nVersionMinorField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AsymUncertType {
        
        private float nPositiveValueField;

        private bool nPositiveValueFieldSpecified;

        private float nNegativeValueField;

        private bool nNegativeValueFieldSpecified;

        public float nPositiveValue {
            get {
                return this.nPositiveValueField;
            }
            set {
                this.nPositiveValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nPositiveValueSpecified {
            get {
                return this.nPositiveValueFieldSpecified;
            }
            set {
                this.nPositiveValueFieldSpecified = value;
            }
        }

        public float nNegativeValue {
            get {
                return this.nNegativeValueField;
            }
            set {
                this.nNegativeValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nNegativeValueSpecified {
            get {
                return this.nNegativeValueFieldSpecified;
            }
            set {
                this.nNegativeValueFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PropVarUncertaintyType {
        
        private string nUncertAssessNumField;
        
        private string sUncertEvaluatorField;
        
        private string sUncertEvalMethodField;
        
        private float nCoverageFactorField;

        private bool nCoverageFactorFieldSpecified;

        private float nUncertLevOfConfidField;

        private bool nUncertLevOfConfidFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nUncertAssessNum {
            get {
                return this.nUncertAssessNumField;
            }
            set {
                this.nUncertAssessNumField = value;
            }
        }
        
        public string sUncertEvaluator {
            get {
                return this.sUncertEvaluatorField;
            }
            set {
                this.sUncertEvaluatorField = value;
            }
        }
        
        public string sUncertEvalMethod {
            get {
                return this.sUncertEvalMethodField;
            }
            set {
                this.sUncertEvalMethodField = value;
            }
        }
        
        public float nCoverageFactor {
            get {
                return this.nCoverageFactorField;
            }
            set {
                this.nCoverageFactorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nCoverageFactorSpecified {
            get {
                return this.nCoverageFactorFieldSpecified;
            }
            set {
                this.nCoverageFactorFieldSpecified = value;
            }
        }

        public float nUncertLevOfConfid {
            get {
                return this.nUncertLevOfConfidField;
            }
            set {
                this.nUncertLevOfConfidField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nUncertLevOfConfidSpecified {
            get {
                return this.nUncertLevOfConfidFieldSpecified;
            }
            set {
                this.nUncertLevOfConfidFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ConstrUncertaintyType {
        
        private string sUncertEvaluatorField;
        
        private string sUncertEvalMethodField;
        
        private float nStdUncertValueField;

        private bool nStdUncertValueFieldSpecified;

        private float nCoverageFactorField;

        private bool nCoverageFactorFieldSpecified;

        private float nExpandUncertValueField;

        private bool nExpandUncertValueFieldSpecified;

        private float nUncertLevOfConfidField;

        private bool nUncertLevOfConfidFieldSpecified;

        public string sUncertEvaluator {
            get {
                return this.sUncertEvaluatorField;
            }
            set {
                this.sUncertEvaluatorField = value;
            }
        }
        
        public string sUncertEvalMethod {
            get {
                return this.sUncertEvalMethodField;
            }
            set {
                this.sUncertEvalMethodField = value;
            }
        }
        
        public float nStdUncertValue {
            get {
                return this.nStdUncertValueField;
            }
            set {
                this.nStdUncertValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nStdUncertValueSpecified {
            get {
                return this.nStdUncertValueFieldSpecified;
            }
            set {
                this.nStdUncertValueFieldSpecified = value;
            }
        }

        public float nCoverageFactor {
            get {
                return this.nCoverageFactorField;
            }
            set {
                this.nCoverageFactorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nCoverageFactorSpecified {
            get {
                return this.nCoverageFactorFieldSpecified;
            }
            set {
                this.nCoverageFactorFieldSpecified = value;
            }
        }

        public float nExpandUncertValue {
            get {
                return this.nExpandUncertValueField;
            }
            set {
                this.nExpandUncertValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nExpandUncertValueSpecified {
            get {
                return this.nExpandUncertValueFieldSpecified;
            }
            set {
                this.nExpandUncertValueFieldSpecified = value;
            }
        }

        public float nUncertLevOfConfid {
            get {
                return this.nUncertLevOfConfidField;
            }
            set {
                this.nUncertLevOfConfidField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nUncertLevOfConfidSpecified {
            get {
                return this.nUncertLevOfConfidFieldSpecified;
            }
            set {
                this.nUncertLevOfConfidFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PropVarRepeatabilityType {
        
        private string sRepeatEvaluatorField;
        
        private PropVarRepeatabilityTypeERepeatMethod eRepeatMethodField;
        
        private string sRepeatMethodField;
        
        public string sRepeatEvaluator {
            get {
                return this.sRepeatEvaluatorField;
            }
            set {
                this.sRepeatEvaluatorField = value;
            }
        }
        
        public PropVarRepeatabilityTypeERepeatMethod eRepeatMethod {
            get {
                return this.eRepeatMethodField;
            }
            set {
                this.eRepeatMethodField = value;
            }
        }
        
        public string sRepeatMethod {
            get {
                return this.sRepeatMethodField;
            }
            set {
                this.sRepeatMethodField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ConstrRepeatabilityType {
        
        private string sRepeatEvaluatorField;
        
        private ConstrRepeatabilityTypeERepeatMethod eRepeatMethodField;
        
        private string sRepeatMethodField;
        
        private float nRepeatValueField;

        private bool nRepeatValueFieldSpecified;

        private string nRepetitionsField;

        public string sRepeatEvaluator {
            get {
                return this.sRepeatEvaluatorField;
            }
            set {
                this.sRepeatEvaluatorField = value;
            }
        }
        
        public ConstrRepeatabilityTypeERepeatMethod eRepeatMethod {
            get {
                return this.eRepeatMethodField;
            }
            set {
                this.eRepeatMethodField = value;
            }
        }
        
        public string sRepeatMethod {
            get {
                return this.sRepeatMethodField;
            }
            set {
                this.sRepeatMethodField = value;
            }
        }
        
        public float nRepeatValue {
            get {
                return this.nRepeatValueField;
            }
            set {
                this.nRepeatValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nRepeatValueSpecified {
            get {
                return this.nRepeatValueFieldSpecified;
            }
            set {
                this.nRepeatValueFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nRepetitions {
            get {
                return this.nRepetitionsField;
            }
            set {
                this.nRepetitionsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PropVarDeviceSpecType {
        
        private string sDeviceSpecEvaluatorField;
        
        private PropVarDeviceSpecTypeEDeviceSpecMethod eDeviceSpecMethodField;
        
        private string sDeviceSpecMethodField;
        
        private float nDeviceSpecLevOfConfidField;

        private bool nDeviceSpecLevOfConfidFieldSpecified;

        public string sDeviceSpecEvaluator {
            get {
                return this.sDeviceSpecEvaluatorField;
            }
            set {
                this.sDeviceSpecEvaluatorField = value;
            }
        }
        
        public PropVarDeviceSpecTypeEDeviceSpecMethod eDeviceSpecMethod {
            get {
                return this.eDeviceSpecMethodField;
            }
            set {
                this.eDeviceSpecMethodField = value;
            }
        }
        
        public string sDeviceSpecMethod {
            get {
                return this.sDeviceSpecMethodField;
            }
            set {
                this.sDeviceSpecMethodField = value;
            }
        }
        
        public float nDeviceSpecLevOfConfid {
            get {
                return this.nDeviceSpecLevOfConfidField;
            }
            set {
                this.nDeviceSpecLevOfConfidField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nDeviceSpecLevOfConfidSpecified {
            get {
                return this.nDeviceSpecLevOfConfidFieldSpecified;
            }
            set {
                this.nDeviceSpecLevOfConfidFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ConstrDeviceSpecType {
        
        private string sDeviceSpecEvaluatorField;
        
        private ConstrDeviceSpecTypeEDeviceSpecMethod eDeviceSpecMethodField;
        
        private string sDeviceSpecMethodField;
        
        private float nDeviceSpecValueField;

        private bool nDeviceSpecValueFieldSpecified;

        private float nDeviceSpecLevOfConfidField;

        private bool nDeviceSpecLevOfConfidFieldSpecified;

        public string sDeviceSpecEvaluator {
            get {
                return this.sDeviceSpecEvaluatorField;
            }
            set {
                this.sDeviceSpecEvaluatorField = value;
            }
        }
        
        public ConstrDeviceSpecTypeEDeviceSpecMethod eDeviceSpecMethod {
            get {
                return this.eDeviceSpecMethodField;
            }
            set {
                this.eDeviceSpecMethodField = value;
            }
        }
        
        public string sDeviceSpecMethod {
            get {
                return this.sDeviceSpecMethodField;
            }
            set {
                this.sDeviceSpecMethodField = value;
            }
        }
        
        public float nDeviceSpecValue {
            get {
                return this.nDeviceSpecValueField;
            }
            set {
                this.nDeviceSpecValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nDeviceSpecValueSpecified {
            get {
                return this.nDeviceSpecValueFieldSpecified;
            }
            set {
                this.nDeviceSpecValueFieldSpecified = value;
            }
        }
        
        public float nDeviceSpecLevOfConfid {
            get {
                return this.nDeviceSpecLevOfConfidField;
            }
            set {
                this.nDeviceSpecLevOfConfidField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nDeviceSpecLevOfConfidSpecified {
            get {
                return this.nDeviceSpecLevOfConfidFieldSpecified;
            }
            set {
                this.nDeviceSpecLevOfConfidFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ConstraintVariableType {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("eComponentComposition", typeof(ConstraintVariableTypeEComponentComposition))]
        [System.Xml.Serialization.XmlElementAttribute("eMiscellaneous", typeof(ConstraintVariableTypeEMiscellaneous))]
        [System.Xml.Serialization.XmlElementAttribute("ePressure", typeof(ConstraintVariableTypeEPressure))]
        [System.Xml.Serialization.XmlElementAttribute("eSolventComposition", typeof(ConstraintVariableTypeESolventComposition))]
        [System.Xml.Serialization.XmlElementAttribute("eTemperature", typeof(ConstraintVariableTypeETemperature))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CitationType {
        
        private TRCRefID tRCRefIDField;
        
        private CitationTypeEType eTypeField;

        private bool eTypeFieldSpecified;

        private CitationTypeESourceType eSourceTypeField;

        private bool eSourceTypeFieldSpecified;

        private string sDocumentOriginField;
        
        private string[] sAuthorField;
        
        private string sPubNameField;
        
        private string yrPubYrField;

        private System.DateTime dateCitField;

        private bool dateCitFieldSpecified;

        private string sTitleField;
        
        private string sAbstractField;
        
        private string[] sKeywordField;
        
        private CitationTypeELanguage eLanguageField;

        private bool eLanguageFieldSpecified;

        private string sDOIField;
        
        private string urlCitField;
        
        private string sCASCitField;
        
        private string sIDNumField;
        
        private string sLocationField;
        
        private string sVolField;
        
        private string sPageField;
        
        private object itemField;
        
        public TRCRefID TRCRefID {
            get {
                return this.tRCRefIDField;
            }
            set {
                this.tRCRefIDField = value;
            }
        }
        
        public CitationTypeEType eType {
            get {
                return this.eTypeField;
            }
            set {
                this.eTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eTypeSpecified {
            get {
                return this.eTypeFieldSpecified;
            }
            set {
                this.eTypeFieldSpecified = value;
            }
        }

        public CitationTypeESourceType eSourceType {
            get {
                return this.eSourceTypeField;
            }
            set {
                this.eSourceTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eSourceTypeSpecified {
            get {
                return this.eSourceTypeFieldSpecified;
            }
            set {
                this.eSourceTypeFieldSpecified = value;
            }
        }
        
        public string sDocumentOrigin {
            get {
                return this.sDocumentOriginField;
            }
            set {
                this.sDocumentOriginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sAuthor")]
        public string[] sAuthor {
            get {
                return this.sAuthorField;
            }
            set {
                this.sAuthorField = value;
            }
        }
        
        public string sPubName {
            get {
                return this.sPubNameField;
            }
            set {
                this.sPubNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="gYear")]
        public string yrPubYr {
            get {
                return this.yrPubYrField;
            }
            set {
                this.yrPubYrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime dateCit {
            get {
                return this.dateCitField;
            }
            set {
                this.dateCitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dateCitSpecified {
            get {
                return this.dateCitFieldSpecified;
            }
            set {
                this.dateCitFieldSpecified = value;
            }
        }

        public string sTitle {
            get {
                return this.sTitleField;
            }
            set {
                this.sTitleField = value;
            }
        }
        
        public string sAbstract {
            get {
                return this.sAbstractField;
            }
            set {
                this.sAbstractField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sKeyword")]
        public string[] sKeyword {
            get {
                return this.sKeywordField;
            }
            set {
                this.sKeywordField = value;
            }
        }
        
        public CitationTypeELanguage eLanguage {
            get {
                return this.eLanguageField;
            }
            set {
                this.eLanguageField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eLanguageSpecified {
            get {
                return this.eLanguageFieldSpecified;
            }
            set {
                this.eLanguageFieldSpecified = value;
            }
        }

        public string sDOI {
            get {
                return this.sDOIField;
            }
            set {
                this.sDOIField = value;
            }
        }
        
        public string urlCit {
            get {
                return this.urlCitField;
            }
            set {
                this.urlCitField = value;
            }
        }
        
        public string sCASCit {
            get {
                return this.sCASCitField;
            }
            set {
                this.sCASCitField = value;
            }
        }
        
        public string sIDNum {
            get {
                return this.sIDNumField;
            }
            set {
                this.sIDNumField = value;
            }
        }
        
        public string sLocation {
            get {
                return this.sLocationField;
            }
            set {
                this.sLocationField = value;
            }
        }

        public string sVol {
            get {
                return this.sVolField;
            }
            set {
                this.sVolField = value;
            }
        }
        
        public string sPage {
            get {
                return this.sPageField;
            }
            set {
                this.sPageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("book", typeof(CitationTypeBook))]
        [System.Xml.Serialization.XmlElementAttribute("journal", typeof(CitationTypeJournal))]
        [System.Xml.Serialization.XmlElementAttribute("thesis", typeof(CitationTypeThesis))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class TRCRefID {
        
        private string yrYrPubField;
        
        private string sAuthor1Field;
        
        private string sAuthor2Field;
        
        private string nAuthornField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string yrYrPub {
            get {
                return this.yrYrPubField;
            }
            set {
                this.yrYrPubField = value;
            }
        }
        
        public string sAuthor1 {
            get {
                return this.sAuthor1Field;
            }
            set {
                this.sAuthor1Field = value;
            }
        }
        
        public string sAuthor2 {
            get {
                return this.sAuthor2Field;
            }
            set {
                this.sAuthor2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nAuthorn {
            get {
                return this.nAuthornField;
            }
            set {
                this.nAuthornField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CitationTypeBook {
        
        private string sChapterField;
        
        private string sEditionField;
        
        private string[] sEditorField;
        
        private string sISBNField;
        
        private string sPublisherField;
        
        public string sChapter {
            get {
                return this.sChapterField;
            }
            set {
                this.sChapterField = value;
            }
        }
        
        public string sEdition {
            get {
                return this.sEditionField;
            }
            set {
                this.sEditionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sEditor")]
        public string[] sEditor {
            get {
                return this.sEditorField;
            }
            set {
                this.sEditorField = value;
            }
        }
        
        public string sISBN {
            get {
                return this.sISBNField;
            }
            set {
                this.sISBNField = value;
            }
        }
        
        public string sPublisher {
            get {
                return this.sPublisherField;
            }
            set {
                this.sPublisherField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CitationTypeJournal {
        
        private string sISSNField;
        
        private string sIssueField;
        
        private string sCODENField;
        
        public string sISSN {
            get {
                return this.sISSNField;
            }
            set {
                this.sISSNField = value;
            }
        }
        
        public string sIssue {
            get {
                return this.sIssueField;
            }
            set {
                this.sIssueField = value;
            }
        }
        
        public string sCODEN {
            get {
                return this.sCODENField;
            }
            set {
                this.sCODENField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CitationTypeThesis {
        
        private string sDegField;
        
        private string sDegInstField;
        
        private string sUMIPubNumField;
        
        public string sDeg {
            get {
                return this.sDegField;
            }
            set {
                this.sDegField = value;
            }
        }
        
        public string sDegInst {
            get {
                return this.sDegInstField;
            }
            set {
                this.sDegInstField = value;
            }
        }
        
        public string sUMIPubNum {
            get {
                return this.sUMIPubNumField;
            }
            set {
                this.sUMIPubNumField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class Compound {
        
        private CompoundRegNum regNumField;
        
        private string sInChIField;
        
        private string sCASNameField;
        
        private string sIUPACNameField;
        
        private string[] sCommonNameField;
        
        private string sFormulaMolecField;
        
        private float nMolarMassField;

        private bool nMolarMassFieldSpecified;
        
        private string dipprFamilyField;
        
        private string dipprSubgroupField;
        
        private System.Xml.XmlElement molecularStructureField;
        
        private string[] sSmilesField;
        
        private object itemField;
        
        private Sample[] sampleField;
        
        public CompoundRegNum RegNum {
            get {
                return this.regNumField;
            }
            set {
                this.regNumField = value;
            }
        }
        
        public string sInChI {
            get {
                return this.sInChIField;
            }
            set {
                this.sInChIField = value;
            }
        }
        
        public string sCASName {
            get {
                return this.sCASNameField;
            }
            set {
                this.sCASNameField = value;
            }
        }
        
        public string sIUPACName {
            get {
                return this.sIUPACNameField;
            }
            set {
                this.sIUPACNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sCommonName")]
        public string[] sCommonName {
            get {
                return this.sCommonNameField;
            }
            set {
                this.sCommonNameField = value;
            }
        }
        
        public string sFormulaMolec {
            get {
                return this.sFormulaMolecField;
            }
            set {
                this.sFormulaMolecField = value;
            }
        }
        
        public float nMolarMass {
            get {
                return this.nMolarMassField;
            }
            set {
                this.nMolarMassField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nMolarMassSpecified {
            get {
                return this.nMolarMassFieldSpecified;
            }
            set {
                this.nMolarMassFieldSpecified = value;
            }
        }
        
        public string DipprFamily {
            get {
                return this.dipprFamilyField;
            }
            set {
                this.dipprFamilyField = value;
            }
        }
        
        public string DipprSubgroup {
            get {
                return this.dipprSubgroupField;
            }
            set {
                this.dipprSubgroupField = value;
            }
        }
        
        public System.Xml.XmlElement MolecularStructure {
            get {
                return this.molecularStructureField;
            }
            set {
                this.molecularStructureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("sSmiles")]
        public string[] sSmiles {
            get {
                return this.sSmilesField;
            }
            set {
                this.sSmilesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ion", typeof(CompoundIon))]
        [System.Xml.Serialization.XmlElementAttribute("polymer", typeof(CompoundPolymer))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Sample")]
        public Sample[] Sample {
            get {
                return this.sampleField;
            }
            set {
                this.sampleField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CompoundRegNum {
        
        private string nCASRNumField;
        
        private string nOrgNumField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nCASRNum {
            get {
                return this.nCASRNumField;
            }
            set {
                this.nCASRNumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nOrgNum {
            get {
                return this.nOrgNumField;
            }
            set {
                this.nOrgNumField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CompoundIon {

        private string nChargeField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nCharge {
            get {
                return this.nChargeField;
            }
            set {
                this.nChargeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CompoundPolymer {
        
        private float nNumberAvgMolWtField;

        private bool nNumberAvgMolWtFieldSpecified;

        private float nPeakAvgMolWtField;

        private bool nPeakAvgMolWtFieldSpecified;

        private float nViscosityAvgMolWtField;

        private bool nViscosityAvgMolWtFieldSpecified;

        private float nWeightAvgMolWtField;

        private bool nWeightAvgMolWtFieldSpecified;

        private float nZAvgMolWtField;

        private bool nZAvgMolWtFieldSpecified;

        private float nPolydispersityIndexField;

        private bool nPolydispersityIndexFieldSpecified;

        public float nNumberAvgMolWt {
            get {
                return this.nNumberAvgMolWtField;
            }
            set {
                this.nNumberAvgMolWtField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nNumberAvgMolWtSpecified {
            get {
                return this.nNumberAvgMolWtFieldSpecified;
            }
            set {
                this.nNumberAvgMolWtFieldSpecified = value;
            }
        }

        public float nPeakAvgMolWt {
            get {
                return this.nPeakAvgMolWtField;
            }
            set {
                this.nPeakAvgMolWtField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nPeakAvgMolWtSpecified {
            get {
                return this.nPeakAvgMolWtFieldSpecified;
            }
            set {
                this.nPeakAvgMolWtFieldSpecified = value;
            }
        }

        public float nViscosityAvgMolWt {
            get {
                return this.nViscosityAvgMolWtField;
            }
            set {
                this.nViscosityAvgMolWtField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nViscosityAvgMolWtSpecified {
            get {
                return this.nViscosityAvgMolWtFieldSpecified;
            }
            set {
                this.nViscosityAvgMolWtFieldSpecified = value;
            }
        }

        public float nWeightAvgMolWt {
            get {
                return this.nWeightAvgMolWtField;
            }
            set {
                this.nWeightAvgMolWtField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nWeightAvgMolWtSpecified {
            get {
                return this.nWeightAvgMolWtFieldSpecified;
            }
            set {
                this.nWeightAvgMolWtFieldSpecified = value;
            }
        }

        public float nZAvgMolWt {
            get {
                return this.nZAvgMolWtField;
            }
            set {
                this.nZAvgMolWtField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nZAvgMolWtSpecified {
            get {
                return this.nZAvgMolWtFieldSpecified;
            }
            set {
                this.nZAvgMolWtFieldSpecified = value;
            }
        }

        public float nPolydispersityIndex {
            get {
                return this.nPolydispersityIndexField;
            }
            set {
                this.nPolydispersityIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nPolydispersityIndexSpecified {
            get {
                return this.nPolydispersityIndexFieldSpecified;
            }
            set {
                this.nPolydispersityIndexFieldSpecified = value;
            }
        }
    }
}
