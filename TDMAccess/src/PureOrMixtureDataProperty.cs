namespace TDMAccess
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataProperty
    {

        private string nPropNumberField;

        private PureOrMixtureDataPropertyPropertyMethodID propertyMethodIDField;

        private PureOrMixtureDataPropertyPropPhaseID propPhaseIDField;

        private ePresentation ePresentationField;

        private eRefStateType eRefStateTypeField;

        private bool eRefStateTypeFieldSpecified;

        private float nRefTempField;

        private string nRefTempDigitsField;

        private float nRefPressureField;

        private string nRefPressureDigitsField;

        private PureOrMixtureDataPropertyRefPhaseID refPhaseIDField;

        private RegNum[] solventField;

        private PureOrMixtureDataPropertyEStandardState eStandardStateField;

        private bool eStandardStateFieldSpecified;

        private CombinedUncertainty[] combinedUncertaintyField;

        private PropVarUncertaintyType[] propUncertaintyField;

        private PropVarRepeatabilityType propRepeatabilityField;

        private PropVarDeviceSpecType propDeviceSpecField;

        private CurveDev[] curveDevField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nPropNumber
        {
            get
            {
                return this.nPropNumberField;
            }
            set
            {
                this.nPropNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Property-MethodID")]
        public PureOrMixtureDataPropertyPropertyMethodID PropertyMethodID
        {
            get
            {
                return this.propertyMethodIDField;
            }
            set
            {
                this.propertyMethodIDField = value;
            }
        }

        public PureOrMixtureDataPropertyPropPhaseID PropPhaseID
        {
            get
            {
                return this.propPhaseIDField;
            }
            set
            {
                this.propPhaseIDField = value;
            }
        }

        public ePresentation ePresentation
        {
            get
            {
                return this.ePresentationField;
            }
            set
            {
                this.ePresentationField = value;
            }
        }

        public eRefStateType eRefStateType
        {
            get
            {
                return this.eRefStateTypeField;
            }
            set
            {
                this.eRefStateTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eRefStateTypeSpecified
        {
            get
            {
                return this.eRefStateTypeFieldSpecified;
            }
            set
            {
                this.eRefStateTypeFieldSpecified = value;
            }
        }

        public float nRefTemp
        {
            get
            {
                return this.nRefTempField;
            }
            set
            {
                this.nRefTempField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nRefTempDigits
        {
            get
            {
                return this.nRefTempDigitsField;
            }
            set
            {
                this.nRefTempDigitsField = value;
            }
        }

        public float nRefPressure
        {
            get
            {
                return this.nRefPressureField;
            }
            set
            {
                this.nRefPressureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nRefPressureDigits
        {
            get
            {
                return this.nRefPressureDigitsField;
            }
            set
            {
                this.nRefPressureDigitsField = value;
            }
        }

        public PureOrMixtureDataPropertyRefPhaseID RefPhaseID
        {
            get
            {
                return this.refPhaseIDField;
            }
            set
            {
                this.refPhaseIDField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("RegNum", IsNullable = false)]
        public RegNum[] Solvent
        {
            get
            {
                return this.solventField;
            }
            set
            {
                this.solventField = value;
            }
        }

        public PureOrMixtureDataPropertyEStandardState eStandardState
        {
            get
            {
                return this.eStandardStateField;
            }
            set
            {
                this.eStandardStateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eStandardStateSpecified
        {
            get
            {
                return this.eStandardStateFieldSpecified;
            }
            set
            {
                this.eStandardStateFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CombinedUncertainty")]
        public CombinedUncertainty[] CombinedUncertainty
        {
            get
            {
                return this.combinedUncertaintyField;
            }
            set
            {
                this.combinedUncertaintyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("PropUncertainty")]
        public PropVarUncertaintyType[] PropUncertainty
        {
            get
            {
                return this.propUncertaintyField;
            }
            set
            {
                this.propUncertaintyField = value;
            }
        }

        public PropVarRepeatabilityType PropRepeatability
        {
            get
            {
                return this.propRepeatabilityField;
            }
            set
            {
                this.propRepeatabilityField = value;
            }
        }

        public PropVarDeviceSpecType PropDeviceSpec
        {
            get
            {
                return this.propDeviceSpecField;
            }
            set
            {
                this.propDeviceSpecField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CurveDev")]
        public CurveDev[] CurveDev
        {
            get
            {
                return this.curveDevField;
            }
            set
            {
                this.curveDevField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodID
    {

        private PureOrMixtureDataPropertyPropertyMethodIDPropertyGroup propertyGroupField;

        private RegNum regNumField;

        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroup PropertyGroup
        {
            get
            {
                return this.propertyGroupField;
            }
            set
            {
                this.propertyGroupField = value;
            }
        }

        public RegNum RegNum
        {
            get
            {
                return this.regNumField;
            }
            set
            {
                this.regNumField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroup
    {

        private object itemField;

        [System.Xml.Serialization.XmlElementAttribute("ActivityFugacityOsmoticProp", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupActivityFugacityOsmoticProp))]
        [System.Xml.Serialization.XmlElementAttribute("CompositionAtPhaseEquilibrium", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCompositionAtPhaseEquilibrium))]
        [System.Xml.Serialization.XmlElementAttribute("Criticals", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCriticals))]
        [System.Xml.Serialization.XmlElementAttribute("ExcessPartialApparentEnergyProp", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupExcessPartialApparentEnergyProp))]
        [System.Xml.Serialization.XmlElementAttribute("HeatCapacityAndDerivedProp", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupHeatCapacityAndDerivedProp))]
        [System.Xml.Serialization.XmlElementAttribute("ISTEX", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupISTEX))]
        [System.Xml.Serialization.XmlElementAttribute("MolecularProperties", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupMolecularProperties))]
        [System.Xml.Serialization.XmlElementAttribute("NTCEX", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNTCEX))]
        [System.Xml.Serialization.XmlElementAttribute("NVCEX", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNVCEX))]
        [System.Xml.Serialization.XmlElementAttribute("PhaseTransition", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupPhaseTransition))]
        [System.Xml.Serialization.XmlElementAttribute("RefractionSurfaceTensionSoundSpeed", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupRefractionSurfaceTensionSoundSpeed))]
        [System.Xml.Serialization.XmlElementAttribute("TransportProp", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupTransportProp))]
        [System.Xml.Serialization.XmlElementAttribute("VaporPBoilingTAzeotropTandP", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVaporPBoilingTAzeotropTandP))]
        [System.Xml.Serialization.XmlElementAttribute("VolumetricProp", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVolumetricProp))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupActivityFugacityOsmoticProp
    {

        private PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupActivityFugacityOsmoticPropEPropName ePropNameField;

        private object itemField;

        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupActivityFugacityOsmoticPropEPropName ePropName
        {
            get
            {
                return this.ePropNameField;
            }
            set
            {
                this.ePropNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CriticalEvaluation", typeof(CriticalEvaluation))]
        [System.Xml.Serialization.XmlElementAttribute("Prediction", typeof(Prediction))]
        [System.Xml.Serialization.XmlElementAttribute("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupActivityFugacityOsmoticPropEMethodName))]
        [System.Xml.Serialization.XmlElementAttribute("sMethodName", typeof(string))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class CriticalEvaluation
    {

        private object itemField;

        [System.Xml.Serialization.XmlElementAttribute("EquationOfState", typeof(CriticalEvaluationEquationOfState))]
        [System.Xml.Serialization.XmlElementAttribute("MultiProp", typeof(CriticalEvaluationMultiProp))]
        [System.Xml.Serialization.XmlElementAttribute("SingleProp", typeof(CriticalEvaluationSingleProp))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CriticalEvaluationEquationOfState
    {

        private string sEvalEOSNameField;

        private string sEvalEOSDescriptionField;

        private CitationType[] evalEOSRefField;

        public string sEvalEOSName
        {
            get
            {
                return this.sEvalEOSNameField;
            }
            set
            {
                this.sEvalEOSNameField = value;
            }
        }

        public string sEvalEOSDescription
        {
            get
            {
                return this.sEvalEOSDescriptionField;
            }
            set
            {
                this.sEvalEOSDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("EvalEOSRef")]
        public CitationType[] EvalEOSRef
        {
            get
            {
                return this.evalEOSRefField;
            }
            set
            {
                this.evalEOSRefField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CriticalEvaluationMultiProp
    {

        private string sEvalMultiPropListField;

        private string sEvalMultiPropDescriptionField;

        private CitationType[] evalMultiPropRefField;

        public string sEvalMultiPropList
        {
            get
            {
                return this.sEvalMultiPropListField;
            }
            set
            {
                this.sEvalMultiPropListField = value;
            }
        }

        public string sEvalMultiPropDescription
        {
            get
            {
                return this.sEvalMultiPropDescriptionField;
            }
            set
            {
                this.sEvalMultiPropDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("EvalMultiPropRef")]
        public CitationType[] EvalMultiPropRef
        {
            get
            {
                return this.evalMultiPropRefField;
            }
            set
            {
                this.evalMultiPropRefField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CriticalEvaluationSingleProp
    {

        private string sEvalSinglePropDescriptionField;

        private CitationType[] evalSinglePropRefField;

        public string sEvalSinglePropDescription
        {
            get
            {
                return this.sEvalSinglePropDescriptionField;
            }
            set
            {
                this.sEvalSinglePropDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("EvalSinglePropRef")]
        public CitationType[] EvalSinglePropRef
        {
            get
            {
                return this.evalSinglePropRefField;
            }
            set
            {
                this.evalSinglePropRefField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Prediction
    {

        private PredictionEPredictionType ePredictionTypeField;

        private string sPredictionMethodNameField;

        private string sPredictionMethodDescriptionField;

        private CitationType[] predictionMethodRefField;

        public PredictionEPredictionType ePredictionType
        {
            get
            {
                return this.ePredictionTypeField;
            }
            set
            {
                this.ePredictionTypeField = value;
            }
        }

        public string sPredictionMethodName
        {
            get
            {
                return this.sPredictionMethodNameField;
            }
            set
            {
                this.sPredictionMethodNameField = value;
            }
        }

        public string sPredictionMethodDescription
        {
            get
            {
                return this.sPredictionMethodDescriptionField;
            }
            set
            {
                this.sPredictionMethodDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("PredictionMethodRef")]
        public CitationType[] PredictionMethodRef
        {
            get
            {
                return this.predictionMethodRefField;
            }
            set
            {
                this.predictionMethodRefField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCompositionAtPhaseEquilibrium
    {

        private PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCompositionAtPhaseEquilibriumEPropName ePropNameField;

        private object itemField;

        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCompositionAtPhaseEquilibriumEPropName ePropName
        {
            get
            {
                return this.ePropNameField;
            }
            set
            {
                this.ePropNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CriticalEvaluation", typeof(CriticalEvaluation))]
        [System.Xml.Serialization.XmlElementAttribute("Prediction", typeof(Prediction))]
        [System.Xml.Serialization.XmlElementAttribute("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCompositionAtPhaseEquilibriumEMethodName))]
        [System.Xml.Serialization.XmlElementAttribute("sMethodName", typeof(string))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCriticals
    {

        private PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCriticalsEPropName ePropNameField;

        private object itemField;

        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCriticalsEPropName ePropName
        {
            get
            {
                return this.ePropNameField;
            }
            set
            {
                this.ePropNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CriticalEvaluation", typeof(CriticalEvaluation))]
        [System.Xml.Serialization.XmlElementAttribute("Prediction", typeof(Prediction))]
        [System.Xml.Serialization.XmlElementAttribute("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCriticalsEMethodName))]
        [System.Xml.Serialization.XmlElementAttribute("sMethodName", typeof(string))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupExcessPartialApparentEnergyProp
    {

        private PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupExcessPartialApparentEnergyPropEPropName ePropNameField;

        private object itemField;

        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupExcessPartialApparentEnergyPropEPropName ePropName
        {
            get
            {
                return this.ePropNameField;
            }
            set
            {
                this.ePropNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CriticalEvaluation", typeof(CriticalEvaluation))]
        [System.Xml.Serialization.XmlElementAttribute("Prediction", typeof(Prediction))]
        [System.Xml.Serialization.XmlElementAttribute("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupExcessPartialApparentEnergyPropEMethodName))]
        [System.Xml.Serialization.XmlElementAttribute("sMethodName", typeof(string))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }
}
