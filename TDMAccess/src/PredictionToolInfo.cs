/*
 * Maps a PredictionToolInformation XML file of correlation entries onto objects. Deserialize reads
 * PredictionToolInfo.xml from the help directory that TDMInstallInfo supplies. If that file is
 * absent, it first calls serialize to write a default file of four correlations, then reads the
 * file back. Each CorrelationInfo holds a name, an equation number, temperature and property
 * units, optional coefficient strings and a basis, each bound to its own XML element.
 */
namespace TDMAccess
{
    [System.Xml.Serialization.XmlRootAttribute("PredictionToolInformation")]
    public class PredictionToolInfo
    {
        /// <summary>
        /// Each array item is written as its own Correlation element directly under the root, with
        /// no wrapping element. A null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Correlation")]
        public CorrelationInfo[] CORRDATA
        {
            get
            {
                return m_corr;
            }
            set
            {
                m_corr = value;
            }
        }
        private CorrelationInfo[] m_corr;

        /// <summary>
        /// Writes a newly built default set, not the data held by this instance, and File.Create
        /// replaces any existing file. None of the four entries has COEFF data, and BASIS is set
        /// only on the last two. The serializer leaves out null string members, so the first two
        /// entries carry no Basis element.
        /// </summary>
        public void serialize()
        {
            System.IO.Stream str = System.IO.File.Create(TDMInstallInfo.GetInstance().HELPDIRPATH + "\\PredictionToolInfo.xml");
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PredictionToolInfo));
            PredictionToolInfo info = new PredictionToolInfo();
            info.CORRDATA = new CorrelationInfo[4];
            info.CORRDATA[0] = new CorrelationInfo();
            info.CORRDATA[0].NAME = "LiquidDensity";
            info.CORRDATA[0].TEMPUNIT = "K";
            info.CORRDATA[0].PROPUNIT = "G/Cm3";
            info.CORRDATA[0].EQNNO = 16;

            info.CORRDATA[1] = new CorrelationInfo();
            info.CORRDATA[1].NAME = "LiquidThermal";
            info.CORRDATA[1].TEMPUNIT = "K";
            info.CORRDATA[1].PROPUNIT = "W/M-K";
            info.CORRDATA[1].EQNNO = 4;

            info.CORRDATA[2] = new CorrelationInfo();
            info.CORRDATA[2].NAME = "LatentHeat";
            info.CORRDATA[2].TEMPUNIT = "K";
            info.CORRDATA[2].PROPUNIT = "kj/kg";
            info.CORRDATA[2].EQNNO = 53;
            info.CORRDATA[2].BASIS = "M";

            info.CORRDATA[3] = new CorrelationInfo();
            info.CORRDATA[3].NAME = "LiquidEnthalpy";
            info.CORRDATA[3].TEMPUNIT = "K";
            info.CORRDATA[3].PROPUNIT = "kj/kg";
            info.CORRDATA[3].EQNNO = 54;
            info.CORRDATA[3].BASIS = "M";
            serializer.Serialize(str, info);
            str.Close();
        }

        public static void Deserialize(out PredictionToolInfo pdnInfo)
        {
            // The out parameter gets a placeholder first because serialize is an instance method
            // and needs an object to be called on. The placeholder's own data is never written.
            pdnInfo = new PredictionToolInfo();
            System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer(typeof(PredictionToolInfo));
            // Creating the defaults here means the read below finds a file even on first run.
            if (!System.IO.File.Exists(TDMInstallInfo.GetInstance().HELPDIRPATH + "\\PredictionToolInfo.xml")) pdnInfo.serialize();
            System.IO.StreamReader file = new System.IO.StreamReader(
                TDMInstallInfo.GetInstance().HELPDIRPATH + "\\PredictionToolInfo.xml");
            try
            {
                // The instance read from the file replaces the placeholder.
                pdnInfo = (PredictionToolInfo)reader.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
        }
    }

    /// <summary>
    /// This root name applies only when a CorrelationInfo is serialized by itself. Inside
    /// PredictionToolInfo, the element name comes from CORRDATA instead.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("corr")]
    public class CorrelationInfo
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Name")]
        public string NAME
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        private string m_Name;

        /// <summary>
        /// If a file has no EqnNo element, this keeps the int default of 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "EqnNo")]
        public int EQNNO
        {
            get
            {
                return m_eqnNo;
            }
            set
            {
                m_eqnNo = value;
            }
        }
        private int m_eqnNo;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TempUom")]
        public string TEMPUNIT
        {

            get
            {
                return m_TempUnit;
            }
            set
            {
                m_TempUnit = value;
            }
        }
        private string m_TempUnit;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "PropUom")]
        public string PROPUNIT
        {
            get
            {
                return m_PropUnit;
            }
            set
            {
                m_PropUnit = value;
            }
        }
        private string m_PropUnit;
        /// <summary>
        /// Each string becomes its own repeated COEFF element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "COEFF")]
        public string[] COEFF
        {
            get
            {
                return m_coeffData;
            }
            set
            {
                m_coeffData = value;
            }
        }
        private string[] m_coeffData;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Basis")]
        public string BASIS
        {
            get
            { 
                return m_Basis;
            }
            set
            {
                m_Basis = value;
            }
        }
        
        private string m_Basis;

    }
}
