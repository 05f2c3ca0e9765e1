/*
 * Holds one set of calculation options as plain get/set properties that XmlSerializer reads and
 * writes, each property stored under the XML element name in its attribute.
 */
using System.Windows.Forms;
using TDMCtlLib;
using TDMRemBelbeno;
using TDMAccess;
using C1.Win.C1FlexGrid;
using System.Xml.Serialization;
using System.Xml;

namespace RegressCtlLib
{
    /// <summary>
    /// The class has only the implicit public parameterless constructor, which XmlSerializer needs
    /// to create instances when reading.
    /// </summary>
    public class CalcOptionXmlUtil
    {
        private string m_Name;
        private string m_RegClass;
        private ModelDtlsXml m_ModelDetails;
        private string m_objFunction;
        private decimal m_maxIters;
        private double m_Tolerance;

        /// <summary>
        /// The XML file is matched on ElementName, not on the property name, so a property can be
        /// renamed freely but changing an ElementName stops older files from loading that value.
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [XmlElement(ElementName = "Regression_Class")]
        public string RegClass
        {
            get { return m_RegClass; }
            set { m_RegClass = value; }
        }

        /// <summary>
        /// Written as a nested child element holding ModelDtlsXml's own serialized members; when
        /// null, XmlSerializer writes no element.
        /// </summary>
        [XmlElement(ElementName = "Model_Details")]
        public ModelDtlsXml ModelDetails
        {
            get { return m_ModelDetails; }
            set { m_ModelDetails = value; }
        }

        [XmlElement(ElementName = "obj_Function")]
        public string ObjFunc
        {
            get { return m_objFunction; }
            set { m_objFunction = value; }
        }
        [XmlElement(ElementName = "Max_Iters")]
        public decimal MaxIters
        {
            get { return m_maxIters; }
            set { m_maxIters = value; }
        }
        [XmlElement(ElementName = "Tolerance")]
        public double Tolerance
        {
            get { return m_Tolerance; }
            set { m_Tolerance = value; }
        }
    }
}
