namespace TDMAccess
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class PureOrMixtureData
    {

        private string nPureOrMixtureDataNumberField;

        private PureOrMixtureDataComponent[] componentField;

        private eExpPurpose eExpPurposeField;

        private bool eExpPurposeFieldSpecified;

        private string sCompilerField;

        private string sContributorField;

        private object dateDateAddedField;

        private PureOrMixtureDataProperty[] propertyField;

        private PureOrMixtureDataPhaseID[] phaseIDField;

        private PureOrMixtureDataConstraint[] constraintField;

        private PureOrMixtureDataVariable[] variableField;

        private NumValues[] numValuesField;

        private Equation[] equationField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nPureOrMixtureDataNumber
        {
            get
            {
                return this.nPureOrMixtureDataNumberField;
            }
            set
            {
                this.nPureOrMixtureDataNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Component")]
        public PureOrMixtureDataComponent[] Component
        {
            get
            {
                return this.componentField;
            }
            set
            {
                this.componentField = value;
            }
        }

        public eExpPurpose eExpPurpose
        {
            get
            {
                return this.eExpPurposeField;
            }
            set
            {
                this.eExpPurposeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eExpPurposeSpecified
        {
            get
            {
                return this.eExpPurposeFieldSpecified;
            }
            set
            {
                this.eExpPurposeFieldSpecified = value;
            }
        }

        public string sCompiler
        {
            get
            {
                return this.sCompilerField;
            }
            set
            {
                this.sCompilerField = value;
            }
        }

        public string sContributor
        {
            get
            {
                return this.sContributorField;
            }
            set
            {
                this.sContributorField = value;
            }
        }

        public object dateDateAdded
        {
            get
            {
                return this.dateDateAddedField;
            }
            set
            {
                this.dateDateAddedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Property")]
        public PureOrMixtureDataProperty[] Property
        {
            get
            {
                return this.propertyField;
            }
            set
            {
                this.propertyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("PhaseID")]
        public PureOrMixtureDataPhaseID[] PhaseID
        {
            get
            {
                return this.phaseIDField;
            }
            set
            {
                this.phaseIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Constraint")]
        public PureOrMixtureDataConstraint[] Constraint
        {
            get
            {
                return this.constraintField;
            }
            set
            {
                this.constraintField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Variable")]
        public PureOrMixtureDataVariable[] Variable
        {
            get
            {
                return this.variableField;
            }
            set
            {
                this.variableField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("NumValues")]
        public NumValues[] NumValues
        {
            get
            {
                return this.numValuesField;
            }
            set
            {
                this.numValuesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Equation")]
        public Equation[] Equation
        {
            get
            {
                return this.equationField;
            }
            set
            {
                this.equationField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PureOrMixtureDataComponent
    {

        private RegNum regNumField;

        private int nSampleNmField;

        private bool nSampleNmFieldSpecified;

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

        public int nSampleNm
        {
            get
            {
                return this.nSampleNmField;
            }
            set
            {
                this.nSampleNmField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nSampleNmSpecified
        {
            get
            {
                return this.nSampleNmFieldSpecified;
            }
            set
            {
                this.nSampleNmFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class RegNum
    {

        private string nCASRNumField;

        private string nOrgNumField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nCASRNum
        {
            get
            {
                return this.nCASRNumField;
            }
            set
            {
                this.nCASRNumField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nOrgNum
        {
            get
            {
                return this.nOrgNumField;
            }
            set
            {
                this.nOrgNumField = value;
            }
        }
    }
}
