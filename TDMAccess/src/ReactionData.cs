namespace TDMAccess {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class ReactionData {
        
        private string nReactionDataNumberField;
        
        private ReactionDataParticipant[] participantField;
        
        private eExpPurpose eExpPurposeField;
        
        private bool eExpPurposeFieldSpecified;
        
        private string sCompilerField;
        
        private string sContributorField;
        
        private object dateDateAddedField;
        
        private ReactionDataEReactionType eReactionTypeField;
        
        private ReactionDataProperty[] propertyField;
        
        private ReactionDataConstraint[] constraintField;
        
        private ReactionDataVariable[] variableField;
        
        private NumValues[] numValuesField;
        
        private Equation[] equationField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nReactionDataNumber {
            get {
                return this.nReactionDataNumberField;
            }
            set {
                this.nReactionDataNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Participant")]
        public ReactionDataParticipant[] Participant {
            get {
                return this.participantField;
            }
            set {
                this.participantField = value;
            }
        }
        
        /// <remarks/>
        public eExpPurpose eExpPurpose {
            get {
                return this.eExpPurposeField;
            }
            set {
                this.eExpPurposeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eExpPurposeSpecified {
            get {
                return this.eExpPurposeFieldSpecified;
            }
            set {
                this.eExpPurposeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string sCompiler {
            get {
                return this.sCompilerField;
            }
            set {
                this.sCompilerField = value;
            }
        }

        /// <remarks/>
        public string sContributor {
            get {
                return this.sContributorField;
            }
            set {
                this.sContributorField = value;
            }
        }

        /// <remarks/>
        public object dateDateAdded {
            get {
                return this.dateDateAddedField;
            }
            set {
                this.dateDateAddedField = value;
            }
        }
        
        /// <remarks/>
        public ReactionDataEReactionType eReactionType {
            get {
                return this.eReactionTypeField;
            }
            set {
                this.eReactionTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Property")]
        public ReactionDataProperty[] Property {
            get {
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Constraint")]
        public ReactionDataConstraint[] Constraint {
            get {
                return this.constraintField;
            }
            set {
                this.constraintField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Variable")]
        public ReactionDataVariable[] Variable {
            get {
                return this.variableField;
            }
            set {
                this.variableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NumValues")]
        public NumValues[] NumValues {
            get {
                return this.numValuesField;
            }
            set {
                this.numValuesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Equation")]
        public Equation[] Equation {
            get {
                return this.equationField;
            }
            set {
                this.equationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReactionDataParticipant {
        
        private RegNum regNumField;
        
        private int nSampleNmField;
        
        private bool nSampleNmFieldSpecified;
        
        private float nStoichiometricCoefField;

        private ePhaseName ePhaseField;
        
        private eCrystalLatticeTypeSelection eCrystalLatticeTypeField;
        
        private bool eCrystalLatticeTypeFieldSpecified;
        
        private ReactionDataParticipantECompositionRepresentation eCompositionRepresentationField;
        
        private bool eCompositionRepresentationFieldSpecified;
        
        private float nNumericalCompositionField;
        
        private bool nNumericalCompositionFieldSpecified;
        
        /// <remarks/>
        public RegNum RegNum {
            get {
                return this.regNumField;
            }
            set {
                this.regNumField = value;
            }
        }
        
        /// <remarks/>
        public int nSampleNm {
            get {
                return this.nSampleNmField;
            }
            set {
                this.nSampleNmField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nSampleNmSpecified {
            get {
                return this.nSampleNmFieldSpecified;
            }
            set {
                this.nSampleNmFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float nStoichiometricCoef {
            get {
                return this.nStoichiometricCoefField;
            }
            set {
                this.nStoichiometricCoefField = value;
            }
        }
        
        /// <remarks/>
        public ePhaseName ePhase {
            get {
                return this.ePhaseField;
            }
            set {
                this.ePhaseField = value;
            }
        }
        
        /// <remarks/>
        public eCrystalLatticeTypeSelection eCrystalLatticeType {
            get {
                return this.eCrystalLatticeTypeField;
            }
            set {
                this.eCrystalLatticeTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eCrystalLatticeTypeSpecified {
            get {
                return this.eCrystalLatticeTypeFieldSpecified;
            }
            set {
                this.eCrystalLatticeTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReactionDataParticipantECompositionRepresentation eCompositionRepresentation {
            get {
                return this.eCompositionRepresentationField;
            }
            set {
                this.eCompositionRepresentationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eCompositionRepresentationSpecified {
            get {
                return this.eCompositionRepresentationFieldSpecified;
            }
            set {
                this.eCompositionRepresentationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float nNumericalComposition {
            get {
                return this.nNumericalCompositionField;
            }
            set {
                this.nNumericalCompositionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nNumericalCompositionSpecified {
            get {
                return this.nNumericalCompositionFieldSpecified;
            }
            set {
                this.nNumericalCompositionFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReactionDataProperty {
        
        private string nPropNumberField;
        
        private ReactionDataPropertyPropertyMethodID propertyMethodIDField;
        
        private ReactionDataPropertySolvent solventField;
        
        private ReactionDataPropertyCatalyst catalystField;
        
        private ReactionDataPropertyEStandardState eStandardStateField;
        
        private bool eStandardStateFieldSpecified;
        
        private float nTemperatureKField;
        
        private string nTemperatureDigitsField;

        private float nPressurekPaField;
        
        private string nPressureDigitsField;

        private CombinedUncertainty[] combinedUncertaintyField;
        
        private PropVarUncertaintyType[] propUncertaintyField;
        
        private PropVarRepeatabilityType propRepeatabilityField;
        
        private PropVarDeviceSpecType propDeviceSpecField;
        
        private CurveDev[] curveDevField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nPropNumber {
            get {
                return this.nPropNumberField;
            }
            set {
                this.nPropNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Property-MethodID")]
        public ReactionDataPropertyPropertyMethodID PropertyMethodID {
            get {
                return this.propertyMethodIDField;
            }
            set {
                this.propertyMethodIDField = value;
            }
        }
        
        /// <remarks/>
        public ReactionDataPropertySolvent Solvent {
            get {
                return this.solventField;
            }
            set {
                this.solventField = value;
            }
        }
        
        /// <remarks/>
        public ReactionDataPropertyCatalyst Catalyst {
            get {
                return this.catalystField;
            }
            set {
                this.catalystField = value;
            }
        }
        
        /// <remarks/>
        public ReactionDataPropertyEStandardState eStandardState {
            get {
                return this.eStandardStateField;
            }
            set {
                this.eStandardStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eStandardStateSpecified {
            get {
                return this.eStandardStateFieldSpecified;
            }
            set {
                this.eStandardStateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nTemperature-K")]
        public float nTemperatureK {
            get {
                return this.nTemperatureKField;
            }
            set {
                this.nTemperatureKField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nTemperatureDigits {
            get {
                return this.nTemperatureDigitsField;
            }
            set {
                this.nTemperatureDigitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nPressure-kPa")]
        public float nPressurekPa {
            get {
                return this.nPressurekPaField;
            }
            set {
                this.nPressurekPaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string nPressureDigits {
            get {
                return this.nPressureDigitsField;
            }
            set {
                this.nPressureDigitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CombinedUncertainty")]
        public CombinedUncertainty[] CombinedUncertainty {
            get {
                return this.combinedUncertaintyField;
            }
            set {
                this.combinedUncertaintyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PropUncertainty")]
        public PropVarUncertaintyType[] PropUncertainty {
            get {
                return this.propUncertaintyField;
            }
            set {
                this.propUncertaintyField = value;
            }
        }
        
        /// <remarks/>
        public PropVarRepeatabilityType PropRepeatability {
            get {
                return this.propRepeatabilityField;
            }
            set {
                this.propRepeatabilityField = value;
            }
        }
        
        /// <remarks/>
        public PropVarDeviceSpecType PropDeviceSpec {
            get {
                return this.propDeviceSpecField;
            }
            set {
                this.propDeviceSpecField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CurveDev")]
        public CurveDev[] CurveDev {
            get {
                return this.curveDevField;
            }
            set {
                this.curveDevField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReactionDataPropertyPropertyMethodID {
        
        private ReactionDataPropertyPropertyMethodIDPropertyGroup propertyGroupField;
        
        /// <remarks/>
        public ReactionDataPropertyPropertyMethodIDPropertyGroup PropertyGroup {
            get {
                return this.propertyGroupField;
            }
            set {
                this.propertyGroupField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReactionDataPropertyPropertyMethodIDPropertyGroup {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReactionEquilibriumProp", typeof(ReactionDataPropertyPropertyMethodIDPropertyGroupReactionEquilibriumProp))]
        [System.Xml.Serialization.XmlElementAttribute("ReactionStateChangeProp", typeof(ReactionDataPropertyPropertyMethodIDPropertyGroupReactionStateChangeProp))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ReactionDataPropertyPropertyMethodIDPropertyGroupReactionEquilibriumProp {
        
        private ReactionDataPropertyPropertyMethodIDPropertyGroupReactionEquilibriumPropEPropName ePropNameField;
        
        private object itemField;
        
        /// <remarks/>
        public ReactionDataPropertyPropertyMethodIDPropertyGroupReactionEquilibriumPropEPropName ePropName {
            get {
                return this.ePropNameField;
            }
            set {
                this.ePropNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CriticalEvaluation", typeof(CriticalEvaluation))]
        [System.Xml.Serialization.XmlElementAttribute("Prediction", typeof(Prediction))]
        [System.Xml.Serialization.XmlElementAttribute("eMethodName", typeof(ReactionDataPropertyPropertyMethodIDPropertyGroupReactionEquilibriumPropEMethodName))]
        [System.Xml.Serialization.XmlElementAttribute("sMethodName", typeof(string))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
