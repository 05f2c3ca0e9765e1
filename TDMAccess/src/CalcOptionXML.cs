/*
 * Holds one calculation option of a regression case and converts its text fields to and from the
 * numeric codes the data access layer stores. It also moves the option between the server and an
 * XML file. Text fields such as RegClass, ModelType, the equation and the log basis are mapped
 * through enum names, through lists fetched from RGDataAccess, or through the static xmlFrag and
 * xmlFragUom fragments. GetRegParams, IsLogSupported and the unit getters parse those fragments on
 * every call. setDefaults and validateData prepare and check the fields. WriteBackData,
 * CalcOptiontoXML and CalcOptiontoServer then use the translators to push values to the server or
 * serialize them with XmlSerializer.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

namespace TDMAccess
{
    /// <summary>
    /// XmlSerializer builds instances through the parameterless constructor and writes every public
    /// read/write property and public field, including isModifed and the unattributed Prn1–Prn3 and
    /// FortIO under their own names. Tolerance is the exception because it is marked XmlIgnore.
    /// Server-side methods find the case and option ids from CaseName and CalcOptName, so those
    /// must be set first.
    /// </summary>
    public class CalcOptionXML
    {
        #region Enumerators

        /// <summary>
        /// Temperature dependent thermodynamic properties.
        /// Copied from Sfile.h in refdbases/rel*/headers
        /// </summary>
        public enum e_DSVARS
        {
            /// <summary>
            /// The -1 sentinel matches what TranslateTextToTDepProp returns when no description
            /// matches, so a caller cannot tell "not found" from NOENTRY_DSVARS.
            /// </summary>
            NOENTRY_DSVARS = -1,
            DSVARS_P = 0,
            DSVARS_T,
            DSVARS_X,
            DSVARS_XX,
            DSVARS_Y,
            DSVARS_G,
            DSVARS_GG,
            DSVARS_HMIX,
            DSVARS_VMIX,
            DSVARS_HENRY,
            /// <summary>
            /// The values run P=0 to HENRY=9, so this marker is 10 and the first property, VP, is
            /// 11.
            /// </summary>
            DSVARS__BEGPROPS,
            DSVARS_VP,
            /// <summary>
            /// Aliases share a value (PSAT is 11, like VP), and Enum.Format may return either name
            /// for it. GetTDepPropEntries therefore lists both names of every aliased pair with the
            /// same description.
            /// </summary>
            DSVARS_PSAT =  DSVARS_VP,
            DSVARS_IGENTH,
            DSVARS_HIDEAL =  DSVARS_IGENTH,
            DSVARS_HLSAT,
            DSVARS_HSSAT,
            DSVARS_LATHEAT,
            DSVARS_HVAPORIZE =  DSVARS_LATHEAT,
            DSVARS_LIQDEN,
            DSVARS_RHOLSAT =  DSVARS_LIQDEN,
            DSVARS_SOLDEN,
            DSVARS_RHOSSAT =  DSVARS_SOLDEN,
            DSVARS_LIQVISC,
            DSVARS_VISCLSAT =  DSVARS_LIQVISC,
            DSVARS_VAPVISC,
            DSVARS_VISCVSAT =  DSVARS_VAPVISC,
            DSVARS_LIQCOND,
            DSVARS_CONDLSAT =  DSVARS_LIQCOND,
            DSVARS_VAPCOND,
            DSVARS_CONDVSAT =  DSVARS_VAPCOND,
            DSVARS_SURF,
            DSVARS_SURFACE =  DSVARS_SURF,
            /// <summary>
            /// DSVARS_LAST comes after SURF (22), so it is 23.
            /// </summary>
            DSVARS_LAST
        }

        /// <summary>
        /// Regression parameter types
        /// Should match RGTYPE in Sfile.h in \refdbases\rel*\headers
        /// </summary>
        public enum e_RGTYPE
        {
            /// <summary>
            /// TranslateTextToRegClass compares RegClass text with these member names, so "VMIX",
            /// which the methods below also accept as a reg class, has no code here and translates
            /// to -1.
            /// </summary>
            NOENTRY = -1,
            PROPERTY = 0, 
            LACT = 1,  
            EOS = 2, 
            HMIX = 3, 
            ALPHA  = 4
        }        
        #endregion
        public const string Description = "DescFields";
        /// <summary>
        /// Static XML text shared by all instances and loaded with LoadXml on each call. It must
        /// hold corr elements with a numeric id attribute and children named corrno, mincoeff,
        /// maxcoeff, def, isLog and initinfo.
        /// </summary>
        private static string xmlFrag;
        /// <summary>
        /// Static unit XML. property elements carry a name attribute matched against ModelType and
        /// list one unit per child; only the first temperature element is read for temperature
        /// units.
        /// </summary>
        private static string xmlFragUom;
        /// <summary>
        /// keep track of whether entries are modified
        /// </summary>
        public bool isModifed = false;
  
        #region Fields
            //Fields to represent Calculation options
            private string m_caseName;
            private string m_calcOptName;
            private string m_regClass;
            private string m_modelType;
            private int m_equation;
            private string m_propUnit;
            private string m_tempUnit;
            private string m_objFunction;
            /// <summary>
            /// Decimal in the object but an int on the server. WriteBackData uses decimal.ToInt32,
            /// which truncates toward zero, so 50.9 becomes 50.
            /// </summary>
            private decimal m_maxIters;
            private long m_accuracy;
            /// <summary>
            /// validateData treats 0 as missing, and setDefaults sets 0.01.
            /// </summary>
            private double m_tolerance;
            private string m_vapFug;
            private string m_poyntingF;
            /// <summary>
            /// NONE counts as unset when validateData checks PROPERTY and ALPHA options.
            /// </summary>
            private e_logBasis m_logBasis;
            private string m_desc;
            private string m_methodSlate;
            private string solverId;
            private bool centralDiff;
            private bool checkDeriv;
            private int prn1;
            private int prn2;
            private int prn3;
            private int fortIO;
            /// <summary>
            /// Used in place of an initial value whose text is exactly "1/3" in the initinfo
            /// entries of xmlFrag.
            /// </summary>
            private double D3 = ((double)(0.3333333333333333));
        #endregion
        #region Constructor

        //Default Constructor
        public CalcOptionXML()
        {
        }

        #endregion
        #region properties
        //Properties to access Calculation options
        [XmlElement(ElementName="CaseName")]
        public String CaseName { get { return m_caseName; } set { m_caseName = value; } }
        [XmlElement(ElementName="CalcOptName")]
        public String CalcOptName { get { return m_calcOptName; } set { m_calcOptName = value; } }
        [XmlElement(ElementName="RegClass")]
        public String RegClass { get { return m_regClass; } set { m_regClass = value; } }
        [XmlElement(ElementName="ModelType")]
        public String ModelType { get { return m_modelType; } set { m_modelType = value; } }
        [XmlElement(ElementName="Equation")]
        public int Equation { get { return m_equation; } set { m_equation = value; } }
        [XmlElement(ElementName="PropUnit")]
        public String PropUnit { get { return m_propUnit; } set { m_propUnit = value; } }
        /// <summary>
        /// The element name TempUOM differs from the property name, so XML files must use TempUOM.
        /// </summary>
        [XmlElement(ElementName="TempUOM")]
        public String TempUnit { get { return m_tempUnit; } set { m_tempUnit = value; } }
        [XmlElement(ElementName="ObjFunction")]
        public String ObjFunction { get { return m_objFunction; } set { m_objFunction = value; } }
        /// <summary>
        /// Serialized as decimal text, for example 50 after setDefaults.
        /// </summary>
        [XmlElement(ElementName = "MaxIters")]
        public decimal MaxIters { get { return m_maxIters; } set { m_maxIters = value; } }
        /// <summary>
        /// Because it is excluded from XML, a freshly deserialized instance keeps the field default
        /// of 0.
        /// </summary>
        [XmlIgnore()]
        public double Tolerance { get { return m_tolerance; } set { m_tolerance = value; } }
        [XmlElement(ElementName = "Accuracy")]
        public long Accuracy { get { return m_accuracy; } set { m_accuracy = value; } }
        [XmlElement(ElementName="VapFug")]
        public String VapFug { get { return m_vapFug; } set { m_vapFug = value; } }
        [XmlElement(ElementName="PoyntingF")]
        public String PoyntingF { get { return m_poyntingF; } set { m_poyntingF = value; } }
        /// <summary>
        /// XmlSerializer writes the enum member name, not its number.
        /// </summary>
        [XmlElement(ElementName = "LogBasis")]
        public e_logBasis LogBasis { get { return m_logBasis; } set { m_logBasis = value; } }
        [XmlElement(ElementName="Desc")]
        public String Desc { get { return m_desc; } set { m_desc = value; } }
        [XmlElement(ElementName="MethodSlate")]
        public String MethodSlate { get { return m_methodSlate; } set { m_methodSlate = value; } }
        /// <summary>
        /// The element is named Solver, not SolverId.
        /// </summary>
        [XmlElement(ElementName="Solver")]
        public String SolverId { get { return solverId; } set { solverId = value; } }
      
        /// <summary>
        /// With no XmlElement attribute, XmlSerializer uses the property name Prn1 as the element
        /// name; Prn2, Prn3 and FortIO are handled the same way.
        /// </summary>
        public int Prn1
        {
            get { return prn1; }
            set { prn1 = value; }
        }
        public int Prn2
        {
            get { return prn2; }
            set { prn2 = value; }
        }

        public int Prn3
        {
            get { return prn3; }
            set { prn3 = value; }
        }
        public int FortIO
        {
            get { return fortIO; }
            set { fortIO = value; }
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Matches only a CalcOption whose case name, option name, equation, model type and reg
        /// class all equal this instance's. It calls Equals on this instance's strings, so those
        /// fields must be non-null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CalcOption)
            {
                CalcOption calcObj = (CalcOption)obj;
                if (m_caseName.Equals(calcObj.CaseName) && m_calcOptName.Equals(calcObj.CalcOptName) && m_equation.Equals(calcObj.Equation) && m_modelType.Equals(calcObj.ModelType) && m_regClass.Equals(calcObj.RegClass))
                {
                    if (m_regClass.Equals("LACT"))
                    {
                        return true;
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }        
        /// <summary>
        /// Validate the data to ensure that all the required entries are filled
        /// </summary>
        /// <returns>bool flag to indicate valid data or not</returns>
        public bool validateData()
        {
            bool validity = false;
            // Every reg class needs a non-empty case name, option name, reg class, model type and
            // objective function, plus nonzero MaxIters and Tolerance. Accuracy is not checked.
            validity = ((m_caseName != null && !m_caseName.Equals("")) &&
                          (m_calcOptName != null && !m_calcOptName.Equals("")) &&
                          (m_regClass != null && !m_regClass.Equals("")) &&
                          (m_modelType != null && !m_modelType.Equals("")) &&
                          (m_objFunction != null && !m_objFunction.Equals("")) &&
                          (!m_maxIters.Equals(((decimal)(0)))) &&
                          (m_tolerance != 0));

            if (!validity)
                return validity;
            else
            {
                // PROPERTY and ALPHA also need both units, a nonzero equation and a log basis
                // other than NONE.
                if (m_regClass.Equals("PROPERTY") || m_regClass.Equals("ALPHA"))
                {
                    validity = ((m_propUnit != null && !m_propUnit.Equals("")) &&
                                      (m_tempUnit != null && !m_tempUnit.Equals("")) &&
                                      (m_equation != 0) &&
                                      (m_logBasis != e_logBasis.NONE));
                    if (!validity)
                        return validity;
                }
                // LACT also needs the vapor fugacity and Poynting entries.
                if (m_regClass.Equals("LACT"))
                {
                    validity = ((m_vapFug != null && !m_vapFug.Equals("")) &&
                                            (m_poyntingF != null && !m_poyntingF.Equals("")));
                    if (!validity)
                        return validity;
                }

                // VMIX and HMIX need only a property unit. EOS, or any other class, passes once
                // the common checks succeed.
                if (m_regClass.Equals("VMIX") || m_regClass.Equals("HMIX"))
                {
                    validity = ((m_propUnit != null && !m_propUnit.Equals("")));
                    if (!validity)
                        return validity;
                }

                return validity;
            }
        }   
        /// <summary>
        /// Overwrites the primary settings unconditionally, but fills the units only when they are
        /// empty, so units the user already chose survive. CaseName must be set because it is used
        /// to fetch the case's unit preferences.
        /// </summary>
        public void setDefaults()
        {
            //primary settings.
            m_regClass = e_RGTYPE.PROPERTY.ToString();
            // This text equals the GetTDepPropEntries description of DSVARS_VP and DSVARS_PSAT, so
            // TranslateTextToTDepProp resolves it to 11.
            m_modelType = "Vapor Pressure";
            m_equation = 1;
            // Kept as text but parsed with Int32.Parse in WriteBackData, so it must stay numeric.
            m_objFunction = "1";
            m_maxIters = 50M;
            m_tolerance = 0.01;
            m_accuracy = 6;

            //preferences.

            //Get the preferences.
            RGDataAccess rApi = RGDataAccess.getInstance();
            int caseid = -1;
            int optsel= -1;
            string[] uomsel = null;
            string lstOpts = null;
            long acc, elem;
            caseid = rApi.getRegressCaseId(this.m_caseName);
            // uomsel receives the preferred unit selections; the other outputs are not used below.
            optsel = rApi.getUOMPreferences(caseid, out uomsel, out lstOpts, out acc, out elem);
            ArrayList keys = new ArrayList();
            ArrayList values = new ArrayList();
            RGUtil util = null;

            // A pressure unit is chosen only when PropUnit is empty. The preferred unit is used if
            // it is one of the units xmlFragUom allows for the model type; otherwise the first
            // allowed unit is used.
            if (m_propUnit == null || (m_propUnit.Equals("")))
            {
                if (uomsel != null)
                {
                    util = RGUtil.getInstance();
                    // keys holds a single category name, so setUoms is expected to return the
                    // preferred unit for "Pres" as values[0].
                    keys.Add("Pres");
                    util.setUoms(uomsel, keys, out values);
                }
                // RegClass was set to PROPERTY above, so this returns an array rather than null.
                // If no property element is named after ModelType, the array is empty and
                // presOptions[0] below throws.
                string[] presOptions = this.GetPropUoms();

                //get the units mathing the preferences.
                for (int cn = 0; cn < presOptions.Length; cn++)
                {
                    // Example: if the allowed units are {"kPa","bar"} and the preference is "bar",
                    // the loop stops at index 1 and PropUnit becomes "bar". If the preference is
                    // "psi", nothing matches and the fallback picks "kPa".
                    if (values != null && values.Count > 0 && presOptions[cn].Equals(values[0].ToString()))
                    {
                        m_propUnit = values[0].ToString();
                        break;
                    }
                }

                //If no units are set in preferences, set the first one as default
                if (m_propUnit == null || m_propUnit.Equals(""))
                    m_propUnit = presOptions[0];

                //clear preference variables.
                keys.Clear(); 
                // setUoms replaces values through its out parameter, so it may be null here.
                // Clearing or recreating it, along with keys, lets the temperature block start
                // with only the "Temp" key.
                if (values != null)
                    values.Clear();
                else
                    values = new ArrayList();
            }
            // Same selection as for pressure, using the temperature list from xmlFragUom, which
            // does not depend on the model type.
            if (m_tempUnit == null || m_tempUnit.Equals(""))
            {
                if (uomsel != null)
                {
                    util = RGUtil.getInstance();
                    keys.Add("Temp");
                    util.setUoms(uomsel, keys, out values);
                }
                // Reads the first temperature element. If xmlFragUom has none, GetTempUoms
                // dereferences a null node and throws.
                string[] tempOptions = this.GetTempUoms();

                //get the units mathing the preferences.
                for (int cn = 0; cn < tempOptions.Length; cn++)
                {
                    if (values != null && values.Count > 0 && tempOptions[cn].Equals(values[0].ToString()))
                    {
                        m_tempUnit = values[0].ToString();
                        break;
                    }
                }

                //If no units are set in preferences, set the first one as default
                if (m_tempUnit == null || m_tempUnit.Equals(""))
                    m_tempUnit = tempOptions[0];
            }
        }

        /// <summary>
        /// Returns a list of valid regression type parameters.
        /// The regression type parameters depend on the "RegClass" attribute for the 
        /// bulk property calculation options.
        /// </summary>
        /// <returns>ArrayList containing for list of weights or empty list</returns>
        public ArrayList GetRegParams(out int min, out int max, out bool log, out Hashtable init, out Hashtable fix)
        {
            // The out values start as "no range" (-1/-1), no log support and empty tables. Classes
            // other than PROPERTY and ALPHA keep them and get an empty list.
            ArrayList weightList = new System.Collections.ArrayList();
            min = -1;
            max = -1;
            
            log = false;//default
            init = new Hashtable();
            fix = new Hashtable();
            if (m_regClass == null)
                return weightList;
            else
            {
                // The PROPERTY weights come from the corr element whose id equals Equation. Only
                // the first match is read, because of the break after its children.
                if (m_regClass.Equals("PROPERTY"))
                {
                    int corrno = 0;
                    int minCoeff = 0;
                    int maxCoeff = 0;
                    int defCorr = 0;
                    bool bLog = false;

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xmlFrag);
                    XmlNodeList corrList = xmlDoc.GetElementsByTagName("corr");
                    foreach (XmlNode node in corrList)
                    {
                        XmlAttribute idAttr = node.Attributes["id"];
                        // The id attribute must be present and numeric on every corr checked
                        // before a match; otherwise int.Parse or the attribute access throws.
                        if (m_equation.Equals(int.Parse(idAttr.Value)))
                        {
                            XmlNodeList childList = node.ChildNodes;
                            foreach (XmlNode child in childList)
                            {
                                if (child.Name.Equals("corrno"))
                                    corrno = int.Parse(child.InnerText);
                                else if (child.Name.Equals("mincoeff"))
                                    minCoeff = int.Parse(child.InnerText);
                                else if (child.Name.Equals("maxcoeff"))
                                    maxCoeff = int.Parse(child.InnerText);
                                else if (child.Name.Equals("def"))
                                {
                                    // An empty def element leaves defCorr at 0, which later means
                                    // "use maxcoeff".
                                    if (!child.InnerText.Equals(""))
                                        defCorr = int.Parse(child.InnerText);
                                }
                                else if (child.Name.Equals("isLog"))
                                {
                                    if (!child.InnerText.Equals(""))
                                        bLog = Boolean.Parse(child.InnerText);
                                }
                                else if (child.Name.Equals("initinfo"))
                                {
                                    XmlNodeList child1 = child.ChildNodes;
                                    foreach (XmlNode childNode in child1)
                                    {
                                        // Each initinfo entry holds a parameter name as child 0
                                        // and its initial value as child 1. The text "1/3" becomes
                                        // D3 formatted by TdmUtils. A repeated parameter name
                                        // makes Hashtable.Add throw.
                                        if (childNode.ChildNodes[1].InnerText.Equals("1/3"))
                                            init.Add(childNode.ChildNodes[0].InnerText, TdmUtils.formatData(D3.ToString()));
                                        else
                                            init.Add(childNode.ChildNodes[0].InnerText, childNode.ChildNodes[1].InnerText);

                                        // The optional fixed attribute sits on the name node, not
                                        // on the value node, and must parse as a Boolean.
                                        XmlAttribute att1 = childNode.ChildNodes[0].Attributes["fixed"];
                                        if (att1 != null)
                                            fix.Add(childNode.ChildNodes[0].InnerText, Boolean.Parse(att1.Value));
                                    }
                                }
                            }
                            break;
                        }
                    }

                    // Example: def=3 and maxcoeff=5 give C1, C2, C3, while an empty def with
                    // maxcoeff=5 gives C1 to C5. If no corr matches, every count stays 0, the list
                    // is empty and min/max become 0 rather than -1.
                    int weightCount;

                    //Set the N(value) to be the default value if present else use maxCoeff.
                    if (defCorr > 0)
                        weightCount = defCorr;
                    else
                        weightCount = maxCoeff;

                    for (int i = 0; i < weightCount; i++)
                    {
                        weightList.Add("C" + (i + 1));
                    }

                    min = minCoeff;
                    max = maxCoeff;
                    log = bLog;
                }
                else if (m_regClass.Equals("ALPHA"))
                {
                    // ALPHA always gets three weights, C1 to C3. min and max stay -1, and init and
                    // fix stay empty.
                    weightList.Add("C1");
                    weightList.Add("C2");
                    weightList.Add("C3");
                }
                return weightList;
            }
        }

   
        /// <summary>
        /// Repeats the corr lookup of GetRegParams but reads only isLog. The result is false for
        /// non-PROPERTY classes, for a missing corr and for an empty isLog element.
        /// </summary>
        public bool IsLogSupported()
        {
            bool bLog = false;

            if (m_regClass != null)
            {
                if (m_regClass.Equals("PROPERTY"))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xmlFrag);
                    XmlNodeList corrList = xmlDoc.GetElementsByTagName("corr");
                    foreach (XmlNode node in corrList)
                    {
                        XmlAttribute idAttr = node.Attributes["id"];
                        if (m_equation.Equals(int.Parse(idAttr.Value)))
                        {
                            XmlNodeList childList = node.ChildNodes;
                            foreach (XmlNode child in childList)
                            {
                                if (child.Name.Equals("isLog"))
                                {
                                    if (!child.InnerText.Equals(""))
                                        bLog = Boolean.Parse(child.InnerText);
                                    // Stops at the first isLog child, even when its text is empty
                                    // and bLog stays false.
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return bLog;
        }
        /// <summary>
        /// Returns null unless RegClass is PROPERTY. It returns an empty array when no property
        /// element's name equals ModelType, and it throws if ModelType is null. Child order in the
        /// XML sets the order of the array.
        /// </summary>
        public String[] GetPropUoms()
        {
            String[] ms = null;
            System.Collections.ArrayList optionList = new System.Collections.ArrayList();
            if (m_regClass != null)
            {
                if (m_regClass.Equals("PROPERTY"))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xmlFragUom);
                    XmlNodeList correlationList = xmlDoc.GetElementsByTagName("property");
                    foreach (XmlNode node in correlationList)
                    {
                        XmlAttribute nameAttr = node.Attributes["name"];
                        if (m_modelType.Equals(nameAttr.Value))
                        {
                            XmlNodeList childList = node.ChildNodes;
                            foreach (XmlNode child in childList)
                                optionList.Add(child.InnerText);
                            break;
                        }
                    }
                    ms = ((String[])optionList.ToArray(typeof(String)));
                }
            }
            return ms;
        }

        /// <summary>
        /// Returns null unless RegClass is PROPERTY. Unlike GetPropUoms, it does not look at
        /// ModelType.
        /// </summary>
        public String[] GetTempUoms()
        {
            String[] ms = null;
            System.Collections.ArrayList optionList = new System.Collections.ArrayList();
            if (m_regClass != null)
            {
                if (m_regClass.Equals("PROPERTY"))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xmlFragUom);
                    XmlNodeList correlationList = xmlDoc.GetElementsByTagName("temperature");
                    XmlNode node = correlationList[0];
                    XmlNodeList childList = node.ChildNodes;
                    foreach (XmlNode child in childList)
                        optionList.Add(child.InnerText);

                    ms = ((String[])optionList.ToArray(typeof(String)));
                }
            }
            return ms;
        }
        
        /// <summary>
        /// Expands an ALPHA model abbreviation to its full equation-of-state name. Any other class,
        /// a null model, or an unlisted abbreviation yields "".
        /// </summary>
        public String GetCEOSParams()
        {
            String name = "";
            if ( (m_regClass != null)
                     && (m_regClass.Equals("ALPHA")) && (m_modelType != null) )
                {
                    if (m_modelType.Equals("vdW"))
                    {
                        name = "Van der Waals";
                    }
                    else if (m_modelType.Equals("RK"))
                    {
                        name = "Redlich-Kwong";
                    }
                    else if (m_modelType.Equals("SRK"))
                    {
                        name = "Soave-Redlich-Kwong";
                    }
                    else if (m_modelType.Equals("PR"))
                    {
                        name = "Peng-Robinson";
                    }
                    else if (m_modelType.Equals("TST"))
                    {
                        name = "Twu-Sim-Tassone";
                    }
                }
           
            return name;
        }

        /// <summary>
        /// Translate the model desc to thermo system
        /// </summary>
        public Int16 TranslateTextToSystem()
        {
            // -1 means no code: RegClass or ModelType is null, the class has no system list
            // (PROPERTY, for example), or ModelType matches no description.
            Int16 sys = -1;
            if (m_regClass == null || m_modelType == null)
                return sys;
            

            RGDataAccess rApi = RGDataAccess.getInstance();
            ArrayList resultList = null;
            Int16[] sysArray = null;
            String[] descArray = null;
            int sysIndex = -1;

            // EOS and LACT get a description-to-code Hashtable, which is reshaped into the same
            // three-item layout the other branches receive: a tag, the codes, then the
            // descriptions. A Hashtable enumerates Keys and Values in matching order, so
            // descArray[i] stays paired with sysArray[i].
            if (m_regClass.Equals(e_RGTYPE.EOS.ToString()) || m_regClass.Equals (e_RGTYPE.LACT.ToString()))
            {
                ArrayList resultList1 = rApi.GetEosLactList(m_regClass);
                Hashtable tempHash = (Hashtable)resultList1[1];
                descArray = (string[])new ArrayList(tempHash.Keys).ToArray(typeof(String));
                // The Hashtable values must be boxed Int16, or ToArray(typeof(Int16)) throws.
                sysArray =  (short []) new ArrayList(tempHash.Values).ToArray(typeof(Int16));
                resultList = new ArrayList();
                resultList.Add("sysList");
                resultList.Add(sysArray);
                resultList.Add(descArray);
            }
            // ALPHA reads the CEOS thermo systems, and HMIX and VMIX read the HMixMethods list.
            // These assignments replace any list built above, though EOS and LACT never reach
            // them.
            if (m_regClass.Equals(e_RGTYPE.ALPHA.ToString()))
                resultList = rApi.GetThermoSystemCategoryList("ThermoSystems", "CEOS");
            else if (m_regClass.Equals(e_RGTYPE.HMIX.ToString()) || m_regClass.Equals ("VMIX") )
                resultList = rApi.GetThermoSystemCategoryList("HMixMethods", null);
                
                
            // Only a three-item result is read: index 1 is the Int16 codes and index 2 the
            // matching descriptions.
            if (resultList != null && resultList .Count == 3)
            {
                sysArray = (Int16[])resultList[1];
                descArray = (String[])resultList[2];
                 
                for(int count=0; count<descArray.Length; count++)
                { 
                    // An exact, case-sensitive comparison with the stored descriptions.
                    if (m_modelType.Equals(descArray[count]))
                    {
                        sysIndex = count;
                        break;
                    }
                }
                // If the model type matches no description, sysIndex stays -1 and -1 is
                // returned; only a matching ModelType yields a system code.
                if (sysIndex > -1)
                    sys = sysArray[sysIndex];
            }
            return sys;
        }

        /// <summary>
        /// Translate the thermo system to model desc. 
        /// </summary>
        /// <param name="sys"></param>
        public void TranslateSystemToText(Int16 sys)
        {
            // The reverse of TranslateTextToSystem, built from the same lists. ModelType changes
            // only when the code is found and is otherwise left as it was; PROPERTY and a null
            // RegClass change nothing.
            String name = "";
            if (m_regClass == null)
                return;

            RGDataAccess rApi = RGDataAccess.getInstance();
            ArrayList resultList = null;
            Int16[] sysArray = null;
            String[] descArray = null;
            int sysIndex = -1;

            if (m_regClass.Equals(e_RGTYPE.EOS.ToString()) || m_regClass.Equals(e_RGTYPE.LACT.ToString()))
            {
                ArrayList resultList1 = rApi.GetEosLactList(m_regClass);
                Hashtable tempHash = (Hashtable)resultList1[1];
                descArray = (string[])new ArrayList(tempHash.Keys).ToArray(typeof(String));
                sysArray = (short[])new ArrayList(tempHash.Values).ToArray(typeof(Int16));
                resultList = new ArrayList();
                resultList.Add("sysList");
                resultList.Add(sysArray);
                resultList.Add(descArray);
            }
            if (m_regClass.Equals(e_RGTYPE.ALPHA.ToString()))
                resultList = rApi.GetThermoSystemCategoryList("ThermoSystems", "CEOS");
            else if (m_regClass.Equals(e_RGTYPE.HMIX.ToString()) || m_regClass.Equals("VMIX"))
                resultList = rApi.GetThermoSystemCategoryList("HMixMethods", null);

            if (resultList != null && resultList.Count == 3)
            {
                sysArray = (Int16[])resultList[1];
                descArray = (String[])resultList[2];

                for (int count = 0; count < sysArray.Length; count++)
                {
                    if (sys.Equals(sysArray[count]))
                    {
                        sysIndex = count;
                        break;
                    }
                }
                if (sysIndex > -1)
                {
                    name = descArray[(int)sysIndex];
                    m_modelType = name;
                }
            }
        }

        /// <summary>
        /// Translate the reg class type to short.
        /// </summary>
        public Int16 TranslateTextToRegClass()
        {
            // Enum.GetNames and Enum.GetValues list members in the same value order, so one index
            // pairs a name with its value. Example: "LACT" is found at index 2, after NOENTRY and
            // PROPERTY, and yields 1. A null RegClass, or text such as "VMIX" that names no
            // member, yields -1.
            short val = -1;
            if (m_regClass == null)
                return val;
          
            int rgIndex = -1;
            String[] regClassNames = Enum.GetNames(typeof(e_RGTYPE));
            Array regClassVals = Enum.GetValues(typeof(e_RGTYPE));

            //get the description fo the current selection
            for(int regClassCount=0; regClassCount< regClassNames.Length; regClassCount++)
            { 
                if (m_regClass.Equals(regClassNames[regClassCount]))
                {
                    rgIndex = regClassCount;
                    break;
                }
            }
            //get the corresponding enum value and return it
            if (rgIndex != -1)
                val = (short)(e_RGTYPE)regClassVals.GetValue(rgIndex);
            return val;
        }

        /// <summary>
        /// Translate the reg class type to description value
        /// </summary>
        /// <param name="regClass"></param>
        public void TranslateRegClassToText(Int16 regClass)
        {
            // The reverse of TranslateTextToRegClass. Example: 4 yields "ALPHA". A code with no
            // member leaves RegClass unchanged, while -1 sets it to "NOENTRY".
            int rgIndex = -1;
             
            String[] regClassNames = Enum.GetNames(typeof(e_RGTYPE));
            Array regClassVals = Enum.GetValues(typeof(e_RGTYPE));

            //get the index basded on the corresponding system value
            for (int regClassCount = 0; regClassCount < regClassVals.Length; regClassCount++)
            {
                if (regClass.Equals((short)(e_RGTYPE)regClassVals.GetValue(regClassCount)))
                {
                    rgIndex = regClassCount;
                    break;
                }
            }

            //Assign it to the member variable.
            if (rgIndex > -1)
                m_regClass = regClassNames[rgIndex];

        }

        /// <summary>
        /// Translate the equation to text desc
        /// </summary>
        public String TranslateEqnToText()
        {
            // Only ALPHA has equation names. The AlphaForms code equal to Equation supplies an
            // index and description, and RGUtil turns them into the display name. Every other
            // class, or a code not found, gives "".
            String name = "";
            if (m_regClass  == null)
                return name;

            RGDataAccess rApi = RGDataAccess.getInstance();
            ArrayList resultList = null;
            Int16[] sysArray = null;
            String[] descArray = null;
            int sysIndex = -1;

            if (m_regClass.Equals(e_RGTYPE.ALPHA.ToString()))
                resultList = rApi.GetThermoSystemCategoryList("AlphaForms", null);

            if (resultList != null && resultList.Count == 3)
            {
                sysArray = (Int16[])resultList[1];
                descArray = (String[])resultList[2];

                for (int count = 0; count < sysArray.Length; count++)
                {
                    if (m_equation.Equals((int)sysArray[count]))
                    {
                        sysIndex = count;
                        break;
                    }
                }
                if (sysIndex > -1)
                {
                    name = RGUtil.getInstance().GetDisplayNameForAlphaForm(sysIndex, descArray[sysIndex]);
                }
            }
            return name;
        }
        
        /// <summary>
        /// Translate the text desc to equation int value
        /// </summary>
        /// <param name="eqnDesc"></param>
        public void TranslateTextToEqn( String eqnDesc)
        {
            // The reverse of TranslateEqnToText. Each display name is rebuilt from the same index
            // and description, so a name produced there maps back to the same code. Unknown text,
            // a null argument or a non-ALPHA class leaves Equation unchanged.
            if (m_regClass == null || eqnDesc == null)
                return;

            RGDataAccess rApi = RGDataAccess.getInstance();
            ArrayList resultList = null;
            Int16[] sysArray = null;
            String[] descArray = null;
            int sysIndex = -1;

            if (m_regClass.Equals(e_RGTYPE.ALPHA.ToString()))
                resultList = rApi.GetThermoSystemCategoryList("AlphaForms", null);

            if (resultList != null && resultList.Count == 3)
            {
                sysArray = (Int16[])resultList[1];
                descArray = (String[])resultList[2];

                for (int count = 0; count < descArray.Length; count++)
                {
                    string dispName = RGUtil.getInstance().GetDisplayNameForAlphaForm(count, descArray[count]);
                    if (eqnDesc.Equals(dispName))
                    {
                        sysIndex = count;
                        break;
                    }

                }
                if (sysIndex > -1)
                    m_equation = sysArray[sysIndex];
            }
        }

        /// <summary>
        /// Translate the TDEP enum to the text desc
        /// </summary>
        /// <param name="property"></param>
        public void TranslateTDepPropToText(Int16 property)
        {
            // Works only for PROPERTY. A code that is not a member leaves ModelType unchanged,
            // while a member without a description sets it to "". Example: 0 (DSVARS_P) gives "",
            // and 11 gives "Vapor Pressure" whichever alias name Enum.Format returns.
            String name = "";
            if (m_regClass == null)
                return;
            if (m_regClass.Equals(e_RGTYPE.PROPERTY.ToString()))
            {
                if (Enum.IsDefined(typeof(e_DSVARS), (int)property))
                {
                    name = Enum.Format(typeof(e_DSVARS), (e_DSVARS)property, "g");
                    Hashtable optionList = GetTDepPropEntries();
                    if (optionList[name] != null)
                        m_modelType = optionList[name].ToString();
                    else
                        m_modelType = "";
                }
            }
        }
        /// <summary>
        /// Translate the text desc to TDEP enum
        /// </summary>
        public Int16 TranslateTextToTDepProp()
        {
            // Takes the first table key whose description equals ModelType and converts that name
            // to its enum value. Aliased keys share a value, so Hashtable order does not change
            // the result. Example: "Sat Liquid Density" yields 16. No match leaves enumName "" and
            // returns -1.
            Int16 val = -1;
            if (m_regClass == null || m_modelType == null)
                return val;
            String enumName = "";
            int enumVal = -1;
            if (m_regClass.Equals(e_RGTYPE.PROPERTY.ToString()))
            {
                Hashtable optionList = GetTDepPropEntries();
                foreach (Object key in optionList.Keys)
                {
                    String val1 = optionList[key].ToString();
                    if (m_modelType.Equals(val1))
                    {
                        enumName = key.ToString();
                        break;
                    }
                }
                //Get the int enum value for the corresponding desc
                String[] enumNames = Enum.GetNames(typeof(e_DSVARS));
                Array enumVals = Enum.GetValues(typeof(e_DSVARS));

                enumVal = Array.IndexOf(enumNames, enumName);
                if (enumVal != -1)
                    val = (short)(e_DSVARS)enumVals.GetValue(enumVal);
            }
            return val;
        }
        /// <summary>
        /// Translate the log enum to text desc
        /// </summary>
        /// <returns></returns>
        public String TranslateLogToText()
        {
            // Gives the e_logBasis member name of LogBasis for PROPERTY options and "" for any
            // other class or a null RegClass.
            String name = "";
            if (m_regClass == null)
                return name;

            String[] enumNames = Enum.GetNames(typeof(e_logBasis));
            Array enumVals = Enum.GetValues(typeof(e_logBasis));
            int enumVal = -1;

            if (m_regClass.Equals(e_RGTYPE.PROPERTY.ToString()))
            {
                //get the description fo the current selection
                for (int logBasisCount = 0; logBasisCount < enumVals.Length; logBasisCount++)
                {
                    if (m_logBasis.Equals(((e_logBasis)enumVals.GetValue(logBasisCount))))
                    {
                        enumVal = logBasisCount;
                        break;
                    }
                }
                if (enumVal > -1)
                    name = enumNames[enumVal];
            }
            return name;
        }
        /// <summary>
        /// Translate the text desc to log enum value
        /// </summary>
        /// <param name="log"></param>
        public void TranslateTextToLog(String log)
        {
            // Accepts only exact e_logBasis member names. Unknown text, a null argument or a
            // non-PROPERTY class leaves LogBasis unchanged.
            if (m_regClass == null || log == null)
                return;

            String[] enumNames = Enum.GetNames(typeof(e_logBasis));
            Array enumVals = Enum.GetValues(typeof(e_logBasis));
            int enumVal = -1;

            if (m_regClass.Equals(e_RGTYPE.PROPERTY.ToString()))
            {
                //get the description fo the current selection
                for (int logBasisCount = 0; logBasisCount < enumNames.Length; logBasisCount++)
                {
                    if (log.Equals(enumNames[logBasisCount]))
                    {
                        enumVal = logBasisCount;
                        break;
                    }
                }
                if (enumVal > -1)
                    m_logBasis = (e_logBasis)enumVals.GetValue(enumVal);
            }
        }

        #endregion
        #region Static Methods/Properties
        /// <summary>
        /// Map of the TDEP enum names to their property descriptions
        /// </summary>
        public static Hashtable GetTDepPropEntries()
        {
            // A new table is built on every call. Keys must be exact e_DSVARS member names because
            // TranslateTextToTDepProp passes them to Array.IndexOf. Descriptions are shared by
            // alias pairs, and HSSAT is the only property listed without an alias.
            Hashtable tPropMap = new Hashtable();
           
            tPropMap.Add("DSVARS_VP", "Vapor Pressure");
            tPropMap.Add("DSVARS_PSAT", "Vapor Pressure");
            tPropMap.Add("DSVARS_LIQDEN", "Sat Liquid Density");
            tPropMap.Add("DSVARS_SOLDEN", "Sat Solid Density");
            tPropMap.Add("DSVARS_RHOLSAT", "Sat Liquid Density");
            tPropMap.Add("DSVARS_RHOSSAT", "Sat Solid Density");
            tPropMap.Add("DSVARS_IGENTH", "Ideal Gas Enthalpy");
            tPropMap.Add("DSVARS_HIDEAL", "Ideal Gas Enthalpy");
            tPropMap.Add("DSVARS_HLSAT", "Sat Liquid Enthalpy");
            tPropMap.Add("DSVARS_HSSAT", "Sat Solid Enthalpy");
            tPropMap.Add("DSVARS_LATHEAT", "Latent Heat");
            tPropMap.Add("DSVARS_HVAPORIZE", "Latent Heat"); 
            tPropMap.Add("DSVARS_LIQCOND", "Sat Liq Therm Cond");
            tPropMap.Add("DSVARS_VAPCOND", "Sat Vap Therm Cond");
            tPropMap.Add("DSVARS_CONDLSAT", "Sat Liq Therm Cond");
            tPropMap.Add("DSVARS_CONDVSAT", "Sat Vap Therm Cond");
            tPropMap.Add("DSVARS_LIQVISC", "Sat Liquid Viscosity");
            tPropMap.Add("DSVARS_VISCLSAT", "Sat Liquid Viscosity");
            tPropMap.Add("DSVARS_VAPVISC", "Sat Vapor Viscosity");
            tPropMap.Add("DSVARS_VISCVSAT", "Sat Vapor Viscosity");
            tPropMap.Add("DSVARS_SURF", "Surface Tension");
            tPropMap.Add("DSVARS_SURFACE", "Surface Tension");
            return tPropMap;
        }
        #endregion
        #region Save & FromXML
        /// <summary>
        /// Writes the option in a fixed order: description, basic details, then the class-specific
        /// system, HMix type, correlation or alpha form, and finally the method slate. Any
        /// exception after the description is discarded by the catch, so isModifed stays true
        /// whenever a step fails.
        /// </summary>
        public void WriteBackData()
        {
            RGDataAccess rApi = RGDataAccess.getInstance();

            int caseId = rApi.getRegressCaseId(m_caseName);
            int calcOptId = rApi.getCalcOption(caseId, m_calcOptName);
            short enumCount = -1;

            //Description
            rApi.setCalcOptDescription(caseId, calcOptId , m_desc);

            // Names outside e_RGTYPE, "VMIX" among them, are passed on as -1.
            enumCount = TranslateTextToRegClass();
            try
            {
                //RegClass,ObjFunction,Max itr,Accuracy
                rApi.SetBasicDetails(caseId, calcOptId, enumCount, Int32.Parse(m_objFunction),
                                            decimal.ToInt32(m_maxIters), Convert.ToInt32(m_accuracy), 
                                            m_tolerance);

                //For LACT,EOS,ALPHA Sys is stored in the parameter object.
                if ((m_regClass.Equals(e_RGTYPE.ALPHA.ToString())) ||
                    (m_regClass.Equals(e_RGTYPE.EOS.ToString())) || 
                    (m_regClass.Equals(e_RGTYPE.LACT.ToString())))
                {
                    // For these classes ModelType is sent as a thermo system code; -1 is sent when
                    // the description is not found.
                    enumCount = TranslateTextToSystem();
                    rApi.SetSystem(caseId, calcOptId, enumCount);
                }
                else if ((m_regClass.Equals(e_RGTYPE.HMIX.ToString())) ||
                            (m_regClass.Equals("VMIX")))
                {
                    enumCount =  TranslateTextToSystem();
                    rApi.SetHmixType(caseId, calcOptId, enumCount);

                }                
                
                //correlation for PROPERTY
                if (m_regClass.Equals(e_RGTYPE.PROPERTY.ToString()))
                {
                    // For PROPERTY, ModelType is sent as its e_DSVARS code together with the
                    // equation, the log basis as an int and both units.
                    enumCount = TranslateTextToTDepProp();

                    rApi.SetCorrelation(caseId, calcOptId, enumCount,
                                      m_equation, (int)m_logBasis, m_tempUnit, m_propUnit);
                }

                //Alpha Form is taken from the eqn parameter object.
                if (m_regClass.Equals(e_RGTYPE.ALPHA.ToString()))
                    rApi.SetAlphaFrom(caseId, calcOptId, (short)m_equation);

                // Here MethodSlate must hold a numeric id; empty or null skips the call, and
                // non-numeric text throws into the catch.
                if (this.MethodSlate != null)
                {
                    if (this.MethodSlate != "")
                    {
                        rApi.SetMethodSlateForCalcOpt(caseId, calcOptId, Int32.Parse(this.MethodSlate));
                    }
                }
                //Reset the flag
                this.isModifed = false;
            }
            catch (Exception) { }
        }                        

        //convert this ref data obj to an XML file
        public void CalcOptiontoXML(string xmlFile, string strcaseName, string strCalcOpName)
        {
            // The ids come from the name arguments, not from CaseName and CalcOptName. The
            // CalcOption.ReadServerData call runs before serializing, and what is written is this
            // instance's current property values.
            RGDataAccess rApi = RGDataAccess.getInstance();

            int caseId = rApi.getRegressCaseId(strcaseName);
            int calcOptId = rApi.getCalcOption(caseId, strCalcOpName);
            //Need to read server sata to fillout method slate
            CalcOption.ReadServerData(caseId, calcOptId);

            // FileMode.Create replaces any existing file. The finally block closes the stream even
            // if serialization throws, which can leave a partial file.
            System.IO.Stream outstream = System.IO.File.Open(xmlFile,
                                          System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            // The serializer is built for CalcOptionXML, the type of this instance.
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CalcOptionXML));

                serializer.Serialize(outstream, this);
            }
            finally
            {
                outstream.Close();
            }
        }

        /// <summary>
        /// Reads an option from XML and writes its basic details and method slate to the option
        /// named by the arguments. Other class-specific settings are not sent.
        /// </summary>
        public void CalcOptiontoServer(string xmlFile, string strcaseName, string strCalcOpName)
        {
            RGDataAccess rApi = RGDataAccess.getInstance();
            CalcOptionXML newOpt;

            int caseId = rApi.getRegressCaseId(strcaseName);
            int calcOptId = rApi.getCalcOption(caseId, strCalcOpName);

            //read from the xml
            XmlSerializer deserializer = new XmlSerializer(typeof(CalcOptionXML));
            // The finally block closes the reader even when deserialization throws; newOpt is then
            // never used because the exception propagates.
            System.IO.StreamReader reader = System.IO.File.OpenText(xmlFile);
            try
            {
                newOpt = (CalcOptionXML)deserializer.Deserialize(reader);
            }
            finally
            {
                reader.Close();
            }

            // The reg class code comes from this instance's RegClass, not from the deserialized
            // option.
            Int16 regClass = TranslateTextToRegClass();
            //update the required data to the server
            strCalcOpName = newOpt.CalcOptName;
            // Objective function, max iterations, accuracy and tolerance are taken from the
            // file here.
            rApi.SetBasicDetails(caseId, calcOptId, regClass, Int32.Parse(newOpt.m_objFunction),
                                    (int)newOpt.MaxIters, Convert.ToInt32(newOpt.Accuracy), newOpt.Tolerance);

            //read the values from the system and update the opt with it th
            Hashtable methodSlates = rApi.GetMethodSlates(caseId, calcOptId);
            // The slate table maps slate names, as stored in the file's MethodSlate, to ids.
            // WriteBackData instead parses MethodSlate as a numeric id.
            if (methodSlates != null )
            {
                if (newOpt.MethodSlate != null && !newOpt.MethodSlate.Equals(""))
                {
                    // MethodSlate from the file is used as a key into the server's slate table; a
                    // name missing from that table makes the indexer return null and no slate
                    // is set.
                    if (methodSlates[newOpt.MethodSlate] != null)
                    {
                        // The table value is converted through its string form, so it must be
                        // numeric text or an integer.
                        int slatID = Convert.ToInt32(methodSlates[newOpt.MethodSlate].ToString());
                        rApi.SetMethodSlateForCalcOpt(caseId, calcOptId, slatID);
                    }
                }
            }            
        }
        #endregion
    }
}
