namespace TDMAccess
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Sample
    {

        private string nSampleNmField;

        private eSampleSource eSourceField;

        private bool eSourceFieldSpecified;

        private eSampleStatus eStatusField;

        private bool eStatusFieldSpecified;

        private SamplePurity[] purityField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nSampleNm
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

        public eSampleSource eSource
        {
            get
            {
                return this.eSourceField;
            }
            set
            {
                this.eSourceField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eSourceSpecified
        {
            get
            {
                return this.eSourceFieldSpecified;
            }
            set
            {
                this.eSourceFieldSpecified = value;
            }
        }

        public eSampleStatus eStatus
        {
            get
            {
                return this.eStatusField;
            }
            set
            {
                this.eStatusField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eStatusSpecified
        {
            get
            {
                return this.eStatusFieldSpecified;
            }
            set
            {
                this.eStatusFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("purity")]
        public SamplePurity[] purity
        {
            get
            {
                return this.purityField;
            }
            set
            {
                this.purityField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SamplePurity
    {

        private string nStepField;

        private ePurifMethod[] ePurifMethodField;

        private string[] sPurifMethodField;

        private float nPurityMolField;

        private string nPurityMolDigitsField;

        private float nPurityMassField;

        private string nPurityMassDigitsField;

        private float nPurityVolField;

        private string nPurityVolDigitsField;

        private float nUnknownPerCentField;

        private string nUnknownPerCentDigitsField;

        private float nWaterMassPerCentField;

        private string nWaterMassPerCentDigitsField;

        private float nHalideMolPerCentField;

        private string nHalideMolPerCentDigitsField;

        private float nHalideMassPerCentField;

        private string nHalideMassPerCentDigitsField;

        private ePurityAnalMethod[] eAnalMethField;

        private string[] sAnalMethField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nStep
        {
            get
            {
                return this.nStepField;
            }
            set
            {
                this.nStepField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ePurifMethod")]
        public ePurifMethod[] ePurifMethod
        {
            get
            {
                return this.ePurifMethodField;
            }
            set
            {
                this.ePurifMethodField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("sPurifMethod")]
        public string[] sPurifMethod
        {
            get
            {
                return this.sPurifMethodField;
            }
            set
            {
                this.sPurifMethodField = value;
            }
        }

        public float nPurityMol
        {
            get
            {
                return this.nPurityMolField;
            }
            set
            {
                this.nPurityMolField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nPurityMolDigits
        {
            get
            {
                return this.nPurityMolDigitsField;
            }
            set
            {
                this.nPurityMolDigitsField = value;
            }
        }

        public float nPurityMass
        {
            get
            {
                return this.nPurityMassField;
            }
            set
            {
                this.nPurityMassField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nPurityMassDigits
        {
            get
            {
                return this.nPurityMassDigitsField;
            }
            set
            {
                this.nPurityMassDigitsField = value;
            }
        }

        public float nPurityVol
        {
            get
            {
                return this.nPurityVolField;
            }
            set
            {
                this.nPurityVolField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nPurityVolDigits
        {
            get
            {
                return this.nPurityVolDigitsField;
            }
            set
            {
                this.nPurityVolDigitsField = value;
            }
        }

        public float nUnknownPerCent
        {
            get
            {
                return this.nUnknownPerCentField;
            }
            set
            {
                this.nUnknownPerCentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nUnknownPerCentDigits
        {
            get
            {
                return this.nUnknownPerCentDigitsField;
            }
            set
            {
                this.nUnknownPerCentDigitsField = value;
            }
        }

        public float nWaterMassPerCent
        {
            get
            {
                return this.nWaterMassPerCentField;
            }
            set
            {
                this.nWaterMassPerCentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nWaterMassPerCentDigits
        {
            get
            {
                return this.nWaterMassPerCentDigitsField;
            }
            set
            {
                this.nWaterMassPerCentDigitsField = value;
            }
        }

        public float nHalideMolPerCent
        {
            get
            {
                return this.nHalideMolPerCentField;
            }
            set
            {
                this.nHalideMolPerCentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nHalideMolPerCentDigits
        {
            get
            {
                return this.nHalideMolPerCentDigitsField;
            }
            set
            {
                this.nHalideMolPerCentDigitsField = value;
            }
        }

        public float nHalideMassPerCent
        {
            get
            {
                return this.nHalideMassPerCentField;
            }
            set
            {
                this.nHalideMassPerCentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string nHalideMassPerCentDigits
        {
            get
            {
                return this.nHalideMassPerCentDigitsField;
            }
            set
            {
                this.nHalideMassPerCentDigitsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("eAnalMeth")]
        public ePurityAnalMethod[] eAnalMeth
        {
            get
            {
                return this.eAnalMethField;
            }
            set
            {
                this.eAnalMethField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("sAnalMeth")]
        public string[] sAnalMeth
        {
            get
            {
                return this.sAnalMethField;
            }
            set
            {
                this.sAnalMethField = value;
            }
        }
    }
}
