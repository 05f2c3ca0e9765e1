/*
 * Declares two classes shaped for XmlSerializer. One maps a PredefinedCalcOption root element to
 * an array of CalcOption items; the other maps a model's type, subtype, log basis, vapor fugacity,
 * Poynting correction and units to fixed element names. Both are plain property bags whose XML
 * shape comes entirely from their attributes.
 */
using System;
using System.Xml.Serialization;

namespace RegressCtlLib
{
    /// <summary>
    /// Container class of the Distillation Methods Predefined 
    /// Calc Option name 
    /// </summary>
    [Serializable]
    [XmlRoot("PredefinedCalcOption")]
    public class PreDefCalcOptionXml
    {
        private CalcOptionXmlUtil[] m_CalcOption;
        /// <summary>
        /// With no XmlArray attribute, the array is read from a wrapper element named after the
        /// property, CalcOptions, that holds CalcOption items. If that wrapper is absent on read,
        /// the property stays null.
        /// </summary>
        [XmlArrayItem("CalcOption")]
        public CalcOptionXmlUtil[] CalcOptions
        {
            get { return m_CalcOption; }
            set { m_CalcOption = value; }
        }
    }


    /// <summary>
    /// Container class of the Model Details.
    /// </summary>
    public class ModelDtlsXml
    {
        private string m_Type;
        private string m_SubType;
        private TDMAccess.e_logBasis m_LogBasis;
        private string m_VapFugModel;
        private string m_Poynting;
        private string m_PropUnit;
        private string m_TempUnit;

        [System.Xml.Serialization.XmlElement(ElementName = "Type")]
        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        [System.Xml.Serialization.XmlElement(ElementName = "SubType")]
        public string SubType
        {
            get { return m_SubType; }
            set { m_SubType = value; }
        }

        /// <summary>
        /// The enum is written and read as its member name, so text that names no member of
        /// e_logBasis makes deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "LogBasis")]
        public TDMAccess.e_logBasis LogBasis
        {
            get { return m_LogBasis; }
            set { m_LogBasis = value; }
        }

        /// <summary>
        /// Element names here differ from the property names. Renaming VapFugModel, Poynting or
        /// PropUnit keeps existing XML readable, but changing an ElementName does not.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "VaporFugacity")]
        public string VapFugModel
        {
            get { return m_VapFugModel; }
            set { m_VapFugModel = value; }
        }

        [System.Xml.Serialization.XmlElement(ElementName = "PoyntingCorrection")]
        public string Poynting
        {
            get { return m_Poynting; }
            set { m_Poynting = value; }
        }

        [System.Xml.Serialization.XmlElement(ElementName = "PropertyUnit")]
        public string PropUnit
        {
            get { return m_PropUnit; }
            set { m_PropUnit = value; }
        }

        [System.Xml.Serialization.XmlElement(ElementName = "TempUnit")]
        public string TempUnit
        {
            get { return m_TempUnit; }
            set { m_TempUnit = value; }
        }


    }
}
